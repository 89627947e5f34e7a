/*
 * Builds the OK dialog that reports whether a push notification was sent, passing dst through to
 * OKWindowWithMultiMessage.Create and returning that window.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
    /// <summary>
    /// 送信結果ウィンドウ
    /// </summary>
    public class TransmissionResultWindow
    {
        public static OKWindowWithMultiMessage Create(Action dst, ServerApiResult result)
        {
            // The failure texts are the default, so any result other than OK shows them.
            string title_label = StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_WINDOW_FAILED_TITLE);
            string message_label = StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_WINDOW_FAILED_MESSAGE);

            switch (result)
            {
                case ServerApiResult.OK:
                    title_label = StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_WINDOW_SEND_SUCCESS_TITLE);
                    message_label = StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_WINDOW_SEND_SUCCESS_MESSAGE);
                    break;
                default:
                    break;
            }

            return OKWindowWithMultiMessage.Create(dst, title_label, message_label);
        }
    }
}
