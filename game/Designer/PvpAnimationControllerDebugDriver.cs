/*
 * Simulates a match timetable for testing. While isPlaying is true, Update counts currentTime down
 * and moves from None to Waiting, then Playing, then Exiting, loading waitingTime, playingTime or
 * exitingTime as each phase begins. Whenever the phase or the whole-second part of the time
 * changes, it maps the phase to a PvState and sends it, with the truncated seconds, to every
 * PvpStageEffect found when the component was enabled. lastTimetable and lastTime hold the values
 * last sent, so the effects are called only on such changes.
 */
using UnityEngine;

namespace Designer
{
    public class PvpAnimationControllerDebugDriver : MonoBehaviour
    {
        [Header("Transitions"), SerializeField]
        int waitingTime = 1800;

        [SerializeField]
        int playingTime = 180;

        [SerializeField]
        int exitingTime = 0;

        [Header("Status"), SerializeField]
        bool isPlaying = default;

        [SerializeField]
        PvpTimetableId currentTimetable = default;

        [SerializeField]
        float currentTime = default;

        PvpTimetableId lastTimetable;
        float lastTime;

        PvpStageEffect[] stageEffects;

        void OnEnable()
        {
            // Effects created after this point are not included until the component is enabled
            // again.
            stageEffects = FindObjectsOfType<PvpStageEffect>();
        }

        void OnDisable()
        {
            stageEffects = null;
        }

        void Update()
        {
            if (isPlaying)
            {
                currentTime -= Time.deltaTime;

                switch (currentTimetable)
                {
                case PvpTimetableId.None:
                    // The cast truncates toward zero, so the phase moves on as soon as the time
                    // falls below 1. At 0.98, for example, the cast gives 0.
                    if ((int)currentTime <= 0)
                    {
                        currentTimetable = PvpTimetableId.Waiting;
                        currentTime = waitingTime;
                    }
                    break;

                case PvpTimetableId.Waiting:
                    if ((int)currentTime <= 0)
                    {
                        currentTimetable = PvpTimetableId.Playing;
                        currentTime = playingTime;
                    }
                    break;

                // Exiting has no case here, so the time goes on counting down below zero, and each
                // new negative second still sends an update.
                case PvpTimetableId.Playing:
                    if ((int)currentTime <= 0)
                    {
                        currentTimetable = PvpTimetableId.Exiting;
                        currentTime = exitingTime;
                    }
                    break;
                }
            }

            // For example, going from 179.9 to 179.2 sends nothing, and going from 179.2 to 178.9
            // sends 178.
            if (currentTimetable != lastTimetable ||
                (int)currentTime != (int)lastTime)
            {
                PvController.PvState pvState;

                switch (currentTimetable)
                {
                case PvpTimetableId.None:
                    pvState = PvController.PvState.Non;
                    break;

                case PvpTimetableId.Waiting:
                    pvState = PvController.PvState.Waiting;
                    break;

                case PvpTimetableId.Playing:
                    pvState = PvController.PvState.Playing;
                    break;

                case PvpTimetableId.Exiting:
                    pvState = PvController.PvState.End;
                    break;

                default:
                    pvState = PvController.PvState.Non;
                    break;
                }

                foreach (var stageEffect in stageEffects)
                {
                    // When the phase changes or the seconds go up, as when Playing reloads 180
                    // after Waiting reaches 0, each effect is first reset with Non before it gets
                    // the real state.
                    if (currentTimetable != lastTimetable || (int)currentTime > (int)lastTime)
                    {
                        stageEffect.UpdatePvState(PvController.PvState.Non, (int)currentTime);
                    }

                    stageEffect.UpdatePvState(pvState, (int)currentTime);
                }

                // Records what was just sent, so the next frame only reacts to new changes.
                lastTimetable = currentTimetable;
                lastTime = currentTime;
            }
        }
    }
}
