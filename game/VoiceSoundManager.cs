/*
 * Character voices: a voice belongs to a base job, a sex and a voice type, and is loaded from its
 * asset bundle ("voice/<job>_<sex>_<type>") when first needed, then played at the character's
 * position from a start time, at the voice volume and mute of the options. One voice a player plays
 * at a time. The single instance is made on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoiceSoundManager : MonoBehaviour
{
    static VoiceSoundManager s_Instance;

    public static VoiceSoundManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject managerObject = new GameObject("VoiceSoundManager");
                DontDestroyOnLoad(managerObject);
                s_Instance = managerObject.AddComponent<VoiceSoundManager>();
            }
            return s_Instance;
        }
    }

    /// <summary>Whether voices are offered in the account's lists (shop voice preview, emotions).</summary>
    public bool isUseVoiceAccountList = true;

    readonly Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();
    readonly Dictionary<int, AudioSource> m_Playing = new Dictionary<int, AudioSource>();

    void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
    }

    public static string GetVoicePath(byte job, byte sex, string voiceType)
    {
        return "voice/" + job + "_" + sex + "_" + voiceType;
    }

    /// <summary>Loads the voice (once) and plays it for playerNo at position from startTime seconds.</summary>
    public IEnumerator DownloadVoiceWithPlay(byte job, byte sex, string voiceType, int playerNo, Vector3 position, float startTime)
    {
        VoiceConfig config = GameSystem.inst != null ? GameSystem.inst.voiceConfig : null;
        if (config != null && config.isMuteVoice)
        {
            yield break;
        }
        string path = GetVoicePath(job, sex, voiceType);
        AudioClip clip;
        if (!m_Clips.TryGetValue(path, out clip))
        {
            bool done = false;
            AssetBundleManager.LoadResourceStart((error, asset) =>
            {
                GameObject go = asset as GameObject;
                AudioSource src = go != null ? go.GetComponent<AudioSource>() : null;
                clip = src != null ? src.clip : asset as AudioClip;
                done = true;
            }, path);
            while (!done)
            {
                yield return null;
            }
            m_Clips[path] = clip;
        }
        if (clip == null)
        {
            yield break;
        }
        AudioSource source;
        if (!m_Playing.TryGetValue(playerNo, out source) || source == null)
        {
            source = new GameObject("Voice" + playerNo).AddComponent<AudioSource>();
            source.transform.parent = transform;
            m_Playing[playerNo] = source;
        }
        source.Stop();
        source.transform.position = position;
        source.clip = clip;
        source.volume = config != null ? config.voiceVolume : 1f;
        source.time = Mathf.Clamp(startTime, 0f, clip.length);
        source.Play();
    }
}
