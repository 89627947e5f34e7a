/*
 * Binds the sound options panel to the sound, UI-sound and voice configs on GameSystem.inst. Four
 * on/off buttons toggle mute flags, and four NGUI sliders write volumes. Awake wires the sliders
 * to call named methods on this GameObject and gives each on/off button a UiComponentControl so
 * its clicks reach OnChildClick. ChangeDispObj pushes config values back into the sliders and
 * labels, and DefaultSetting resets the configs and then refreshes the display. LoadSetting and
 * SaveSetting persist the configs. SetManager must run before Start, because SetText and
 * ChangeMuteLabel read the manager's text dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オプションサウンド設定ウィンドウのスクリプトです
/// </summary>
public class OptionSoundSettingWindow : UiPanelControl
{
	// マネージャー
	private OptionWindowManager m_Mane = null;

    [SerializeField] UILabel m_TitleLabel = null;

    [SerializeField] UILabel m_bgmLabel = null;
    [SerializeField] UILabel m_seLabel = null;
    [SerializeField] UILabel m_uiSeLabel = null;
    [SerializeField] UILabel m_voiceLabel = null;

    [SerializeField] UILabel m_bgmOnOffButtonLabel = null;
    [SerializeField] UILabel m_seOnOffButtonLabel = null;
    [SerializeField] UILabel m_uiSeOnOffButtonLabel = null;
    [SerializeField] UILabel m_voiceOnOffButtonLabel = null;
    
    [SerializeField] UISlider m_bgmSlider = null;
    [SerializeField] UISlider m_seSlider = null;
    [SerializeField] UISlider m_uiSeSlider = null;
    [SerializeField] UISlider m_voiceSlider = null;



    protected override void Awake()
    {
        base.Awake();

        // The clickable object is each label's parent. Tagging it with a UiComponentControl that
        // points at this panel makes its clicks report to OnChildClick.
        m_bgmOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_seOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_uiSeOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_voiceOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // The NGUI UISlider sends functionName to eventReceiver by SendMessage when its value
        // changes, so these strings must match the private method names below exactly.
        m_bgmSlider.eventReceiver = this.gameObject;
        m_seSlider.eventReceiver = this.gameObject;
        m_uiSeSlider.eventReceiver = this.gameObject;
        m_voiceSlider.eventReceiver = this.gameObject;

        m_bgmSlider.functionName = "OnBGMSliderChange";
        m_seSlider.functionName = "OnSESliderChange";
        m_uiSeSlider.functionName = "OnUISESliderChange";
        m_voiceSlider.functionName = "OnVoiceSliderChange";
    }
    void Start()
	{
		SetText();
	}

    void SetText()
    {
		// Only the title comes from the manager's m_TextDict, using key 9. The four row captions
		// come from StringTable.
		m_TitleLabel.text = m_Mane.m_TextDict[9];
        m_seLabel.text = StringTable.GetStringTable(StringTable.TableData.SE__);
        m_uiSeLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_SE);
        m_bgmLabel.text = StringTable.GetStringTable(StringTable.TableData.BGM__);
        m_voiceLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE);

    }


	/// <summary>
	///	ボタン押されたときの処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// 処理中の場合は何もしない
		if (m_Mane.IsUpdateTask == true)
		{
			return;
		}

		// StartCoroutine runs the iterator up to its first yield at once, so the switch executes
		// within this call. The yield break only ends the coroutine.
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	///	ボタン押されたときの処理
	/// </summary>
	private IEnumerator  ClickTask(GameObject component)
	{
		// A clicked object whose name matches none of these cases falls through with no effect.
		switch (component.name)
		{
			case "BGMOnOffButton":
				ClickBGMOnOffButton();
				break;

			case "SEOnOffButton":
				ClickSEOnOffButton();
				break;

			case "UISEOnOffButton":
				ClickUISEOnOffButton();
				break;

			case "VoiceOnOffButton":
				ClickVoiceOnOffButton();
				break;
		}
		yield break;
	}


	/// <summary>
	///	パラメータセットする関数
	/// </summary>
	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

    /// <summary>
    /// Flips the config flag in place, then redraws the label from the new value.
    /// </summary>
    void ClickBGMOnOffButton() {
        GameSystem.inst.soundConfig.isMuteBgm = !GameSystem.inst.soundConfig.isMuteBgm;
        ChangeMuteLabel(m_bgmOnOffButtonLabel , GameSystem.inst.soundConfig.isMuteBgm);
    }
    void ClickSEOnOffButton()
    {
        GameSystem.inst.soundConfig.isMuteSe = !GameSystem.inst.soundConfig.isMuteSe;
        ChangeMuteLabel(m_seOnOffButtonLabel, GameSystem.inst.soundConfig.isMuteSe);

    }
    void ClickUISEOnOffButton()
    {

        GameSystem.inst.uiSoundConfig.isMuteUi = !GameSystem.inst.uiSoundConfig.isMuteUi;
        ChangeMuteLabel(m_uiSeOnOffButtonLabel, GameSystem.inst.uiSoundConfig.isMuteUi);
    }
    void ClickVoiceOnOffButton()
    {
        GameSystem.inst.voiceConfig.isMuteVoice = !GameSystem.inst.voiceConfig.isMuteVoice;
        ChangeMuteLabel(m_voiceOnOffButtonLabel, GameSystem.inst.voiceConfig.isMuteVoice);
    }

    /// <summary>
    /// Key 48 is shown when muted and key 47 when not, so both must exist in m_TextDict.
    /// </summary>
    void ChangeMuteLabel(UILabel label, bool isMute) {
        if(isMute) {
            label.text = m_Mane.m_TextDict[48];
        } else {
            label.text = m_Mane.m_TextDict[47];
        }
    }

    /// <summary>
    /// Rounds to a whole percent before storing. For example, a slider at 0.456 gives
    /// RoundToInt(45.6) = 46 and a stored volume of about 0.46.
    /// </summary>
    private void OnBGMSliderChange () {

        int volume = Mathf.RoundToInt (m_bgmSlider.sliderValue * 100f);
        GameSystem.inst.soundConfig.bgmVolume = volume * 0.01f;
    }

    void OnSESliderChange () {

        int volume = Mathf.RoundToInt (m_seSlider.sliderValue * 100f);
        GameSystem.inst.soundConfig.seVolume = volume * 0.01f;
    }
    void OnUISESliderChange () {

        int volume = Mathf.RoundToInt (m_uiSeSlider.sliderValue * 100f);
        GameSystem.inst.uiSoundConfig.uiVolume = volume * 0.01f;
    }

    void OnVoiceSliderChange () {
        int volume = Mathf.RoundToInt (m_voiceSlider.sliderValue * 100f);
        GameSystem.inst.voiceConfig.voiceVolume = volume * 0.01f;
    }

	public enum Earshot
	{
		SHORT = 0,
		MIDDLE,
		LONG,
	}

	public enum VoiceLimitType
	{
		ALL = 0,
		PARTY,
		ME,
	}
	/// <summary>
	///	デフォルトにする
	/// </summary>
	public void DefaultSetting() {
        // Resets the sound, voice and UI-sound configs, then calls ChangeDispObj so the sliders
        // and labels show the defaults.
        GameSystem.inst.soundConfig.SetDefault();
        GameSystem.inst.voiceConfig.SetDefault();
        GameSystem.inst.uiSoundConfig.SetDefault();
        ChangeDispObj();
    }

    /// <summary>
    /// Loading and saving cover four configs, including voiceChatConfig, which has no control on
    /// this panel. LoadSetting does not refresh the display, so ChangeDispObj has to follow it for
    /// the loaded values to appear.
    /// </summary>
    public void LoadSetting() {
        GameSystem.inst.soundConfig.Load();
        GameSystem.inst.voiceConfig.Load();
        GameSystem.inst.uiSoundConfig.Load();
        GameSystem.inst.voiceChatConfig.Load();
    }

    public void SaveSetting() {
        GameSystem.inst.soundConfig.Save();
        GameSystem.inst.voiceConfig.Save();
        GameSystem.inst.uiSoundConfig.Save();
        GameSystem.inst.voiceChatConfig.Save();
    }

    public void ChangeDispObj () {
        // A config value of 1 or more is shown as 0.99. For example, bgmVolume 1.0 sets
        // sliderValue to 1.0, and the check lowers it to 0.99. Values below 1 pass through
        // unchanged.
        UISlider slider = m_bgmSlider.GetComponent<UISlider> ();
        slider.sliderValue = GameSystem.inst.soundConfig.bgmVolume;
        if(1f <= slider.sliderValue) {
            slider.sliderValue = 0.99f;
        }

        slider = m_seSlider.GetComponent<UISlider> ();
        slider.sliderValue = GameSystem.inst.soundConfig.seVolume;
        if(1f <= slider.sliderValue) {
            slider.sliderValue = 0.99f;
        }

        slider = m_uiSeSlider.GetComponent<UISlider> ();
        slider.sliderValue = GameSystem.inst.uiSoundConfig.uiVolume;
        if(1f <= slider.sliderValue) {
            slider.sliderValue = 0.99f;
        }

        slider = m_voiceSlider.GetComponent<UISlider> ();
        slider.sliderValue = GameSystem.inst.voiceConfig.voiceVolume;
        if(1f <= slider.sliderValue) {
            slider.sliderValue = 0.99f;
        }

        // Redraws the mute labels last from the current flags, using the same text keys as the
        // toggle handlers.
        ChangeMuteLabel(m_bgmOnOffButtonLabel , GameSystem.inst.soundConfig.isMuteBgm);
        ChangeMuteLabel(m_seOnOffButtonLabel , GameSystem.inst.soundConfig.isMuteSe);
        ChangeMuteLabel(m_uiSeOnOffButtonLabel ,GameSystem.inst.uiSoundConfig.isMuteUi);
        ChangeMuteLabel(m_voiceOnOffButtonLabel,GameSystem.inst.voiceConfig.isMuteVoice);
    }

	/// <summary>
	///	ボタン全OFF
	/// </summary>
	public void ButtonOff()
	{
        // Reaches every BoxCollider under this panel, sliders included, not just the four on/off
        // buttons.
        CollsionChange(this.gameObject,false);
	}

	/// <summary>
	///	ボタン全ON
	/// </summary>
	public void ButtonOn()
	{
        CollsionChange(this.gameObject, true);
	}

    /// <summary>
    /// Works depth-first, recursing into each child before setting that child's own collider. The
    /// object passed in as the root is never changed itself, only its descendants.
    /// </summary>
    void CollsionChange(GameObject rootobj_ , bool isFlag) {
        for(int ii = 0; ii < rootobj_.transform.childCount; ++ii) {
            GameObject obj = rootobj_.transform.GetChild(ii).gameObject;
            CollsionChange(obj , isFlag);

            if(obj.GetComponent<BoxCollider>() != null) {
                obj.GetComponent<BoxCollider>().enabled = isFlag;
            }
        }
    }

    public List<GameObject> GetFocusObjList () {
		// Pairs each row as its on/off button (the label's parent) followed by its slider, in the
		// order BGM, SE, UI SE, voice.
		List<GameObject> Ret = new List<GameObject>();

		Ret.Add(m_bgmOnOffButtonLabel.transform.parent.gameObject);
		Ret.Add(m_bgmSlider.gameObject);

		Ret.Add(m_seOnOffButtonLabel.transform.parent.gameObject);
		Ret.Add(m_seSlider.gameObject);

		Ret.Add(m_uiSeOnOffButtonLabel.transform.parent.gameObject);
		Ret.Add(m_uiSeSlider.gameObject);

		Ret.Add(m_voiceOnOffButtonLabel.transform.parent.gameObject);
		Ret.Add(m_voiceSlider.gameObject);

		return Ret;
	}
}
