/*
 * Plays clips on an Animation component according to timetable entries. ChangeEntry gets an entry
 * and the remaining seconds, and it cross-fades, plays or stops the clip. ChangeDefault returns
 * the component to its own default clip. currentClipName is non-null only after an entry has been
 * applied, and ChangeDefault does nothing while it is null.
 */
using System;
using UnityEngine;

namespace Designer
{
    public class PvpAnimationController : PvpTimetableEffect<PvpAnimationController.TimetableEntry>
    {
        [Serializable]
        public struct TimetableEntry : IPvpTimetableEntry
        {
            [Delayed]
            public int startTimeSeconds;

            [Delayed]
            public string animationClipName;

            [Delayed]
            public float fadeLengthSeconds;

            public bool syncStartTime;

            int IPvpTimetableEntry.StartTimeSeconds => startTimeSeconds;
        }

        [Header("Targets"), SerializeField]
        Animation animationComponent = default;

        string currentClipName;

        protected override void ChangeEntry(PvpAnimationController.TimetableEntry entry, int remainingTimeSeconds)
        {
            var animation = animationComponent;

            if (string.IsNullOrEmpty(entry.animationClipName))
            {
                animation.Stop();
            }
            else
            {
                // Seconds already passed since the entry began. For example, startTimeSeconds 120
                // with 115 remaining gives 5.
                var playedTimeSeconds = entry.startTimeSeconds - remainingTimeSeconds;

                // An entry applied partway through its fade gets only the fade time that is left:
                // a fade of 8 after 5 seconds gives 3. Once the fade time has passed, the clip
                // plays at once.
                if (entry.fadeLengthSeconds > playedTimeSeconds)
                {
                    var fadeLengthSeconds = entry.fadeLengthSeconds - playedTimeSeconds;
                    animation.CrossFade(entry.animationClipName, fadeLengthSeconds);
                }
                else
                {
                    animation.Play(entry.animationClipName);
                }
                // Moves the clip forward by the seconds already passed, so an entry that is joined
                // late stays in line with the timetable.
                if (entry.syncStartTime)
                {
                    var state = animation[entry.animationClipName];
                    // Skipped when the component has no state with that clip name.
                    if (state)
                    {
                        state.time = playedTimeSeconds;
                    }
                }
            }

            // A stop entry is stored as empty rather than null, so ChangeDefault still sees that
            // an entry changed the component and restores it.
            currentClipName = entry.animationClipName ?? string.Empty;
        }

        protected override void ChangeDefault()
        {
            if (currentClipName == null)
            {
                return;
            }

            var animation = animationComponent;
            animation.Stop();

            // The default clip is restarted only when the component would have started it on its
            // own.
            if (animation.clip && animation.playAutomatically)
            {
                animation.Play(animation.clip.name);
            }

            currentClipName = null;
        }
    }
}
