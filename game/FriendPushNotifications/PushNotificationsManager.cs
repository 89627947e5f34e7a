/*
 * Holds the recipient ids and the message between windows and sends them as a push notification.
 * Transmission wraps the message in a string-table format together with the player's name, and
 * passes the ids and a tag from the string table.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
    public class PushNotificationsManager : IPushNotificationsManager
    {
        /// <summary>通知を送るフレンドID</summary>
        private int[] m_target_ids = new int[0];
        /// <summary>通知の内容</summary>
        private string m_message = string.Empty;

        /// <summary>
        /// Starts as an empty array; the array given is stored as is.
        /// </summary>
        public int[] target_ids
        {
            get { return m_target_ids; }
            set { m_target_ids = value; }
        }

        public string message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public Coroutine Transmission(Action<ServerApiResult> dst)
        {
            string message = string.Format(
                StringTable.GetStringTable(StringTable.TableData.FRIEND_PUSH_NOTIFICATIONS_FORMAT),
                PlayerController.inst.fieldPlayer.playerName,
                m_message
            );

            // The counter is raised before the request and lowered when the response arrives;
            // after that the callback receives ServerApiResult.OK.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.SendPushNotificationsToFriends(
                (PushNotificationMessageResponsePacket response) =>
                {
                    ConnectCounter.GetInstance().MinusCount();
                    dst(ServerApiResult.OK);
                },
                message,
                m_target_ids,
                StringTable.GetStringTable(StringTable.TableData.FRIEND_PUSH_NOTIFICATIONS_TAG)
            );
        }
    }
}
