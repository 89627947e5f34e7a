/*
 * Holds recipe, item and amount ints, and DeliverStart's callback takes a ServerApiResult.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IDeliverManager
    {
        int recipe_id { get; set; }
        int item_id { get; set; }
        int item_amount { get; set; }
        Coroutine DeliverStart(Action<ServerApiResult> dst);
    }
}
