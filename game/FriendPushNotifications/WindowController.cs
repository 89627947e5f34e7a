/*
 * Runs the send flow: main window, confirmation window, send, then result window. Initialize must
 * come first; it creates the friend and push notification managers. The push notification manager
 * keeps the chosen ids and message across windows, so going back from confirmation rebuilds the
 * main window with both restored. Each step destroys its window before opening the next. The
 * callback receives CLOSE when the player backs out of the main window, and CHANGE from the action
 * given to the result window.
 */
using System;

namespace FriendPushNotifications
{
    public class WindowController
    {
        /// <summary>フレンド管理</summary>
        private IFriendManager m_friend_manager;
        /// <summary>プッシュ通知管理</summary>
        private IPushNotificationsManager m_push_notifications_manager;
        /// <summary>コールバック</summary>
        private Action<GameConstants.WindowResult> m_callback;

        protected IFriendManager friend_manager
        {
            get { return m_friend_manager; }
            set { m_friend_manager = value; }
        }

        protected IPushNotificationsManager push_notifications_manager
        {
            get { return m_push_notifications_manager; }
            set { m_push_notifications_manager = value; }
        }

        protected Action<GameConstants.WindowResult> callback
        {
            get { return m_callback; }
            set { m_callback = value; }
        }

        public virtual void Initialize(Action<GameConstants.WindowResult> callback)
        {
            m_friend_manager = new FriendManager();
            m_push_notifications_manager = new PushNotificationsManager();
            m_callback = callback;
        }

        /// <summary>
        /// メインウィンドウを生成
        /// </summary>
        public virtual void CreateMainWindow()
        {
            MainWindow window = MainWindow.Create();

            // Restores the message from an earlier pass, or an empty string on the first.
            window.input_text = m_push_notifications_manager.message;

            m_friend_manager.Update(() =>
            {
                // The window may be destroyed before the list arrives; a destroyed Unity object
                // compares equal to null, so the result is then dropped.
                if (window == null)
                {
                    return;
                }

                // Earlier target ids reselect the same friends when returning from the
                // confirmation window.
                window.SetFriendInfos(m_friend_manager.friend_infos, m_push_notifications_manager.target_ids);
            });

            window.send_button_action = () =>
            {
                FriendBar.BarMetaData[] selected_friends = window.selected_friends;
                int[] target_ids = new int[window.selected_friends.Length];

                // Ids keep the selection order, matching the names shown later.
                for (int index = target_ids.Length - 1; index >= 0; index--)
                {
                    target_ids[index] = selected_friends[index].id;
                }

                m_push_notifications_manager.target_ids = target_ids;
                // input_text returns filtered text, so the stored message is already filtered.
                m_push_notifications_manager.message = window.input_text;
                UnityEngine.Object.Destroy(window.gameObject);
                CreateConfirmationWindow(selected_friends);
            };

            window.back_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                if (m_callback != null)
                {
                    m_callback(GameConstants.WindowResult.CLOSE);
                }
            };
        }

        /// <summary>
        /// 確認ウィンドウを表示
        /// </summary>
        /// <param name="selected_friends">選択中フレンドデータ</param>
        public virtual void CreateConfirmationWindow(FriendBar.BarMetaData[] selected_friends)
        {
            ConfirmationWindow window = ConfirmationWindow.Create();
            string[] names = new string[selected_friends.Length];
            // Names are copied in the same order as target_ids, so the confirmation window's name
            // and id rows match.
            for (int index = names.Length - 1; index >= 0; index--)
            {
                names[index] = selected_friends[index].name;
            }

            window.SetTargetNames(names);
            window.SetTargetIDs(m_push_notifications_manager.target_ids);
            window.SetInputText(m_push_notifications_manager.message);
            window.transmission_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                // The result arrives through CreateTransmissionResultWindow once the server
                // responds.
                m_push_notifications_manager.Transmission(CreateTransmissionResultWindow);
            };

            window.back_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                // A new main window is built, reusing the stored ids and message.
                CreateMainWindow();
            };
        }

        /// <summary>
        /// 送信結果ウィンドウを表示
        /// </summary>
        /// <param name="result">送信結果</param>
        public void CreateTransmissionResultWindow(ServerApiResult result)
        {
            TransmissionResultWindow.Create
            (
                () =>
                {
                    if (m_callback != null)
                    {
                        // Sent whatever the result was, because this action does not look at it.
                        m_callback(GameConstants.WindowResult.CHANGE);
                    }
                },
                result
            );
        }
    }
}
