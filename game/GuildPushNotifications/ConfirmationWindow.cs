/*
 * Loads the guild push-notification confirmation prefab and, after the inherited Awake setup,
 * replaces its message text with the message title string.
 */
using UnityEngine;

namespace GuildPushNotifications
{
    public class ConfirmationWindow : FriendPushNotifications.ConfirmationWindow
    {
        public static ConfirmationWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/PushNotificationsWindow/ConfirmationWindow", false)
                .GetComponent<ConfirmationWindow>();
        }

        protected new void Awake()
        {
            base.Awake();
            message_text = StringTable.GetStringTable(StringTable.TableData.MessageTitle);
        }
    }
}
