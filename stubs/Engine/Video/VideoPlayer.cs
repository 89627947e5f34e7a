// Stand-in for the game engine's video (UnityEngine.Video): nothing is shown; a VideoPlayer keeps its
// settings, prepares at once, plays for the clip's length in (virtual) time (a url with no clip: one
// frame) and then raises loopPointReached.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30.0;
        public uint width { get; set; }
        public uint height { get; set; }
        public string originalPath { get; set; } = "";
    }

    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        float m_startedAt = -1f, m_pausedAt = -1f;
        bool m_prepared;
        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Camera targetCamera { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float targetCameraAlpha { get; set; } = 1f;
        public bool sendFrameReadyEvents { get; set; }
        public bool isPrepared { get { return m_prepared; } }
        public Texture texture { get { return targetTexture; } }
        public double length { get { return clip != null ? clip.length : 0.0; } }
        public bool canSetTime { get { return true; } }
        public double time
        {
            get { return m_pausedAt >= 0f ? m_pausedAt : m_startedAt < 0f ? 0.0 : (Time.time - m_startedAt) * playbackSpeed; }
            set { m_startedAt = Time.time - (float)value; }
        }
        public long frame { get { return (long)(time * (clip != null ? clip.frameRate : 30.0)); } set { time = value / (clip != null ? clip.frameRate : 30.0); } }
        public ulong frameCount { get { return clip != null ? clip.frameCount : 0; } }
        public bool isPlaying { get { return m_startedAt >= 0f && m_pausedAt < 0f; } }
        public bool isPaused { get { return m_pausedAt >= 0f; } }
        public ushort audioTrackCount { get { return 1; } }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetDirectAudioMute(ushort trackIndex, bool mute) { }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }

        public void Prepare()
        {
            if ((source == VideoSource.Url && string.IsNullOrEmpty(url)) || (source == VideoSource.VideoClip && clip == null))
            { errorReceived?.Invoke(this, "No video to play"); return; }
            m_prepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            if (!m_prepared) Prepare();
            if (!m_prepared) return;
            if (m_pausedAt >= 0f) { m_startedAt = Time.time - m_pausedAt; m_pausedAt = -1f; }
            else { m_startedAt = Time.time; started?.Invoke(this); }
        }
        public void Pause() { if (isPlaying) m_pausedAt = (float)time; }
        public void Stop() { m_startedAt = -1f; m_pausedAt = -1f; m_prepared = false; }
        public void StepForward() { }

        void Update()
        {
            if (!isPlaying) return;
            double len = length > 0.0 ? length : Time.deltaTime;
            if (time < len) return;
            if (isLooping) m_startedAt = Time.time; else { m_startedAt = -1f; }
            loopPointReached?.Invoke(this);
        }
    }
}
