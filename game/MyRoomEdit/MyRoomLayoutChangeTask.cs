/*
 * The owner changed the layout of the my room being visited: its layout is read again.
 */
using System.Collections;

namespace MyRoomEdit
{
    public class MyRoomLayoutChangeTask
    {
        public void Execute()
        {
            MyRoomEditManager manager = MyRoomEditManager.GetInstance();
            if (manager.owner == 0 || !manager.IsMyRoom(NetManager.inst.channelFieldNo))
            {
                return;
            }
            CommonUtilBase.StartCoroutine(manager.SetRoomInfo(null, manager.owner, manager.isEdit));
        }
    }
}
