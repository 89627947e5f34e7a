/*
 * Exposes friend bar data and an Update coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace FriendPushNotifications
{
    public interface IFriendManager
    {
        FriendBar.BarMetaData[] friend_infos { get; }

        Coroutine Update(Action dst);
    }
}
