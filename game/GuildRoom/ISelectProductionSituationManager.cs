/*
 * Holds one ProductionSituation, shared by every manager here that takes a select_frame_manager.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface ISelectProductionSituationManager
    {
        ProductionSituation situation { get; set; }
    }
}
