/*
 * Holds the UI sound volume and mute flag in PlayerPrefs, with the volume stored as a rounded
 * percentage. Load writes the defaults when the mute key has never been saved.
 */
using static UGUI.CanvasManager;
using UnityEngine;

/// <summary>
/// UIボイスデータ
/// </summary>
public class UISoundConfig {
	public float uiVolume { get; set; }
	public bool isMuteUi { get; set; }

	public UISoundConfig() {
		SetDefault();
	}

	public void Load() {
		//音のデータが保存されていない
		if(!PlayerPrefs.HasKey("OptionSoundIsMuteUI")) {
			SetDefault();
			Save();
			return;
		}

		isMuteUi = PlayerPrefs.GetInt("OptionSoundIsMuteUI") == 1 ? true : false;
		// For example, a stored 50 is read back as 0.5f.
		uiVolume = (float)PlayerPrefs.GetInt("OptionSoundUIVol") * 0.01f;
	}

	public void Save() {
		PlayerPrefs.SetInt("OptionSoundIsMuteUI", isMuteUi ? 1 : 0);
		PlayerPrefs.SetInt("OptionSoundUIVol", Mathf.RoundToInt(uiVolume * 100f));
	}

	public void SetDefault() {
		isMuteUi = false;
		uiVolume = 0.5f;
	}
}
