// Stand-in for the game engine's audio (UnityEngine.AudioSource, AudioClip, AudioListener):
// nothing sounds; sources keep their clip, volume and playing state, and a played clip stops by itself
// after its length in (virtual) time.
using System;

namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        float[] m_data = new float[0];
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_data = new float[lengthSamples * channels] };
        }
    }

    public class AudioSource : Behaviour
    {
        float m_startedAt = -1f;
        bool m_paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time
        {
            get { return m_startedAt < 0f ? 0f : (Time.time - m_startedAt) * pitch; }
            // Setting time here may also make a stopped source count as playing, while Unity's
            // setter only moves the playback position.
            set { m_startedAt = Time.time - value; }
        }
        public bool isPlaying
        {
            get
            {
                if (m_startedAt < 0f || m_paused || clip == null) return false;
                if (!loop && time >= clip.length) { m_startedAt = -1f; return false; }
                return true;
            }
        }
        public void Play() { m_startedAt = Time.time; m_paused = false; }
        /// <summary>
        /// Does nothing here, so isPlaying stays unchanged, while Unity plays the clip once
        /// alongside the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_startedAt = -1f; m_paused = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
