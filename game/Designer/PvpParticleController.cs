/*
 * Drives one particle system from the timetable base class. When an entry becomes current, its
 * action plays, pauses, stops, or stops and clears the system. When no entry applies, the system
 * goes back to the state its playOnAwake flag implies.
 */
using UnityEngine;

namespace Designer
{
    public class PvpParticleController : PvpTimetableEffect<PvpParticleController.TimetableEntry>
    {
        [Header("Targets")]
        [SerializeField]
        private ParticleSystem particleSystemComponent;
        
        /// <summary>
        /// Called when no entry of the current timetable or any earlier one applies. A system that
        /// does not play on awake is also cleared so that leftover particles vanish.
        /// </summary>
        protected override void ChangeDefault()
        {
            var psm = particleSystemComponent;

            if (psm.main.playOnAwake)
            {
                psm.Play();
            }
            else
            {
                psm.Stop();
                psm.Clear();
            }
        }

        /// <summary>
        /// The remaining time is not used here; only the entry's action matters.
        /// </summary>
        protected override void ChangeEntry(TimetableEntry entry, int remainingTimeSeconds)
        {
            var psm = particleSystemComponent;
            switch (entry.action)
            {
                case ParticleAction.Play:
                    psm.Play();
                    break;
                case ParticleAction.Pause:
                    psm.Pause();
                    break;
                case ParticleAction.Stop:
                    psm.Stop();
                    break;
                case ParticleAction.StopAndClear:
                    psm.Stop();
                    psm.Clear();
                    break;
            }
        }

        public enum ParticleAction
        {
            Play,
            Pause,
            Stop,
            StopAndClear
        }

        [System.Serializable]
        public struct TimetableEntry : IPvpTimetableEntry
        {
            [DelayedAttribute]
            public int startTimeSeconds;
            public ParticleAction    action;

            int IPvpTimetableEntry.StartTimeSeconds => startTimeSeconds;
        }
    }
}
