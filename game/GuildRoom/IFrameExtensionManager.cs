/*
 * GetNeedGP answers synchronously, while FrameExtension is a coroutine whose callback takes a
 * ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFrameExtensionManager
    {
        int GetNeedGP();
        Coroutine FrameExtension(Action<ServerApiResult> dst);
    }
}
