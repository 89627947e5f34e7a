/*
 * Holds the voice volume and mute flag, stored in PlayerPrefs with the volume as a rounded
 * percentage. The default mute state can be overridden by the const data entry read in SetDefault.
 */
using UnityEngine;

/// <summary>
/// ボイスデータ
/// </summary>
public class VoiceConfig {
	public float voiceVolume { get; set; }
	public bool isMuteVoice { get; set; }

	public VoiceConfig() {
		SetDefault();
	}

	public void Load() {
		//音のデータが保存されていない
		if(!PlayerPrefs.HasKey("OptionSoundIsMuteVoice")) {
			SetDefault();
			Save();
			return;
		}

		isMuteVoice = PlayerPrefs.GetInt("OptionSoundIsMuteVoice") == 1 ? true : false;
		// For example, a stored 50 gives 0.5f.
		voiceVolume = (float)PlayerPrefs.GetInt("OptionSoundVoiceVol") * 0.01f;
	}

	public void Save() {
		PlayerPrefs.SetInt("OptionSoundIsMuteVoice", isMuteVoice ? 1 : 0);
		PlayerPrefs.SetInt("OptionSoundVoiceVol", Mathf.RoundToInt(voiceVolume * 100f));
	}

	public void SetDefault() {
		isMuteVoice = false;
		voiceVolume = 0.5f;

		//要求があったのでconst.dataで調整可能に
		ConstElement def = GlobalResources.GLOBAL_RESOURCES.constData.Find("IsDefaultVoicePlay");
		// A first value of "0" makes voice muted by default, and any other value leaves it
		// unmuted. If the entry is missing, the default stays false.
		if(def != null)	isMuteVoice = (def.value[0] == "0");
	}
}
