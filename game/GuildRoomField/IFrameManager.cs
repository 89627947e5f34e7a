/*
 * Exposes a read-only array of FrameSituation values.
 */
using UnityEngine;
namespace GuildRoomField
{
    public interface IFrameManager
    {
        FrameSituation[] situations { get; }
    }
}
