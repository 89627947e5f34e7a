/*
 * Holds the BGM and sound-effect volume and mute settings and stores them in PlayerPrefs as
 * integers, with volumes as rounded percentages. Every write to a BGM property invokes
 * bgmDataChanged with the pair (mute, volume), including writes made by the constructor, Load and
 * SetDefault. Load falls back to the defaults, and writes them, when the BGM mute key is absent.
 */
using System;
using static UGUI.CanvasManager;
using UnityEngine;

/// <summary>
/// 音設定データ
/// </summary>
public class SoundConfig {
	private float _bgmVolume;
	private bool _isMuteBgm;

	/// <summary>
	/// Starts with an empty handler, so raising the event needs no null check even when nothing is
	/// subscribed.
	/// </summary>
	private event Action<bool, float> _bgmDataChanged = (bool isMute, float volume) => { };
	public event Action<bool, float> bgmDataChanged {
		add {
			_bgmDataChanged += value;
		}
		remove {
			_bgmDataChanged -= value;
		}
	}

	public float bgmVolume {
		get {
			return _bgmVolume;
		}
		set {
			_bgmVolume = value;
			//BGM変更を通知
			_bgmDataChanged(isMuteBgm, _bgmVolume);
		}
	}
	public float seVolume { get; set; }
	public bool isMuteBgm { 
		get {
			return _isMuteBgm;
		}
		set {
			_isMuteBgm = value;
			//BGM変更を通知
			_bgmDataChanged(_isMuteBgm, bgmVolume);
		}
	}
	public bool isMuteSe { get; set; }

	public SoundConfig() {
		SetDefault();
	}

	public void Load() {
		//音のデータが保存されていない
		if(!PlayerPrefs.HasKey("OptionSoundIsMuteBGM")) {
			SetDefault();
			Save();
			return;
		}

		// Assigning mute and then volume fires bgmDataChanged twice; the first call still carries
		// the previous volume.
		isMuteBgm = PlayerPrefs.GetInt("OptionSoundIsMuteBGM") == 1 ? true : false;
		isMuteSe = PlayerPrefs.GetInt("OptionSoundIsMuteSE") == 1 ? true : false;
		// A stored 30 becomes 0.3f; Save turns 0.3f back into 30 with Mathf.RoundToInt.
		bgmVolume = (float)PlayerPrefs.GetInt("OptionSoundBGMVol") * 0.01f;
		seVolume = (float)PlayerPrefs.GetInt("OptionSoundSEVol") * 0.01f;
	}

	public void Save() {
		PlayerPrefs.SetInt("OptionSoundIsMuteBGM", isMuteBgm ? 1 : 0);
		PlayerPrefs.SetInt("OptionSoundIsMuteSE", isMuteSe ? 1 : 0);
		PlayerPrefs.SetInt("OptionSoundBGMVol", Mathf.RoundToInt(bgmVolume * 100f));
		PlayerPrefs.SetInt("OptionSoundSEVol", Mathf.RoundToInt(seVolume * 100f));
	}

	public void SetDefault() {
		isMuteBgm = false;
		isMuteSe = false;
		bgmVolume = 0.3f;
		seVolume = 0.5f;
	}
}
