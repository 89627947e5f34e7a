/*
 * Picks one of three inspector-set timetables for each match state and fires the entry that
 * matches the remaining seconds as they count down. UpdatePvState is the entry point. A state that
 * maps to a different timetable restarts the search through ChangeTimetable; otherwise UpdateTime
 * only moves forward from the current index. The selected timetable id and index are the shared
 * state. Subclasses receive the chosen entry through ChangeEntry, or a reset through
 * ChangeDefault.
 */
using UnityEngine;

namespace Designer
{
    public abstract class PvpTimetableEffect<T> : PvpStageEffect where T : IPvpTimetableEntry
    {
        [Header("Timetables")]
        [SerializeField] protected T[] waitingTimetable = emptyTimetable;
        [SerializeField] protected T[] playingTimetable = emptyTimetable;
        [SerializeField] protected T[] exitingTimetable = emptyTimetable;

        protected static readonly T[] emptyTimetable = new T[0];

        protected PvpTimetableId currentTimetableId;
        /// <summary>
        /// -1 means no entry of the current timetable has fired yet, so UpdateTime starts scanning
        /// at index 0.
        /// </summary>
        protected int currentIndex = -1;

        public sealed override void UpdatePvState(PvController.PvState pvState, int remainingTimeSeconds)
        {
            var timetableId = GetTimetableIdFor(pvState);
            if (timetableId != currentTimetableId)
            {
                ChangeTimetable(timetableId, remainingTimeSeconds);
            }
            else
            {
                UpdateTime(remainingTimeSeconds);
            }
        }

        public void ChangeTimetable(PvpTimetableId timetableId, int remainingTimeSeconds)
        {
            var index = -1;
            var timetable = GetTimetableFor(timetableId);
            var entry = default(T);
            var found = false;
            // Scans from the end for the last entry whose start time is at or above the remaining
            // seconds. With starts 60, 30 and 10 and 45 seconds left, it stops at index 0, because
            // 45 is above both 30 and 10.
            for (var i = timetable.Length - 1; i >= 0; --i)
            {
                if (remainingTimeSeconds <= timetable[i].StartTimeSeconds)
                {
                    index = i;
                    entry = timetable[i];
                    found = true;
                    break;
                }
            }

            if(!found)
            {
                // Nothing in this timetable has started yet, so the last entry of the nearest
                // earlier timetable, by numeric id down to 1, is applied again. The index stays
                // -1, so UpdateTime later starts this timetable from its first entry.
                for (var i = (int)timetableId - 1; i > 0; --i)
                {
                    timetable = GetTimetableFor((PvpTimetableId)i);
                    if (timetable.Length > 0)
                    { 
                        entry = timetable[timetable.Length - 1];
                        found = true;
                        break;
                    }
                }
            }

            if (found)
            {
                
                // An entry carried over from an earlier timetable receives 0 remaining seconds
                // instead of the current value.
                ChangeEntry(entry, index < 0 ? 0 : remainingTimeSeconds);
            }
            else
            {
                ChangeDefault();
            }

            currentTimetableId = timetableId;
            currentIndex = index;

        }

        public void UpdateTime(int remainingTimeSeconds)
        {
            var index = currentIndex;
            var timetable = GetTimetableFor(currentTimetableId);
            // Stops at the first entry whose start is below the remaining time, so entries are
            // expected in descending start order. With starts 60, 30 and 10, index 0 and 25
            // seconds left, the index moves to 1 and the scan stops at 10.
            for (int i = currentIndex + 1; i < timetable.Length; ++i)
            {
                if (timetable[i].StartTimeSeconds < remainingTimeSeconds)
                {
                    break;
                }
                else
                {
                    index = i;
                }
            }

            if (index != currentIndex)
            {

                var entry = timetable[index];
                ChangeEntry(entry, remainingTimeSeconds);
                currentIndex = index;
            }
        }
        
        protected abstract void ChangeDefault();

        protected abstract void ChangeEntry(T entry, int remainingTimeSeconds);
        protected PvpTimetableId GetTimetableIdFor(PvController.PvState pvState)
        {
            switch(pvState)
            {
                default:
                case PvController.PvState.Non:
                    return PvpTimetableId.None;
                case PvController.PvState.Create:
                case PvController.PvState.Waiting:
                case PvController.PvState.Stundby:
                    return PvpTimetableId.Waiting;
                case PvController.PvState.Playing:
                    return PvpTimetableId.Playing;
                case PvController.PvState.End:
                case PvController.PvState.ExitWait:
                    return PvpTimetableId.Exiting;
            }
        }

        protected T[] GetTimetableFor(PvpTimetableId timetableId)
        {
            switch(timetableId)
            {
                default:
                case PvpTimetableId.None:
                    return emptyTimetable;
                case PvpTimetableId.Waiting:
                    return waitingTimetable;
                case PvpTimetableId.Playing:
                    return playingTimetable;
                case PvpTimetableId.Exiting:
                    return exitingTimetable;
            }
        }
    }
}
