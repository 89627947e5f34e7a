/*
 * Extends MyRoom.ILevelAcquisition with a single read-only flag, is_rein_carnation_ok.
 */
using UnityEngine;

namespace MyRoomEnter
{
    public interface ILevelConditionAcquisition : MyRoom.ILevelAcquisition
    {
        bool is_rein_carnation_ok
        {
            get;
        }
    }
}
