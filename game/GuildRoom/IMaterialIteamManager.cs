/*
 * Exposes a read-only MaterialInfo and an UpdateMaterialInfo coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IMaterialIteamManager
    {
        MaterialInfo material_info { get; }
        Coroutine UpdateMaterialInfo(Action dst);
    }
}
