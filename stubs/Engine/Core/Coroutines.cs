// Stand-in for the game engine's coroutine and yield types (UnityEngine.Coroutine, YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction,
// WaitUntil, WaitWhile, AsyncOperation). EngineLoop resumes coroutines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;          // what the coroutine waits on
        internal float m_resumeAt;       // for WaitForSeconds (scaled time)
        internal int m_yieldFrame;       // the frame the coroutine yielded in
        internal bool m_done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        bool m_allow = true;
        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_isDone ? 1f : m_progress; } }
        /// <summary>
        /// priority is only stored here, while in Unity it sets the order in which pending async
        /// operations are carried out.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation
        {
            get { return m_allow; }
            set { m_allow = value; }
        }
        Action<AsyncOperation> m_completed;
        internal void Finish()
        {
            if (m_isDone) return;
            m_isDone = true; m_progress = 1f;
            var c = m_completed; m_completed = null;
            c?.Invoke(this);
        }
    }
}
