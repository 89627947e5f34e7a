/*
 * One playing sound effect in the world: an AudioSource on its own object that starts after a
 * delay, follows the SE volume and mute settings, and removes its object when a one-shot clip
 * has finished. SoundManager creates it.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource audioSource { get; private set; }

    public bool isLoop { get; private set; }

    float m_Delay;
    bool m_Started;

    public void Setup(AudioClip clip, float delay, bool loop)
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.playOnAwake = false;
        isLoop = loop;
        m_Delay = delay;
        m_Started = false;
        ApplyConfig();
    }

    void ApplyConfig()
    {
        SoundConfig config = GameSystem.inst != null ? GameSystem.inst.soundConfig : null;
        if (config != null)
        {
            audioSource.volume = config.seVolume;
            audioSource.mute = config.isMuteSe;
        }
    }

    void Update()
    {
        if (audioSource == null)
        {
            return;
        }
        if (!m_Started)
        {
            m_Delay -= Time.deltaTime;
            if (m_Delay > 0f)
            {
                return;
            }
            m_Started = true;
            ApplyConfig();
            audioSource.Play();
            return;
        }
        if (!isLoop && !audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
