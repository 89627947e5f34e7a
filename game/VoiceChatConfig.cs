/*
 * Holds the voice chat volume, mute, transmit and warning-shown settings and persists them to
 * PlayerPrefs. Setters push changes straight to VoiceChatManager. Volume and transmit are applied
 * only when an instance exists, while mute either kills the manager or, for a party with members
 * and no instance, initializes it. Load and SetDefault go through these setters, so loading can
 * start or stop voice chat.
 */
using UnityEngine;

/// <summary>
/// ボイスチャットデータ
/// </summary>
public class VoiceChatConfig {
    private float _voiceChatVolume;
    private bool _isMuteVoiceChat;
    private bool _isSendVoiceChat;
    /// <summary>
    /// Becomes true once the user answers Yes to the send warning, and is persisted by Save.
    /// </summary>
    public bool isShownSendWarning = false;
    public bool isShownSilentModeWarning = false;

	public float voiceChatVolume {
        get {
            return _voiceChatVolume;
        }
        set {
            _voiceChatVolume = value;
            if (VoiceChatManager.Instance != null)
            {
                VoiceChatManager.Instance.SetVolume(_voiceChatVolume);
            }
        }
    }

    public bool isMuteVoiceChat {
        get {
            return _isMuteVoiceChat;
        }
        set {
            _isMuteVoiceChat = value;
            // Unmuting recreates the manager only if the party has at least one member entry and
            // no instance is running.
            if (_isMuteVoiceChat) VoiceChatManager.Kill();
            else if (PartyManager.inst != null && PartyManager.inst.memberInfoS.Length > 0 && VoiceChatManager.Instance == null)
            {
                VoiceChatManager.Initialize();
            }
        }
    }
    public bool isSendVoiceChat {
        get {
            return _isSendVoiceChat;
        }
        set {
            _isSendVoiceChat = value;
            if (VoiceChatManager.Instance != null)
            {
                VoiceChatManager.Instance.Transmit = _isSendVoiceChat;
            }
        }
    }

    public VoiceChatConfig() {
		SetDefault();
	}

    /// <summary>
    /// When the warning has not been accepted yet, shows a yes/no dialog and passes true to act
    /// only on Yes. A No leaves the flag false, so the dialog appears again on the next call.
    /// Otherwise act(true) runs immediately.
    /// </summary>
    public void CheckSendWarning(System.Action<bool> act)
    {
        if (isShownSendWarning == false)
        {
            YesNoExec act_exec = YesNoExec.Create((bool isYes) =>
            {
                if (isYes)
                    isShownSendWarning = true;
                act(isShownSendWarning);
            }, string.Empty, StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WARNING_PARTY));
        }
        else
        {
            act(isShownSendWarning);
        }
    }

    public void CheckSilentModeWarning(System.Action act)
    {
        // Runs the callback at once, without checking isShownSilentModeWarning.
        act();
    }

    public void Load() {
		//音のデータが保存されていない
		if(!PlayerPrefs.HasKey("OptionSoundIsMuteVoiceChat")) {
			SetDefault();
			Save();
			return;
		}

		isMuteVoiceChat = PlayerPrefs.GetInt("OptionSoundIsMuteVoiceChat") == 1 ? true : false;
        voiceChatVolume = (float)PlayerPrefs.GetInt("OptionSoundVoiceChatVol") * 0.01f;
        // When one of these optional keys is missing, the field keeps whatever value the object
        // already holds.
        if (PlayerPrefs.HasKey("OptionSoundSendVoiceChat"))
        {
            isSendVoiceChat = PlayerPrefs.GetInt("OptionSoundSendVoiceChat") == 1 ? true : false;
        }
        if(PlayerPrefs.HasKey("OptionSoundShownSendVoiceChatWarning"))
        {
            isShownSendWarning = PlayerPrefs.GetInt("OptionSoundShownSendVoiceChatWarning") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("OptionSoundShownSilentModeVoiceChatWarning"))
        {
            isShownSilentModeWarning = PlayerPrefs.GetInt("OptionSoundShownSilentModeVoiceChatWarning") == 1 ? true : false;
        }
    }

	public void Save() {
        PlayerPrefs.SetInt("OptionSoundIsMuteVoiceChat", isMuteVoiceChat ? 1 : 0);
        PlayerPrefs.SetInt("OptionSoundVoiceChatVol", Mathf.RoundToInt(voiceChatVolume * 100f));
        PlayerPrefs.SetInt("OptionSoundSendVoiceChat", isSendVoiceChat ? 1 : 0);
        PlayerPrefs.SetInt("OptionSoundShownSendVoiceChatWarning", isShownSendWarning ? 1 : 0);
        PlayerPrefs.SetInt("OptionSoundShownSilentModeVoiceChatWarning", isShownSilentModeWarning ? 1 : 0);
    }

	/// <summary>
	/// The two warning-shown flags are not reset here.
	/// </summary>
	public void SetDefault() {
		isMuteVoiceChat = false;
        voiceChatVolume = 0.8f;
		isSendVoiceChat = false;
	}
}
