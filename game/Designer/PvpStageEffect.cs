/*
 * Base for stage components that are updated with the match state and the remaining seconds.
 */
using UnityEngine;

namespace Designer
{
    public abstract class PvpStageEffect : MonoBehaviour
    {
        public abstract void UpdatePvState(PvController.PvState pvState, int remainingTimeSeconds);
    }
}
