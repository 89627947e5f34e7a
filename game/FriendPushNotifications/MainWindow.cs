/*
 * Lets the player select friends from a paged list and type a message. In Awake a FriendBarCommand
 * is attached to the bar list; it keeps the ordered selection, numbers each chosen friend, and
 * enables the send button only while one or more friends are selected. The text is filtered
 * through wordNGChatData and ReplaceInvalidChars whenever it is read, written or submitted. The
 * cyclic focus list is rebuilt whenever the bar list changes and after friend data arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FriendPushNotifications
{
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    public class MainWindow : UiPanelControl
    {
        /// <summary>
        /// Barコマンド
        /// </summary>
        public class FriendBarCommand : IBarCommand
        {
            /// <summary>
            /// Set by the window in Awake; Execute calls UpdateBar on it, so it must be set before
            /// any click.
            /// </summary>
            private BarListManager m_bar_manager;
            /// <summary>送信ボタンのラベル</summary>
            private UILabel m_send_button_label;

            /// <summary>
            /// Friends in the order they were selected; this order sets their numbers.
            /// </summary>
            private List<FriendBar.BarMetaData> m_selected_friends = new List<FriendBar.BarMetaData>();

            public FriendBarCommand()
            {

            }

            /// <summary>
            /// 選択中のフレンド情報
            /// </summary>
            public FriendBar.BarMetaData[] selected_infos
            {
                get { return m_selected_friends.ToArray(); }
            }

            public BarListManager bar_manager
            {
                set { m_bar_manager = value; }
            }

            public UILabel send_button_label
            {
                set { m_send_button_label = value; }
            }

            /// <summary>
            /// 実行
            /// </summary>
            /// <param name="bar">実行元</param>
            public void Execute(BarBase bar)
            {
                FriendBar.BarMetaData meta_data = (FriendBar.BarMetaData)bar.MetaData;
                // Rows are matched by id, not by reference.
                int recorded_index = m_selected_friends.FindIndex((FriendBar.BarMetaData friend_info) => friend_info.id == meta_data.id);

                // A friend is added only when selected and not yet recorded, and removed only when
                // deselected and recorded, so a repeated call leaves the list unchanged.
                if (bar.IsSelected && recorded_index < 0)
                {
                    m_selected_friends.Add(meta_data);
                }
                else if(!bar.IsSelected && recorded_index >= 0)
                {
                    m_selected_friends.RemoveAt(recorded_index);
                }

                // Numbers are 1-based in selection order: selecting A, B, C gives 1, 2, 3, and
                // deselecting B renumbers C to 2.
                for (int index = m_selected_friends.Count - 1; index >= 0; index--)
                {
                    m_selected_friends[index].index = index + 1;
                }

                m_bar_manager.UpdateBar();

                // The label may be unset; in that case only the list and the numbers are updated.
                if (m_send_button_label != null)
                {
                    bool enabled = m_selected_friends.Count >= 1;
                    m_send_button_label.color = enabled ? Color.white : Color.gray;
                    // The button is the label's parent object.
                    m_send_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = enabled;
                }
            }
        }

        /// <summary>
        /// Default prefab path; the overload of Create takes another path.
        /// </summary>
        const string kResourcePath = "ui/FriendWindow/PushNotificationsWindow/MainWindow";
        /// <summary>タイトルラベル</summary>
        [SerializeField]
        private UILabel m_title_label;
        /// <summary>Barリスト管理</summary>
        [SerializeField]
        private BarListManager m_bar_manager;
        /// <summary>Barページ制御</summary>
        [SerializeField]
        private BarPageControl m_bar_page_control;
        /// <summary>入力部分</summary>
        [SerializeField]
        private UIInput m_text_input;
        /// <summary>送信ボタンのラベル</summary>
        [SerializeField]
        private UILabel m_send_button_label;
        /// <summary>戻るボタンのラベル</summary>
        [SerializeField]
        private UILabel m_back_button_label;
        /// <summary>フォーカス管理</summary>
        private UIFocusableComponent m_focus;
        /// <summary>Barコマンド</summary>
        private FriendBarCommand m_bar_command;

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>自身</returns>
        public static MainWindow Create()
        {
            return Create(kResourcePath);
        }

        /// <summary>
        /// Lets another prefab carrying this component be used.
        /// </summary>
        public static MainWindow Create(string resource_path)
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, resource_path).GetComponent<MainWindow>();
        }

        /// <summary>
        /// 決定アクション
        /// </summary>
        public Action send_button_action
        {
            // This setter needs the ActionCommandComponent that Awake adds to the send button's
            // parent.
            set { m_send_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }
        /// <summary>
        /// 戻るボタンアクション
        /// </summary>
        public Action back_button_action
        {
            set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }
        /// <summary>
        /// 選択中のフレンド情報
        /// </summary>
        public FriendBar.BarMetaData[] selected_friends
        {
            // A copy of the selection, in selection order.
            get { return m_bar_command.selected_infos; }
        }

        /// <summary>
        /// 入力されている文章
        /// </summary>
        public string input_text
        {
            // The getter filters again, so text changed after the last submit is still filtered.
            get { return MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text)); }
            // Stored text is filtered the same way before it reaches the input field.
            set { m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(value)); }
        }

        protected override void Awake()
        {
            base.Awake();
            m_send_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_MAIN_WINDOW_TITLE_LABEL);
            m_send_button_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_MAIN_WINDOW_TITLE_LABEL);
            m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK_BUTTON_LABEL);
            // The same command instance is shared by the bar list and this window, which reads the
            // selection from it.
            m_bar_manager.bar_command = m_bar_command = new FriendBarCommand();
            m_bar_command.bar_manager = m_bar_manager;
            m_bar_command.send_button_label = m_send_button_label;
        }

        // Use this for initialization
        void Start()
        {
            // Focus is rebuilt each time the bar list reports a change, since the focusable bars
            // change with it.
            m_bar_manager.list_chagne_event = UpdateFocus;

            // Execute updates the send button only after a click, so the initial disabled state is
            // set here.
            if (m_bar_command.selected_infos.Length == 0)
            {
                m_send_button_label.color = Color.gray;
                m_send_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
            }

            UpdateFocus();
        }

        /// <summary>
        /// フレンド情報を設定
        /// </summary>
        /// <param name="meta_datas">フレンド情報達</param>
        /// <param name="selected_ids">選択済みのID</param>
        public void SetFriendInfos(FriendBar.BarMetaData[] meta_datas, int[] selected_ids)
        {
            // The bars get the full list first; then earlier selected ids are restored by clicking
            // the matching rows.
            m_bar_manager.meta_datas = meta_datas;

            foreach (int id in selected_ids)
            {
                int index = System.Array.FindIndex<FriendBar.BarMetaData>(
                    meta_datas,
                    (FriendBar.BarMetaData meta_data) => { return meta_data.id == id; }
                );

                // Ids no longer in the list, such as friends who have since logged in, are
                // skipped.
                if (index >= 0)
                {
                    m_bar_manager.BarClick(index);
                }
            }

            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command_componet = component.GetComponent<ButtonCommandComponent>();

            if (command_componet != null)
            {
                command_componet.Execute();
            }
        }

        public override void OnChildSubmit(GameObject component)
        {
            if (component == m_text_input.gameObject)
            {
                // Filtering is applied to the field itself when the input is submitted, so the
                // player sees the filtered text.
                m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text));
            }
        }

        public override void OnBackKey()
        {
            // The back key behaves like the back button.
            OnChildClick(m_back_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
            // Focus order is bars, page controls, text input, send, back; the old focus object is
            // destroyed before the new one is made.
            List<GameObject> objects = new List<GameObject>(m_bar_manager.GetFocusObjects());

            objects.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
            objects.AddRange(new GameObject[]
            {
                m_text_input.gameObject,
                m_send_button_label.transform.parent.gameObject,
                m_back_button_label.transform.parent.gameObject
            });

            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.CYCLIC, this.gameObject);
        }
    }
}
