/*
 * Checks whether a room may be entered, then loads its info and changes the map to it; dst
 * receives the check's result whether or not entry went ahead.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>
    /// Enters the room of character_id (0: the own room) when the server allows it; dst gets the
    /// server's answer.
    /// </summary>
    public class RoomEnterManager : IRoomEnterManager
    {
        public int character_id { get; set; }

        public Coroutine EnterRoom(Action<ServerApiResult> dst)
        {
            return CommonUtilBase.StartCoroutine(EnterRoomTask(dst));
        }

        System.Collections.IEnumerator EnterRoomTask(Action<ServerApiResult> dst)
        {
            // Character number 0 means the own room: it resolves to the logged-in character and
            // uses the edit-room map change.
            bool isMine = character_id == 0;
            int owner = isMine ? ShortCutManager.m_inst.loginCharaNo : character_id;
            ServerApiResult result = ServerApiResult.SUCCESS;
            yield return CommonApi.CheckMyRoomEnter(res => result = res, owner);
            if (result == ServerApiResult.SUCCESS)
            {
                // The map change runs inside SetRoomInfo's callback, so it follows the loading of
                // that room's info.
                yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() =>
                {
                    if (isMine)
                    {
                        CommonApi.MapChangeCharactorEditRoom();
                    }
                    else
                    {
                        CommonApi.MapChangeCharactorRoom(owner);
                    }
                }, owner, isMine);
            }
            dst(result);
        }
    }
}
