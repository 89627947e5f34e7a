/*
 * Has a settable recipe id and deliver item bars, and an UpdateStart coroutine.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IDeliverItemListAcquisition
    {
        int recipe_id { get; set; }
        DeliverBar.BarMetaData[] deliver_items { get; }
        Coroutine UpdateStart(Action dst);
    }
}
