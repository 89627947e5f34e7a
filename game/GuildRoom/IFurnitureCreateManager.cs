/*
 * Extends category selection with a production-situation selector and cost fields. CreateStart's
 * callback receives a ServerApiResult and a TimeSpan.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFurnitureCreateManager : ISelectCategoryManager
    {
        ISelectProductionSituationManager select_frame_manager { get; set; }
        int cost_gp { get; set; }
        int cost_key_id { get; set; }
        Coroutine CreateStart(Action<ServerApiResult, TimeSpan> dst);
    }
}
