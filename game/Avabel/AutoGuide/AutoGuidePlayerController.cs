/*
 * Automatic play of the own player (auto guide to a goal, auto hunt). While it runs it feeds the
 * player simulated input — a walking direction, or a skill with its target — which PlayerController
 * uses instead of the pad and touch input. It can pause and restart after a delay, and stops when
 * its work is done or with an error that it shows to the player.
 */
using System.Collections;
using UnityEngine;

namespace Avabel.AutoGuide
{
    public class AutoGuidePlayerController : MonoBehaviour
    {
        public enum AutoType
        {
            None,
            Guide,
            Hunt,
        }

        public bool IsRunning { get; private set; }
        public AutoType CurrentAutoType { get; private set; }

        public Vector3 SimulateInputDirection { get; set; }
        public SkillInstance SimulateInputSkill { get; set; }
        public FieldPlayerController SimulateInputSkillTarget { get; set; }

        public bool HasSimulateInput
        {
            get { return SimulateInputDirection.sqrMagnitude > 0f || SimulateInputSkill != null; }
        }

        bool m_Paused;

        /// <summary>Starts automatic play of type.</summary>
        public void StartNode(AutoType type)
        {
            CurrentAutoType = type;
            IsRunning = true;
            m_Paused = false;
        }

        void ClearInput()
        {
            SimulateInputDirection = Vector3.zero;
            SimulateInputSkill = null;
            SimulateInputSkillTarget = null;
        }

        public void StopNode()
        {
            IsRunning = false;
            CurrentAutoType = AutoType.None;
            ClearInput();
        }

        /// <summary>Stops and tells the player why.</summary>
        public void StopNodeOnError(string message)
        {
            StopNode();
            if (!string.IsNullOrEmpty(message))
            {
                UGUI.InformTextWindow.ShowText(message, true);
            }
        }

        /// <summary>Holds the simulated input; after delay seconds (negative: until the player stands still) it goes on.</summary>
        public void PauseAndRestart(float delay)
        {
            if (!IsRunning || m_Paused)
            {
                return;
            }
            StartCoroutine(PauseTask(delay));
        }

        IEnumerator PauseTask(float delay)
        {
            m_Paused = true;
            Vector3 direction = SimulateInputDirection;
            SimulateInputDirection = Vector3.zero;
            if (delay >= 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }
            m_Paused = false;
            if (IsRunning)
            {
                SimulateInputDirection = direction;
            }
        }
    }
}
