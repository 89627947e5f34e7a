// Stand-in for the game engine's particles (UnityEngine.ParticleSystem): nothing is drawn; the system keeps
// its settings and play state, and a non-looping system stops by itself after duration + start lifetime.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f, rateOverTime = 10f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay = 0f, startRotation = 0f, gravityModifier = 0f;
            public MinMaxGradient startColor = Color.white;
        }
        readonly Settings m_s = new Settings();

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public bool playOnAwake { get { return m_ps.m_s.playOnAwake; } set { m_ps.m_s.playOnAwake = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }

        float m_startedAt = -1f, m_pausedTime = -1f;
        float Elapsed { get { return m_pausedTime >= 0f ? m_pausedTime : m_startedAt < 0f ? 0f : (Time.time - m_startedAt) * m_s.simulationSpeed; } }
        bool Running { get { return m_startedAt >= 0f && (m_s.loop || Elapsed < m_s.duration + m_s.startDelay.constant + m_s.startLifetime.constant); } }
        public float playbackSpeed { get { return m_s.simulationSpeed; } set { m_s.simulationSpeed = value; } }
        public float startSize { get { return m_s.startSize.constant; } set { m_s.startSize = value; } }
        public Color startColor { get { return m_s.startColor.color; } set { m_s.startColor = value; } }

        ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                if (p.m_pausedTime >= 0f) { p.m_startedAt = Time.time - p.m_pausedTime; p.m_pausedTime = -1f; }
                else if (!p.Running) p.m_startedAt = Time.time;
            }
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Family(withChildren))
            {
                p.m_pausedTime = -1f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || p.m_s.loop) p.m_startedAt = -1f;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.Running) p.m_pausedTime = p.Elapsed; }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Empty here: the play state and elapsed time stay as they were, while Unity removes all
        /// live particles.
        /// </summary>
        public void Clear(bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        /// <summary>
        /// fixedTimeStep is ignored here, while Unity, when it is true, advances in steps of the
        /// fixed time setting.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in Family(withChildren)) { p.m_pausedTime = (restart ? 0f : p.Elapsed) + t; if (p.m_startedAt < 0f) p.m_startedAt = Time.time; }
        }
    }
}
