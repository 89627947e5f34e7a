/*
 * World sound of the game: sound effects placed at a position (each a SoundController object under
 * this one) and the one background music track. The BGM volume follows the option setting
 * (SoundConfig.bgmDataChanged) times volumeRate, which scenes lower for a while (e.g. before a
 * boss). The AudioListener follows audioListenerTransform, normally the player. The single
 * instance lives across scenes and is made on first use.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager s_Inst;

    public static SoundManager inst
    {
        get
        {
            if (s_Inst == null)
            {
                GameObject managerObject = new GameObject("SoundManager");
                DontDestroyOnLoad(managerObject);
                s_Inst = managerObject.AddComponent<SoundManager>();
            }
            return s_Inst;
        }
    }

    /// <summary>The listener is kept at this transform's position; null leaves it where it is.</summary>
    public Transform audioListenerTransform { get; set; }

    AudioSource m_Bgm;
    AudioListener m_Listener;
    float m_VolumeRate = 1f;
    SoundConfig m_Config;

    /// <summary>Multiplier (0..1) on the BGM volume of the options.</summary>
    public float volumeRate
    {
        get { return m_VolumeRate; }
        set
        {
            m_VolumeRate = Mathf.Clamp01(value);
            ApplyBgmVolume();
        }
    }

    void Awake()
    {
        if (s_Inst != null && s_Inst != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Inst = this;
        m_Bgm = gameObject.AddComponent<AudioSource>();
        m_Bgm.loop = true;
        m_Bgm.playOnAwake = false;
        m_Listener = new GameObject("AudioListener").AddComponent<AudioListener>();
        m_Listener.transform.parent = transform;
    }

    void Update()
    {
        if (m_Config == null && GameSystem.inst != null && GameSystem.inst.soundConfig != null)
        {
            m_Config = GameSystem.inst.soundConfig;
            m_Config.bgmDataChanged += OnBgmDataChanged;
            ApplyBgmVolume();
        }
        if (audioListenerTransform != null && m_Listener != null)
        {
            m_Listener.transform.position = audioListenerTransform.position;
            m_Listener.transform.rotation = audioListenerTransform.rotation;
        }
    }

    void OnDestroy()
    {
        if (m_Config != null)
        {
            m_Config.bgmDataChanged -= OnBgmDataChanged;
        }
        if (s_Inst == this)
        {
            s_Inst = null;
        }
    }

    void OnBgmDataChanged(bool isMute, float volume)
    {
        ApplyBgmVolume();
    }

    void ApplyBgmVolume()
    {
        if (m_Bgm == null)
        {
            return;
        }
        float volume = m_Config != null ? m_Config.bgmVolume : 1f;
        m_Bgm.volume = volume * m_VolumeRate;
        m_Bgm.mute = m_Config != null && m_Config.isMuteBgm;
    }

    /// <summary>Plays clip as the background music. restart also replays the clip that is playing already.</summary>
    public void PlayBgm(AudioClip clip, bool restart)
    {
        if (m_Bgm.clip == clip && m_Bgm.isPlaying && !restart)
        {
            return;
        }
        m_Bgm.clip = clip;
        ApplyBgmVolume();
        m_Bgm.Play();
    }

    /// <summary>Plays the clip at path at position after delay seconds; returns the sound's object.</summary>
    public GameObject AddSound(string path, Vector3 position, float delay, bool loop)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return null;
        }
        GameObject soundObject = new GameObject(path);
        soundObject.transform.parent = transform;
        soundObject.transform.position = position;
        soundObject.AddComponent<SoundController>().Setup(clip, delay, loop);
        return soundObject;
    }

    /// <summary>As AddSound, once; onCreated gets the sound's controller.</summary>
    public void AddSound(Action<SoundController> onCreated, string path, Vector3 position, float delay)
    {
        GameObject soundObject = AddSound(path, position, delay, false);
        if (soundObject != null && onCreated != null)
        {
            onCreated(soundObject.GetComponent<SoundController>());
        }
    }
}
