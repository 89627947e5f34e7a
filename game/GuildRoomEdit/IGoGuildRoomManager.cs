/*
 * A single parameterless GoGuildRoom call that returns void and takes no callback.
 */
using UnityEngine;

namespace GuildRoomEdit
{
    public interface IGoGuildRoomManager
    {
        void GoGuildRoom();
    }
}
