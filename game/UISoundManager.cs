/*
 * Two-dimensional sounds of the menus (level up, job change, chat sent, ...). LoadSystem2DSound
 * loads one clip a SoundType from Resources ("Sound/UI/<SoundType>") once at start-up; PlaySound
 * plays one through the single instance at the UI volume and mute of the options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISoundManager : MonoBehaviour
{
    public enum SoundType
    {
        LevelUp,
        JobChange,
        SkillLearn,
        QuestResult,
        LoginBonus,
        SendChat,
        RareItem,
        Sparkle,
        Equipment,
        Disarmament,
        BuildUp,
    }

    const string SOUND_PATH = "Sound/UI/";

    static UISoundManager s_Inst;

    readonly Dictionary<SoundType, AudioClip> m_Clips = new Dictionary<SoundType, AudioClip>();
    AudioSource m_Source;

    void Awake()
    {
        s_Inst = this;
        m_Source = gameObject.AddComponent<AudioSource>();
        m_Source.playOnAwake = false;
    }

    void OnDestroy()
    {
        if (s_Inst == this)
        {
            s_Inst = null;
        }
    }

    /// <summary>Loads the clip of every SoundType.</summary>
    public IEnumerator LoadSystem2DSound()
    {
        foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
        {
            ResourceRequest req = Resources.LoadAsync<AudioClip>(SOUND_PATH + type);
            yield return req;
            AudioClip clip = req.asset as AudioClip;
            if (clip != null)
            {
                m_Clips[type] = clip;
            }
        }
    }

    /// <summary>Plays the sound of type once, unless UI sound is muted.</summary>
    public static void PlaySound(SoundType type)
    {
        if (s_Inst == null)
        {
            return;
        }
        AudioClip clip;
        if (!s_Inst.m_Clips.TryGetValue(type, out clip))
        {
            return;
        }
        UISoundConfig config = GameSystem.inst != null ? GameSystem.inst.uiSoundConfig : null;
        if (config != null && config.isMuteUi)
        {
            return;
        }
        s_Inst.m_Source.PlayOneShot(clip, config != null ? config.uiVolume : 1f);
    }
}
