// Stand-in for the game engine's video (UnityEngine.Video): nothing is shown; a VideoPlayer keeps its
// settings, prepares at once, plays for the clip's length in (virtual) time (a url with no clip: one
// frame) and then raises loopPointReached.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        float m_startedAt = -1f, m_pausedAt = -1f;
        bool m_prepared;
        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public Camera targetCamera { get; set; }
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public double length { get { return clip != null ? clip.length : 0.0; } }
        public double time
        {
            get { return m_pausedAt >= 0f ? m_pausedAt : m_startedAt < 0f ? 0.0 : (Time.time - m_startedAt) * playbackSpeed; }
            set { m_startedAt = Time.time - (float)value; }
        }
        public bool isPlaying { get { return m_startedAt >= 0f && m_pausedAt < 0f; } }

        /// <summary>
        /// Preparing is synchronous here: errorReceived or prepareCompleted is raised before
        /// Prepare returns, whereas Unity prepares in the background and raises prepareCompleted
        /// later.
        /// </summary>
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
        public void Stop() { m_startedAt = -1f; m_pausedAt = -1f; m_prepared = false; }

        /// <summary>
        /// No frames are decoded or shown, unlike Unity; playback only compares virtual time with
        /// the clip length.
        /// </summary>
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
