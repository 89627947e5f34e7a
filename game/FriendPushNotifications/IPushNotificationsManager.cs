/*
 * Holds target ids and a message, and Transmission is a coroutine whose callback takes a
 * ServerApiResult.
 */
using System;
using UnityEngine;
namespace FriendPushNotifications
{
    public interface IPushNotificationsManager
    {
        int[] target_ids { get; set; }
        string message { get; set; }
        Coroutine Transmission(Action<ServerApiResult> dst);
    }
}
