/*
 * Runs the guild push-notification flow as a chain of windows owned by one controller object.
 * Awake builds the alliance and push-notification managers and reads a constant that allows
 * sending to an alliance. CreateMainWindow refreshes alliance data, then opens either the alliance
 * selection window or the single-guild window. Sending stores the targets and message in the
 * push-notification manager and opens a confirmation window, whose transmit button sends and then
 * shows the result. The stored targets and message survive each return to the main window, so
 * earlier input is shown again. Backing out reports MAX to the callback, a finished send reports
 * OK, and both destroy the controller.
 */
using UnityEngine;
using System;

namespace GuildPushNotifications
{
    /// <summary>
    /// ギルドプッシュ通知ウインドウ制御
    /// </summary>
    public class WindowController : MonoBehaviour
    {
        #region Field
        private AllianceManager m_alliance_manager;
        private FriendPushNotifications.IPushNotificationsManager m_push_notifications_manager;
        /// <summary>
        /// Stays false unless the constant exists and its first value is "1".
        /// </summary>
        private bool m_send_push_notifications_alliance;
        private Action<GameConstants.WindowResult> m_callback;
        #endregion

        #region Property
        /// <summary>
        /// 終了時コールバック
        /// </summary>
        public Action<GameConstants.WindowResult> callback
        {
            set { m_callback = value; }
        }
        #endregion

        #region Method
        /// <summary>
        /// インスタンス作成
        /// </summary>
        public static WindowController Create()
        {
            // AddComponent runs Awake at once on the new, active GameObject, so the managers exist
            // before CreateMainWindow is called.
            return new GameObject("WindowController").AddComponent<WindowController>();
        }

        void Awake()
        {
            m_alliance_manager = new AllianceManager(this);
            m_push_notifications_manager = new PushNotificationsManager(this);
            // 同盟への送信が有効か
            ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("SendPushNotificationsAlliance");
            if (element != null)
            {
                // Only the exact string "1" turns sending on; "0" or any other value keeps it off.
                m_send_push_notifications_alliance = element.value[0] == "1";
            }
        }

        /// <summary>
        /// メインウインドウ作成
        /// </summary>
        public void CreateMainWindow()
        {
            // The window is chosen inside the completion callback because my_guild_info and the
            // alliance state are only read after Update has refreshed them.
            m_alliance_manager.Update(() =>
            {
                // On the first open no targets are stored yet, so the player's own guild becomes
                // the default. When the confirmation window's back button leads here again, the
                // earlier selection is kept.
                if (m_push_notifications_manager.target_ids.Length == 0)
                {
                    m_push_notifications_manager.target_ids = new int[] { m_alliance_manager.my_guild_info.id };
                }

                // Both the formed alliance and the constant flag are needed for the alliance
                // window. Otherwise the guild window is shown, even to a member of an alliance.
                if (m_alliance_manager.is_fromed_alliance && m_send_push_notifications_alliance)
                {
                    CreateAllianceWindow();
                }
                else
                {
                    CreateGuildWindow();
                }
            });
        }

        /// <summary>
        /// ギルド用ウインドウ作成
        /// </summary>
        private void CreateGuildWindow()
        {
            GuildWindow window = GuildWindow.Create();
            window.SetGuildName(m_alliance_manager.my_guild_info.name);
            window.input_text = m_push_notifications_manager.message;
            window.send_button_action = () =>
            {
                // The guild path always replaces the targets with the player's own guild alone.
                m_push_notifications_manager.target_ids = new int[] { m_alliance_manager.my_guild_info.id };
                m_push_notifications_manager.message = window.input_text;
                Destroy(window.gameObject);
                // The guild's own info is passed as the only bar entry, so the confirmation window
                // lists only that guild's name.
                CreateConfirmationWindow(new FriendPushNotifications.FriendBar.BarMetaData[] { m_alliance_manager.my_guild_info });
            };
            window.back_button_action = () =>
            {
                Destroy(window.gameObject);
                if (m_callback != null)
                {
                    // MAX is the result for leaving without sending; only a finished transmission
                    // reports OK.
                    m_callback(GameConstants.WindowResult.MAX);
                }
                // The callback runs before the controller's GameObject is destroyed.
                Destroy(this.gameObject);
            };
        }

        /// <summary>
        /// 同盟用ウインドウ作成
        /// </summary>
        private void CreateAllianceWindow()
        {
            FriendPushNotifications.MainWindow window = FriendPushNotifications.MainWindow.Create("ui/GuildWindow/PushNotificationsWindow/AllianceWindow");
            window.input_text = m_push_notifications_manager.message;
            // The stored target ids mark which guilds start out selected, so returning from
            // confirmation restores the earlier choice.
            window.SetFriendInfos(m_alliance_manager.guild_infos, m_push_notifications_manager.target_ids);
            window.send_button_action = () =>
            {
                FriendPushNotifications.FriendBar.BarMetaData[] selected = window.selected_friends;
                // The ids are copied one for one from the selection. For example, selected guilds
                // with ids 5 and 9 give ids {5, 9}.
                int[] ids = new int[window.selected_friends.Length];
                for (int i = ids.Length - 1; i >= 0; i--)
                {
                    ids[i] = selected[i].id;
                }
                m_push_notifications_manager.target_ids = ids;
                m_push_notifications_manager.message = window.input_text;
                Destroy(window.gameObject);
                CreateConfirmationWindow(selected);
            };
            window.back_button_action = () =>
            {
                Destroy(window.gameObject);
                if (m_callback != null)
                {
                    m_callback(GameConstants.WindowResult.MAX);
                }
                Destroy(this.gameObject);
            };
        }

        /// <summary>
        /// 送信確認ウインドウ作成
        /// </summary>
        /// <param name="selected_friends">送信対象</param>
        private void CreateConfirmationWindow(FriendPushNotifications.FriendBar.BarMetaData[] selected_friends)
        {
            ConfirmationWindow window = ConfirmationWindow.Create();
            string[] names = new string[selected_friends.Length];
            for (int i = names.Length - 1; i >= 0; i--)
            {
                names[i] = selected_friends[i].name;
            }
            window.SetTargetNames(names);
            window.SetInputText(m_push_notifications_manager.message);
            window.transmission_button_action = () =>
            {
                Destroy(window.gameObject);
                // The method group is passed as the completion callback, so the result window
                // opens with the ServerApiResult of the send.
                m_push_notifications_manager.Transmission(CreateTransmissionResultWindow);
            };
            window.back_button_action = () =>
            {
                Destroy(window.gameObject);
                // Going back runs CreateMainWindow again, which refreshes alliance data once more
                // and reopens a window showing the stored message and targets.
                CreateMainWindow();
            };
        }

        /// <summary>
        /// 送信結果ウインドウ作成
        /// </summary>
        /// <param name="result">送信結果</param>
        private void CreateTransmissionResultWindow(ServerApiResult result)
        {
            // Closing the result window is the only path that reports OK.
            FriendPushNotifications.TransmissionResultWindow.Create(() =>
            {
                if (m_callback != null)
                {
                    m_callback(GameConstants.WindowResult.OK);
                }
                Destroy(this.gameObject);
            }, result);
        }
        #endregion
    }
}
