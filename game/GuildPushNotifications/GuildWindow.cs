/*
 * Holds the guild push-notification input panel and a manager that sends the typed message.
 * GuildWindow sets up its buttons in Awake and exposes their click actions and the filtered input
 * text. It routes clicks, submits and the back key through the panel callbacks.
 * PushNotificationsManager keeps the target guild ids and the message, sends one request per
 * target in sequence, and reports a single result when the loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildPushNotifications
{
    public class GuildWindow : UiPanelControl
    {
        [SerializeField] private UILabel m_title_label = null;
        [SerializeField] private UILabel m_guild_name_label = null;
        [SerializeField] private UIInput m_text_input = null;
        [SerializeField] private UILabel m_send_button_label = null;
        [SerializeField] private UILabel m_back_button_label = null;
        private UIFocusableComponent m_focus = null;

        public static GuildWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/PushNotificationsWindow/GuildWindow", false)
                .GetComponent<GuildWindow>();
        }

        public Action send_button_action
        {
            // Relies on the ActionCommandComponent added in Awake on the label's parent, so set it
            // only after Awake has run.
            set { m_send_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }

        public Action back_button_action
        {
            set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
        }

        public string input_text
        {
            // Both get and set pass the text through the word filter and then ReplaceInvalidChars,
            // so stored and returned text are each cleaned.
            get { return MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text)); }
            set { m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(value)); }
        }

        protected override void Awake()
        {
            base.Awake();
            // The buttons are the labels' parent objects; these components hold the actions that
            // the two setters assign.
            m_send_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.SendGuildConfirmationText);
            m_send_button_label.text = StringTable.GetStringTable(StringTable.TableData.SendGuildConfirmationText);
            m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.SendGuildConfirmationCancelButtonText);
        }

        public void SetGuildName(string name)
        {
            m_guild_name_label.text = name;
        }

		void Start()
		{
			this.UpdateFocus();
		}

        #region UiPanelControl event callbacks

        public override void OnChildClick(GameObject component)
        {
            // Clicked objects without a ButtonCommandComponent are ignored.
            var command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }
        }

        public override void OnChildSubmit(GameObject component)
        {
            // Cleans the text in place when the input field is submitted, using the same filters
            // as input_text.
            if (component == m_text_input.gameObject)
            {
                m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text));
            }
        }

        public override void OnBackKey()
        {
            // The back key takes the same path as a click on the back button, so it runs whatever
            // back_button_action holds.
            OnChildClick(m_back_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
			GameObject[] objects = new GameObject[] {
                    m_text_input.gameObject,
                    m_send_button_label.transform.parent.gameObject,
                    m_back_button_label.transform.parent.gameObject,
            };

            // Destroys any earlier focus object so repeated calls don't stack focus handlers.
            if(m_focus != null)
                Destroy(m_focus.gameObject);

            // Focus moves up and down through the input, then send, then back, in that order.
            m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.UP_DOWN_LINK, this.gameObject);
		}
        #endregion
    }


    public class PushNotificationsManager : FriendPushNotifications.IPushNotificationsManager
    {
        private MonoBehaviour m_behaviour = null;
        private int[] m_target_ids = new int[0];
        private string m_message = string.Empty;

        public PushNotificationsManager(MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;
        }

        #region IPushNotificationsManager members

        public int[] target_ids
        {
            get
            {
                return m_target_ids;
            }
            set
            {
                m_target_ids = value;
            }
        }

        public string message
        {
            get
            {
                return m_message;
            }
            set
            {
                m_message = value;
            }
        }

        public Coroutine Transmission(Action<ServerApiResult> dst)
        {
            return m_behaviour.StartCoroutine(TransmissionTask(dst));
        }
        #endregion

        public IEnumerator TransmissionTask(Action<ServerApiResult> dst)
        {
            // The message is formatted once with the player's guild name before the loop, so every
            // target gets the same text and title.
            string message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildChatNotificationsFormat), PlayerController.inst.guildName, m_message);

            ConnectCounter.GetInstance().PlusCount();

            // Requests go out one at a time, each awaited before the next; an empty id array sends
            // nothing but still reports.
            foreach (int id in m_target_ids)
            {
                yield return CommonApi.SendPushNotificationsToGuilds(
                    delegate (PushNotificationGuildMessageResponsePacket response) {
                        // nothing to do.
                    },
                    message_text,
                    id,
                    StringTable.GetStringTable(StringTable.TableData.GuildChatNotificationsTitle)
                );
            }

            ConnectCounter.GetInstance().MinusCount();
            // Reports GuildChatNotify whatever the server replied, because the response handler
            // ignores each reply.
            dst(ServerApiResult.GuildChatNotify);
        }
    }
}
