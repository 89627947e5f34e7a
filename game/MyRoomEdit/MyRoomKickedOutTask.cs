/*
 * The player has to leave the my room being visited (its owner logged out, closed it, or removed
 * the player as a friend): the reason is shown, then the player goes back to the field the room
 * was entered from.
 */
using System.Collections;

namespace MyRoomEdit
{
    public class MyRoomKickedOutTask
    {
        public void Execute(string message)
        {
            if (!MyRoomEditManager.GetInstance().IsMyRoom(NetManager.inst.channelFieldNo))
            {
                return;
            }
            CommonUtilBase.StartCoroutine(KickTask(message));
        }

        IEnumerator KickTask(string message)
        {
            yield return CommonApiBase.MessageBoxTask(null, string.Empty, message, true);
            MyRoomEditManager.GetInstance().Clear();
            CommonApi.MapChange(NetManager.inst.LastEnteredFieldNo);
        }
    }
}
