/*
 * Extends the field harvest contract with success and failure HarvestInfo arrays and a separate
 * coroutine for guild room materials.
 */
using GuildRoomField;
using System;
using UnityEngine;
namespace GuildRoomMining
{
    public interface IMiningManager : GuildRoomField.IHarvestManager
    {
        HarvestInfo[] success_guild_room_materials { get; }
        HarvestInfo[] failure_guild_room_materials { get; }

        /// <summary>
        /// ギルドルーム材料を受け取る
        /// </summary>
        Coroutine AcceptGuildRoomMaterial(Action dst);
    }
}
