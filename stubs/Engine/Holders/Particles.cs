// Stand-in for the game engine's particles (UnityEngine.ParticleSystem): nothing is drawn; the system keeps
// its settings and play state, and a non-looping system stops by itself after duration + start lifetime.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; constant = max; }
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constant; }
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
            public float duration = 5f, simulationSpeed = 1f, rateOverTime = 10f, rateOverDistance;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay = 0f, startRotation = 0f, gravityModifier = 0f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public bool useUnscaledTime;
            public float shapeRadius = 1f, shapeAngle = 25f;
        }
        readonly Settings m_s = new Settings();

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration { get { return m_ps.m_s.duration; } set { m_ps.m_s.duration = value; } }
            public bool loop { get { return m_ps.m_s.loop; } set { m_ps.m_s.loop = value; } }
            public bool playOnAwake { get { return m_ps.m_s.playOnAwake; } set { m_ps.m_s.playOnAwake = value; } }
            public float simulationSpeed { get { return m_ps.m_s.simulationSpeed; } set { m_ps.m_s.simulationSpeed = value; } }
            public MinMaxCurve startLifetime { get { return m_ps.m_s.startLifetime; } set { m_ps.m_s.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_ps.m_s.startSpeed; } set { m_ps.m_s.startSpeed = value; } }
            public MinMaxCurve startSize { get { return m_ps.m_s.startSize; } set { m_ps.m_s.startSize = value; } }
            public MinMaxCurve startDelay { get { return m_ps.m_s.startDelay; } set { m_ps.m_s.startDelay = value; } }
            public MinMaxCurve startRotation { get { return m_ps.m_s.startRotation; } set { m_ps.m_s.startRotation = value; } }
            public MinMaxCurve gravityModifier { get { return m_ps.m_s.gravityModifier; } set { m_ps.m_s.gravityModifier = value; } }
            public MinMaxGradient startColor { get { return m_ps.m_s.startColor; } set { m_ps.m_s.startColor = value; } }
            public int maxParticles { get { return m_ps.m_s.maxParticles; } set { m_ps.m_s.maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_ps.m_s.simulationSpace; } set { m_ps.m_s.simulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return m_ps.m_s.scalingMode; } set { m_ps.m_s.scalingMode = value; } }
            public ParticleSystemStopAction stopAction { get { return m_ps.m_s.stopAction; } set { m_ps.m_s.stopAction = value; } }
            public bool useUnscaledTime { get { return m_ps.m_s.useUnscaledTime; } set { m_ps.m_s.useUnscaledTime = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.m_s.emissionEnabled; } set { m_ps.m_s.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_ps.m_s.rateOverTime; } set { m_ps.m_s.rateOverTime = value.constant; } }
            public MinMaxCurve rateOverDistance { get { return m_ps.m_s.rateOverDistance; } set { m_ps.m_s.rateOverDistance = value.constant; } }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem m_ps;
            internal ShapeModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.m_s.shapeEnabled; } set { m_ps.m_s.shapeEnabled = value; } }
            public float radius { get { return m_ps.m_s.shapeRadius; } set { m_ps.m_s.shapeRadius = value; } }
            public float angle { get { return m_ps.m_s.shapeAngle; } set { m_ps.m_s.shapeAngle = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        float m_startedAt = -1f, m_pausedTime = -1f;
        bool m_emitting;
        float Elapsed { get { return m_pausedTime >= 0f ? m_pausedTime : m_startedAt < 0f ? 0f : ((m_s.useUnscaledTime ? Time.unscaledTime : Time.time) - m_startedAt) * m_s.simulationSpeed; } }
        bool Alive { get { return m_startedAt >= 0f && (m_s.loop || Elapsed < m_s.duration + m_s.startDelay.constant + m_s.startLifetime.constant); } }

        public bool isPlaying { get { return m_pausedTime < 0f && Alive; } }
        public bool isEmitting { get { return isPlaying && m_emitting && (m_s.loop || Elapsed < m_s.duration); } }
        public bool isStopped { get { return !Alive; } }
        public bool isPaused { get { return m_pausedTime >= 0f; } }
        public float time { get { return m_s.loop && m_s.duration > 0f ? Elapsed % m_s.duration : Math.Min(Elapsed, m_s.duration); } set { m_startedAt = Time.time - value; } }
        public int particleCount { get { return isEmitting && m_s.emissionEnabled ? Math.Min(m_s.maxParticles, (int)(m_s.rateOverTime * Math.Min(Elapsed, m_s.startLifetime.constant))) : 0; } }
        public float duration { get { return m_s.duration; } }
        public bool loop { get { return m_s.loop; } set { m_s.loop = value; } }
        public float playbackSpeed { get { return m_s.simulationSpeed; } set { m_s.simulationSpeed = value; } }
        public float startLifetime { get { return m_s.startLifetime.constant; } set { m_s.startLifetime = value; } }
        public float startSpeed { get { return m_s.startSpeed.constant; } set { m_s.startSpeed = value; } }
        public float startSize { get { return m_s.startSize.constant; } set { m_s.startSize = value; } }
        public float startDelay { get { return m_s.startDelay.constant; } set { m_s.startDelay = value; } }
        public Color startColor { get { return m_s.startColor.color; } set { m_s.startColor = value; } }
        public float emissionRate { get { return m_s.rateOverTime; } set { m_s.rateOverTime = value; } }
        public bool enableEmission { get { return m_s.emissionEnabled; } set { m_s.emissionEnabled = value; } }
        public bool playOnAwake { get { return m_s.playOnAwake; } set { m_s.playOnAwake = value; } }
        public int maxParticles { get { return m_s.maxParticles; } set { m_s.maxParticles = value; } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                if (p.m_pausedTime >= 0f) { p.m_startedAt = Time.time - p.m_pausedTime; p.m_pausedTime = -1f; }
                else if (!p.Alive) p.m_startedAt = Time.time;
                p.m_emitting = true;
            }
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Family(withChildren))
            {
                p.m_emitting = false; p.m_pausedTime = -1f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || p.m_s.loop) p.m_startedAt = -1f;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.Alive) p.m_pausedTime = p.Elapsed; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in Family(withChildren)) { p.m_pausedTime = (restart ? 0f : p.Elapsed) + t; if (p.m_startedAt < 0f) p.m_startedAt = Time.time; }
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (var p in Family(withChildren)) if (p.Alive) return true; return false; }
        public void Emit(int count) { if (m_startedAt < 0f) m_startedAt = Time.time; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float sortingFudge { get; set; }
    }
}
