/*
 * Shows the recipients and message one last time before a push notification is sent. The
 * controller creates it, fills in names, ids and text, then sets the two button actions. Awake
 * must already have run, because the action setters look up the ActionCommandComponent that Awake
 * adds to each button's parent. Clicks and the back key both end in OnChildClick, which runs the
 * clicked object's ButtonCommandComponent. Start builds a cyclic focus over the scroll area and
 * both buttons.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
    /// <summary>
    /// 確認ウィンドウ
    /// </summary>
    public class ConfirmationWindow : UiPanelControl
    {
        /// <summary>
        /// Prefab path that Create passes to CommonApiBase.CreateUi under the UI root.
        /// </summary>
        const string kResourcePath = "ui/FriendWindow/PushNotificationsWindow/ConfirmationWindow";
        /// <summary>タイトルラベル</summary>
        [SerializeField]
        private UILabel m_title_label;
        /// <summary>宛先の名前ラベル</summary>
        [SerializeField]
        private UILabel m_names_label;
        /// <summary>宛先のIDラベル</summary>
        [SerializeField]
        private UILabel m_ids_label;
        /// <summary>入力された文章を表すラベル</summary>
        [SerializeField]
        private UILabel m_input_text_label;
        /// <summary>メッセージラベル</summary>
        [SerializeField]
        private UILabel m_message_label;
        /// <summary>送信ボタンラベル</summary>
        [SerializeField]
        private UILabel m_transmission_button_label;
        /// <summary>戻るボタンラベル</summary>
        [SerializeField]
        private UILabel m_back_button_label;
        /// <summary>スクロールコライダー</summary>
        [SerializeField]
        private GameObject m_scroll_collider;
        /// <summary>フォーカス管理</summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>自身</returns>
        public static ConfirmationWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ConfirmationWindow>();
        }

        /// <summary>
        /// メッセージテキスト
        /// </summary>
        protected string message_text
        {
            // Write-only; lets a subclass replace the default message text that Awake sets.
            set { m_message_label.text = value; }
        }
        /// <summary>
        /// 送信ボタンアクション
        /// </summary>
        public Action transmission_button_action
        {
            // The action lives on the button object, which is the label's parent; if Awake has not
            // yet added the ActionCommandComponent there, GetComponent returns null and this
            // throws.
            set { m_transmission_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }
        /// <summary>
        /// 戻るボタンアクション
        /// </summary>
        public Action back_button_action
        {
            set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }

        protected void Awake()
        {
            base.Awake();
            // Each button is the label's parent object; adding the command components here gives
            // the action setters something to write into.
            m_transmission_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_CONFIRMATION_WINDOW_TILE_LABEL);
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_CONFIRMATION_WINDOW_MESSAGE_LABEL);
            m_transmission_button_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_CONFIRMATION_WINDOW_TRANSMISSION_BUTTON_LABEL);
            m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK_BUTTON_LABEL);
        }

        /// <summary>
        /// 宛先の名前を設定
        /// </summary>
        /// <param name="names">宛先の名前</param>
        public void SetTargetNames(string[] names)
        {
            // Each name is followed by a newline, so {"A","B"} becomes "A\nB\n", one name per row;
            // an empty array leaves the label empty.
            string target_names = string.Empty;

            foreach (string name in names)
            {
                target_names = target_names + name + "\n";
            }

            m_names_label.text = target_names;
        }

        /// <summary>
        /// 宛先のIDを設定
        /// </summary>
        /// <param name="ids">宛先のID</param>
        public void SetTargetIDs(int[] ids)
        {
            string target_ids = string.Empty;

            foreach (int id in ids)
            {
                // Each id goes through the table's format string and ends with a newline, so these
                // rows line up with those from SetTargetNames when both arrays share the same
                // order.
                target_ids = target_ids + string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_CONFIRMATION_WINDOW_ID_LABEL), id) + "\n";
            }

            m_ids_label.text = target_ids;
        }

        public void SetInputText(string text)
        {
            m_input_text_label.text = text;
        }

        // Use this for initialization
        void Start()
        {
            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command_componet = component.GetComponent<ButtonCommandComponent>();

            // Objects without a ButtonCommandComponent are ignored.
            if (command_componet != null)
            {
                command_componet.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key behaves exactly like pressing the back button.
            OnChildClick(m_back_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
            GameObject[] objects = new GameObject[]
            {
                m_scroll_collider,
                m_transmission_button_label.transform.parent.gameObject,
                m_back_button_label.transform.parent.gameObject
            };

            // The previous focus object is destroyed first, so only one focus controller exists
            // for this window.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.CYCLIC, this.gameObject);
        }
    }
}
