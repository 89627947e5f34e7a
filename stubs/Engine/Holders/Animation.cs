// Stand-in for the game engine's animation (UnityEngine.Animation, AnimationState, AnimationClip,
// AnimationCurve, Keyframe): nothing is posed; states keep their
// time/speed/weight, a played clip counts as playing until its length has passed in (virtual) time,
// and AnimationCurve evaluates its keys for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0 }
    public enum AnimationCullingType { AlwaysAnimate = 0 }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); } }
        public int length { get { return m_keys.Count; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;
            float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, span = t1 - t0;
            if (span > 0f && (time < t0 || time > t1))
            {
                var mode = time < t0 ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, span);
                else if (mode == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, span);
            }
            if (time <= t0) return m_keys[0].value;
            if (time >= t1) return m_keys[n - 1].value;
            int i = 1; while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public static implicit operator bool(AnimationState exists) { return exists != null; }
        internal float m_startedAt = -1f;
        internal Animation m_owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        float m_time;
        public float time
        {
            get { return enabled && m_startedAt >= 0f ? (Time.time - m_startedAt) * speed : m_time; }
            set { m_time = value; if (enabled) m_startedAt = Time.time - (speed != 0f ? value / speed : 0f); }
        }
        internal bool Playing
        {
            get
            {
                if (!enabled) return false;
                var mode = wrapMode != WrapMode.Default ? wrapMode : (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_owner.wrapMode);
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                if (speed >= 0f ? time >= length : time <= 0f) { enabled = false; m_time = 0f; return false; }
                return true;
            }
        }
        internal void Start() { enabled = true; weight = 1f; m_startedAt = Time.time - (speed != 0f ? m_time / speed : 0f); }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }

        void Awake() { if (clip != null) AddClip(clip, clip.name); }
        void Start() { if (playAutomatically && clip != null) Play(clip.name); }

        public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
        public int GetClipCount() { return m_states.Count; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var s = this[newName];
            if (s == null) m_states.Add(s = new AnimationState { name = newName, m_owner = this });
            s.clip = clip;
        }
        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }

        public bool isPlaying { get { return m_states.Any(s => s.Playing); } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Playing; }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in m_states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            s.time = 0f;
            s.Start();
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        /// <summary>
        /// fadeLength is ignored: Play sets the state to full weight at once, where Unity blends
        /// the weights over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        /// <summary>
        /// The animation plays at once and the named state itself is returned, where Unity waits
        /// for the others to finish and returns a new queued copy of the state.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { Play(animation); return this[animation]; }
        public void Stop() { foreach (var s in m_states) { s.enabled = false; s.time = 0f; } }
        /// <summary>
        /// This does nothing, where Unity writes the current state values onto the animated
        /// properties.
        /// </summary>
        public void Sample() { }
    }
}
