/*
 * A coroutine whose callback takes a GuildInfo.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IGuildDataManager
    {
        Coroutine GetGuildInfo(Action<GuildInfo> dst);
    }
}
