/*
 * Holds a frame index, and AcceptStart's callback takes a ServerApiResult.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface ICreateFurnitureAcceptManager
    {
        int frame_index { get; set; }
        Coroutine AcceptStart(Action<ServerApiResult> dst);
    }
}
