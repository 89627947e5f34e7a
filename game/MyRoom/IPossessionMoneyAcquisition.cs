/*
 * Holds a settable int possession_money and an UpdateStart coroutine that takes a no-argument
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IPossessionMoneyAcquisition
    {
        int possession_money { get; set; }
        Coroutine UpdateStart(Action dst);
    }
}
