/*
 * Pairs a settable production-situation selector with a Take coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFurnitureTakeManager
    {
        ISelectProductionSituationManager select_frame_manager { get; set; }
        Coroutine Take(Action dst);
    }
}
