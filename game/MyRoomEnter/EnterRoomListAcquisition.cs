/*
 * Fetches the enterable rooms from the server and turns each entry into a bar record holding the
 * owner's character number and name; callers read rooms once dst runs.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>The other players' rooms the own character may enter, as the server lists them.</summary>
    public class EnterRoomListAcquisition : IEnterRoomListAcquisition
    {
        public MyRoom.PermissionBar.BarMetaData[] rooms { get; private set; } = new MyRoom.PermissionBar.BarMetaData[0];

        public Coroutine UpdateStart(Action dst)
        {
            return CommonApi.GetMyRoomEnableRooms((result, infos) =>
            {
                // On failure or a null list, rooms keeps its last value, which is empty before the
                // first success.
                if (result == ServerApiResult.SUCCESS && infos != null)
                {
                    rooms = Array.ConvertAll(infos, info => new MyRoom.PermissionBar.BarMetaData
                    {
                        character_id = info.CharacterNo,
                        name = info.Name,
                    });
                }
                dst();
            });
        }
    }
}
