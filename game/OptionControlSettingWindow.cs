/*
 * Runs the control-options panel: the ControlSetting struct in m_Setting is the working copy of
 * every option, LoadSetting fills it from PlayerPrefs, CommonApi loaders and
 * GameSystem.inst.mainUISetting, and ChangeDispObj redraws every button label from it. Clicks
 * reach OnChildClick, which ignores them while the manager's IsUpdateTask is set and otherwise
 * dispatches on the clicked object's name to a handler that changes one field and redraws its
 * label. The icon, notification and screenshot handlers open sub-windows with a copy of m_Setting
 * and copy chosen fields back in a callback. SaveSetting writes the main fields back. SetManager
 * must run before Start, because SetText and the handlers read m_Mane.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionControlSettingWindow : UiPanelControl
{
	#region データ定義
	/// <summary>
	/// Converts the 0..1 slider value to the stored byte camRotateSpd and back. For example, slider
	/// 0.5 gives round(0.5 × 200) = 100, and ChangeDispObj turns 100 back into 100 / 200 = 0.5.
	/// </summary>
	private const float CAM_SPEED_SLIDER_RATIO = 200f;
	/// <summary>
	/// Cycled by ClickBattleStyleButton with % 2 and stored as an int under "OptionControlStyle",
	/// so a third value would never be reached by clicking.
	/// </summary>
	public enum BattleStyleNum
	{
		SUPPORT			= 0,
		FREE,
	};

	/// <summary>
	/// Toggled between its two values by ClickCameraTypeButton; the button label is dictionary text
	/// 32 followed by "1" or "2".
	/// </summary>
	public enum CameraType
	{
		ONE				= 0,
		TWO,
	};

	/// <summary>
	/// Cast to and from UGUI.MainUISetting.PadScaleType in LoadSetting and SaveSetting, so the
	/// numeric values of both enums must stay aligned.
	/// </summary>
	public enum PadSizeType
	{
		ONE				= 0,
		TWO,
	}

	/// <summary>
	/// Cycled through all four values with % 4 by ClickScreenShakeEnableButton and stored under
	/// "OptionGraphicScreenShake"; the default when nothing is stored is SMALL.
	/// </summary>
	public enum CameraShakeType
	{
		NONE			= 0,
		SMALL,
		MIDDLE,
		BIG,
	};

	/// <summary>
	/// This is a value type, so passing m_Setting to a sub-window's Create hands over a copy.
	/// Changes reach this panel only through the fields each callback assigns back.
	/// </summary>
	public struct ControlSetting
	{
		public bool isSleepStop;
		public BattleStyleNum style;
		/// <summary>
		/// Holds 0..200: slider 0..1 times CAM_SPEED_SLIDER_RATIO, or typed 0..100 times 0.01 times
		/// the ratio.
		/// </summary>
		public byte camRotateSpd;
		public CameraType camType;
		public PadSizeType padSizeType;
		/// <summary>
		/// Kept between 1 and m_Mane.ShortcutPageMax by the click handler, which wraps to 1 after
		/// the maximum.
		/// </summary>
		public int shortcutPage;
		public int emoShortcutPage;		// エモーションのショートカット用のページ
		public bool showEmoIcon;
		public bool questInfoDispEnable;
		public bool showQuestIcon;
		public bool showHomeReturnIcon;
		public bool showRescueBoardButton;
		public bool partyBarEnable;
		public bool showDropEnable;
		public bool raidNotifyEnable;
		public bool guerrillaNotifyEnable;
		public bool siegeNotifyEnable;
		/// <summary>
		/// Changed here only through the notification sub-window; DefaultSetting sets it to 3.
		/// </summary>
		public int userPushNotifyReceiveType;
		public bool inspectionDispEnable;

		// スクリーンショット
		public bool npc_monster_name_enable;
		public bool photographing_notification_log_enable;
		public bool shutter_sound_enable;
		public bool blacklist_disp_enable;
		public bool guideLineDispEnable;
		public bool missionDispEnable;
		public CameraShakeType camsSakeType;
	}

	/// <summary>
	/// Set by SetManager. SetText, ChangeDispObj and the click handlers dereference it without a
	/// check.
	/// </summary>
	private OptionWindowManager m_Mane;
	
	public ControlSetting m_Setting;
	
	/// <summary>
	/// Public and not looked up in Awake, so it must be assigned in the inspector before Awake adds
	/// its click component.
	/// </summary>
	public GameObject m_sleepEnableButton;
	
	/// <summary>
	/// Found under "ButtonDisp/" in Awake; OnCamSpdSliderChange looks it up again if the reference
	/// has been destroyed.
	/// </summary>
	GameObject m_CamRotateSpdSlider;	// カメラの回転速度設定用スライダー
	GameObject m_BattleStyleButton;
	GameObject m_Description;
	GameObject m_CameraTypeButton;
	GameObject m_PadConfigButton;
	GameObject m_PadSizeTypeButton;
	GameObject m_ShortcutPageButton;
	GameObject m_EmoShortcutPageButton;
	GameObject m_IconWindowDispSettingButton;
	GameObject m_PartyBarButton;
	GameObject m_NotifySettingButton;
	GameObject m_npc_monster_name_button;
	GameObject m_BlackListDispSettingButton;
	GameObject m_guideLineDispButton;
	GameObject m_missionDispButtion;
	GameObject m_shakeEnableButton;

	#region UI

	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_SleepEnableLabel;
	[SerializeField] UILabel m_SleepEnableButtonLabel;
	[SerializeField] UILabel m_BattleStyleNameLabel;
	[SerializeField] UILabel m_CamRotateNameLabel;
	[SerializeField] UIInput m_CamRotateSpeedInput;
	[SerializeField] UILabel m_CameraTypeNameLabel;
	[SerializeField] UILabel m_PadConfigLabel;
	[SerializeField] UILabel m_PadSizeTypeNameLabel;
	[SerializeField] UILabel m_PadSizeTypeButtonLabel;
	[SerializeField] UILabel m_ShortcutPageLabel;
	[SerializeField] UILabel m_ShortcutPageButtonLabel;
	[SerializeField] UILabel m_EmoShortcutPageLabel;
	[SerializeField] UILabel m_EmoShortcutPageButtonLabel;
	[SerializeField] UILabel m_IconWindowDispSettingLabel;
	[SerializeField] UILabel m_IconWindowDispSettingButtonLabel;
	[SerializeField] UILabel m_PartyBarLabel;
	[SerializeField] UILabel m_PartyBarButtonLabel;
	[SerializeField] UILabel m_NotifySettingLabel;
	[SerializeField] UILabel m_NotifySettingButtonLabel;
	[SerializeField] UILabel m_guideLineButtonLabel;
	[SerializeField] UILabel m_missionButtonLabel;

	// スクリーンショット
	[SerializeField] UILabel m_screenshot_label;
	[SerializeField] UILabel m_screenshot_button_label;

	// ブラック設定
	[SerializeField] UILabel m_BlackListDispSetting_label;
	[SerializeField] UILabel m_BlackListDispSetting_Button_label;

	[SerializeField] UILabel m_tutorialDescLlabel;
	[SerializeField] UILabel m_guiudeLineLabel;
	[SerializeField] UILabel m_missionLabel;

	[SerializeField] UILabel m_shakeEnableLabel;
	[SerializeField] UILabel m_shakeEnableButtonLabel;
	#endregion


	/// <summary>
	/// Snapshots taken by SetCheckFlag after loading; the IsCheck properties compare them with the
	/// current values to report changes since then.
	/// </summary>
	private bool m_isCheckEmoIcon;
	private bool m_isCheckQuestIcon;
	private bool m_isCheckHomeReturnIcon;
	/// <summary>
	/// Set for as long as BlackListDispSetting runs, so a second click cannot start a second
	/// confirmation coroutine.
	/// </summary>
	private bool m_isBlackListSettingNow;

	/// <summary>
	/// The pad-config window object and its component, created once in Awake and destroyed in
	/// OnDestroy.
	/// </summary>
	GameObject pad_config_obj;
	OptionPadConfigWindow pad_config_com;
	#endregion

	#region プロパティ

	/// <summary>
	/// True when showEmoIcon now differs from the value captured by the last SetCheckFlag call.
	/// </summary>
	public bool IsCheckEmoIcon
	{
		get{ return (m_isCheckEmoIcon != m_Setting.showEmoIcon); }
	}

	public bool IsCheckQuestIcon
	{
		get{ return (m_isCheckQuestIcon != m_Setting.showQuestIcon); }
	}

	/// <summary> 画面上部にホーム帰還ボタンを表示するかどうか </summary>
	public bool IsCheckHomeReturnIcon
	{
		get{ return (m_isCheckHomeReturnIcon != m_Setting.showHomeReturnIcon); }
	}

	#endregion

	#region メソッド

	/// <summary>
	/// Fills the fixed caption labels from m_Mane.m_TextDict and StringTable. It reads m_Mane, so
	/// the manager must be set before it runs.
	/// </summary>
	void SetText()
	{
		// タイトル
		m_TitleLabel.text = m_Mane.m_TextDict[10];
		// スリープ機能OFFを選択
		m_SleepEnableLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_SLEEP_STOP);
		// 操作スタイルを選択
		m_BattleStyleNameLabel.text = m_Mane.m_TextDict[24];
		m_CamRotateNameLabel.text = m_Mane.m_TextDict[25];
		m_CameraTypeNameLabel.text = m_Mane.m_TextDict[26];
		m_PadConfigLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_PAD);
		m_PadSizeTypeNameLabel.text = m_Mane.m_TextDict[27];
		m_ShortcutPageLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTOLL_SHORTCUT);
		m_PartyBarLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_PARTY_LIST_DISP);
		m_NotifySettingLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_NOTIFICATION);
		m_EmoShortcutPageLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTOLL_EMO_SHORTCUT);
		m_IconWindowDispSettingLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_ICON_WINDOW_DISP);
		m_screenshot_label.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_SCREENSHOT);
		m_tutorialDescLlabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTIONS_CONTROL_TUTORIAL_DESC);
		m_guiudeLineLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTIONS_CONTROL_GUIDE_LINE);
		m_missionLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTIONS_CONTROL_MISSION);
		m_BlackListDispSetting_label.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BLACKLIST_DISP_SETTING);

		m_IconWindowDispSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BUTTON_CHANGE);
		m_shakeEnableLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_GRAPHIC_SCREEN_SHAKE);
	}

	/// <summary>
	/// Unity calls Start after Awake, which gives the owner time to call SetManager before the text
	/// is filled in.
	/// </summary>
	void Start()
	{
		SetText();

		this.CheckPadSizeType();
	}

	/// <summary>
	/// Looks up the child controls, adds click routing to each button and creates the pad-config
	/// window hidden.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// アイテムオブジェクトの取得
		m_CamRotateSpdSlider = transform.Find("ButtonDisp/CameraRotationSlider").gameObject;
		m_BattleStyleButton = transform.Find("ButtonDisp/BattleStyleButton").gameObject;
		m_Description = transform.Find("ButtonDisp/DescriptionLabel").gameObject;
		m_CameraTypeButton = transform.Find("ButtonDisp/CameraTypeButton").gameObject;
		m_PadConfigButton = transform.Find("ButtonDisp/PadConfigButton").gameObject;
		m_PadSizeTypeButton = transform.Find("ButtonDisp/PadSizeTypeButton").gameObject;
		m_ShortcutPageButton = transform.Find("ButtonDisp/ShortcutPageButton").gameObject;
		m_PartyBarButton = transform.Find("ButtonDisp/PartyBarButton").gameObject;
		m_NotifySettingButton = transform.Find("ButtonDisp/NotifySettingButton").gameObject;
		// These buttons are not found by path but taken as the parent of their serialized label,
		// so each label must sit directly under its button.
		m_EmoShortcutPageButton = m_EmoShortcutPageButtonLabel.transform.parent.gameObject;
		m_IconWindowDispSettingButton = m_IconWindowDispSettingButtonLabel.transform.parent.gameObject;
		m_npc_monster_name_button = m_screenshot_button_label.transform.parent.gameObject;
		m_BlackListDispSettingButton = m_BlackListDispSetting_Button_label.transform.parent.gameObject;
		m_guideLineDispButton = m_guideLineButtonLabel.transform.parent.gameObject;
		m_missionDispButtion = m_missionButtonLabel.transform.parent.gameObject;
		m_shakeEnableButton = m_shakeEnableButtonLabel.transform.parent.gameObject;
		
		// UiComponentControl取得
		m_sleepEnableButton.AddComponent<UiComponentControl>().panelControll = this;
		m_BattleStyleButton.AddComponent<UiComponentControl>().panelControll = this;
		m_CameraTypeButton.AddComponent<UiComponentControl>().panelControll = this;
		m_PadConfigButton.AddComponent<UiComponentControl>().panelControll = this;
		m_PadSizeTypeButton.AddComponent<UiComponentControl>().panelControll = this;
		m_ShortcutPageButton.AddComponent<UiComponentControl>().panelControll = this;
		m_PartyBarButton.AddComponent<UiComponentControl>().panelControll = this;
		m_NotifySettingButton.AddComponent<UiComponentControl>().panelControll = this;
		m_EmoShortcutPageButton.AddComponent<UiComponentControl>().panelControll = this;
		m_IconWindowDispSettingButton.AddComponent<UiComponentControl>().panelControll = this;
		m_npc_monster_name_button.AddComponent<UiComponentControl>().panelControll = this;
		m_BlackListDispSettingButton.AddComponent<UiComponentControl>().panelControll = this;
		m_guideLineDispButton.AddComponent<UiComponentControl>().panelControll = this;
		m_missionDispButtion.AddComponent<UiComponentControl>().panelControll = this;
		m_shakeEnableButton.AddComponent<UiComponentControl>().panelControll = this;

		m_PadConfigButton.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BUTTON_CHANGE);

		m_isBlackListSettingNow = false;

		// On a fresh Awake the field is always null, so the window is created under "UI Root (2D)"
		// and told this panel is its owner.
		if(null == pad_config_obj)
		{
			pad_config_obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionPadConfigWindow");
			pad_config_com = pad_config_obj.GetComponent<OptionPadConfigWindow>();
			pad_config_com.Owner = this;
		}

		// Hides the pad-config window. m_Mane is normally unset this early, so the setter's null
		// check skips the panel toggling.
		enablePadConfig = false;
	}

	public void HideConfigObject()
	{}

	public void CheckPadSizeType()
	{}

	/// <summary> 検閲ランキング表示ボタンの非表示フラグ判定 </summary>
	public void CheckHideInspectionRankingDestroy()
	{}

	/// <summary>
	/// The pad-config window was created outside this object's own hierarchy, so it is destroyed
	/// here together with this panel.
	/// </summary>
	void OnDestroy()
	{
		Destroy(pad_config_obj);
	}

	#region 項目選択時
	/// <summary>
	/// While the manager's IsUpdateTask is set, for example during the blacklist confirmation
	/// dialog, every click is dropped.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (m_Mane.IsUpdateTask) return;

	    StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// The case labels must match the GameObject names in the prefab exactly; an unknown name does
	/// nothing. Every branch runs synchronously, so the coroutine finishes in its first step.
	/// </summary>
	IEnumerator ClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "SleepStopButton":
				ClickSleepStopButton();
				break;

			case "BattleStyleButton":
				ClickBattleStyleButton();
				break;

			case "CameraTypeButton":
				ClickCameraTypeButton();
				break;

			case "ScreenShakeEnableButton":
				ClickScreenShakeEnableButton();
				break;

			// Opens the pad-config overlay through the enablePadConfig setter, which also hides
			// the manager's panels.
			case "PadConfigButton":
				enablePadConfig = true;
				break;

			case "PadSizeTypeButton":
				ClickPadSizeTypeButton();
				break;

			case "ShortcutPageButton":
				ClickShortcutPageButton();
				break;

			case "EmoShortcutPageButton":
				ClickEmoShortcutPageButton();
				break;

			case "IconWindowSettingButton":
				ClickIconWindowSetting();
				break;

			case "PartyBarButton":
				ClickPartyBarButton();
				break;

			case "BlackListDispSettingButton":
				ClickBlackListDispButton();
				break;
			case "NotifySettingButton":
				ClickNotifySettingButton();
				break;
			case "ScreenshotButton":
				ClickScreenshotButton();
				break;

			case "GuideLineButton":
				ClickGuideLineButton();
				break;

			case "MissionButton":
				ClickMissionButton();
				break;
		}
		yield break;
	}
	#endregion

	/// <summary>
	/// Write-only; only true has an effect (it hides the pad-config window), and false is ignored.
	/// </summary>
	public bool closePadConfig
	{
		set
		{
			if(value)
				enablePadConfig = false;
		}
	}

	/// <summary>
	/// Shows or hides the pad-config window and sets the manager's select and control panels to the
	/// opposite state. Only m_Mane and m_SelectCom are null-checked before m_ControlCom is used.
	/// </summary>
	bool enablePadConfig
	{
		set
		{
			pad_config_com.Enable = value;

			if(null != m_Mane && null != m_Mane.m_SelectCom)
			{
				CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject,!value);
				CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject,!value);
			}
		}
	}

	public static int padCfgPanelOffset
	{
		get { return 10; }
	}

	/// <summary>
	/// スリープ機能オン/オフボタン選択時
	/// </summary>
	void ClickSleepStopButton()
	{
		// スリープ設定をオン/オフ
		this.m_Setting.isSleepStop = !this.m_Setting.isSleepStop;
		// Takes effect on the device immediately: NeverSleep keeps the screen on, and
		// SystemSetting returns control to the OS. SaveSetting only persists the flag.
		UnityEngine.Screen.sleepTimeout = this.m_Setting.isSleepStop ? UnityEngine.SleepTimeout.NeverSleep : UnityEngine.SleepTimeout.SystemSetting;

		m_SleepEnableButtonLabel.text = StringTable.GetStringTable(this.m_Setting.isSleepStop ? StringTable.TableData.MTBL_OPTION_CONTROL_SLEEP_ON : StringTable.TableData.MTBL_OPTION_CONTROL_SLEEP_OFF);
	}

	/// <summary>
	/// 戦闘スタイル変更ボタン選択時
	/// </summary>
	void ClickBattleStyleButton()
	{
		// Toggles between the two styles: SUPPORT(0)+1 gives 1 → FREE, and FREE(1)+1 gives 2 % 2 =
		// 0 → SUPPORT. The labels are the same dictionary entries ChangeDispObj uses.
		m_Setting.style = (BattleStyleNum)(((int)this.m_Setting.style + 1) % 2);
		switch(m_Setting.style)
		{
			case BattleStyleNum.SUPPORT:
				m_BattleStyleButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[28];
				m_Description.GetComponent<UILabel>().text = m_Mane.m_TextDict[30];
				break;
			case BattleStyleNum.FREE:
				m_BattleStyleButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[29];
				m_Description.GetComponent<UILabel>().text = m_Mane.m_TextDict[31];
				break;
		}
	}

	/// <summary>
	/// カメラ設定変更ボタン選択時
	/// </summary>
	void ClickCameraTypeButton()
	{
		// There is no default branch, so a camType loaded outside the two values (for example 2
		// from PlayerPrefs) stays unchanged and the label is not updated.
		switch(m_Setting.camType)
		{
			case CameraType.ONE:
				m_Setting.camType = CameraType.TWO;
				m_CameraTypeButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[32] + "2";
				break;
			case CameraType.TWO:
				m_Setting.camType = CameraType.ONE;
				m_CameraTypeButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[32] + "1";
				break;
		}
	}

	void ClickPadSizeTypeButton()
	{
		switch(m_Setting.padSizeType)
		{
			case PadSizeType.ONE:
				m_Setting.padSizeType = PadSizeType.TWO;
				break;
			
			case PadSizeType.TWO:
				m_Setting.padSizeType = PadSizeType.ONE;
				break;
		}
		
		// Uses the static string-returning overload: PadSizeType.ONE shows the small label, and
		// any other value shows the large one.
		m_PadSizeTypeButtonLabel.text = CheckPadSizeType(m_Setting.padSizeType);
	}

	void ClickScreenShakeEnableButton()
	{
		// Advances NONE→SMALL→MIDDLE→BIG and wraps; for example, BIG(3)+1 = 4 % 4 = 0 → NONE.
		m_Setting.camsSakeType = (CameraShakeType)(((int)m_Setting.camsSakeType + 1) % 4);
		m_shakeEnableButtonLabel.text = GetCamerShakeTypeWord();
	}

	/// <summary>
	/// Maps the shake setting to its StringTable label; the default branch catches values loaded
	/// outside the four defined ones.
	/// </summary>
	string GetCamerShakeTypeWord()
	{
		switch(m_Setting.camsSakeType)
		{
		case CameraShakeType.NONE:
			return StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTORL_NOSHAKE);
		case CameraShakeType.SMALL:
			return StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTORL_HIGH);
		case CameraShakeType.MIDDLE:
			return StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTORL_MIDDLE);
		case CameraShakeType.BIG:
			return StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_LOW);
		default:
			return StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTORL_NOSHAKE);
		}
	}

	/// <summary>
	/// ショートカット用ページ設定ボタン選択時
	/// </summary>
	void ClickShortcutPageButton()
	{
		// Wraps past the limit; for example, with ShortcutPageMax 3 the sequence is 1→2→3→1. A
		// stored 0 also steps to 1.
		m_Setting.shortcutPage++;
		// ページ数を制限範囲までに収める
		if (m_Setting.shortcutPage > m_Mane.ShortcutPageMax)
		{
			m_Setting.shortcutPage = 1;
		}

		m_ShortcutPageButtonLabel.text = m_Setting.shortcutPage.ToString();
	}

	/// <summary>
	/// エモーションショートカット用ページ設定ボタン選択時
	/// </summary>
	void ClickEmoShortcutPageButton()
	{
		// Same wrap rule as the shortcut page, using the same ShortcutPageMax limit.
		m_Setting.emoShortcutPage++;
		// ページ数を制限範囲までに収める
		if (m_Setting.emoShortcutPage > m_Mane.ShortcutPageMax)
		{
			m_Setting.emoShortcutPage = 1;
		}

		m_EmoShortcutPageButtonLabel.text = m_Setting.emoShortcutPage.ToString();
	}

	/// <summary>
	/// Hides the manager's select and control panels, then opens the icon-window settings with a
	/// copy of m_Setting. The callback shows the panels again, copies back only the five
	/// icon-related fields, and asks the manager to save them.
	/// </summary>
	void ClickIconWindowSetting()
	{
		// アイコン表示設定の呼び出し
		CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, false);
		OptionIconWindowDispSettingWindow.Create((ss)=> {
			CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, true);
			CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, true);
			this.CheckPadSizeType();
			m_Setting.showEmoIcon = ss.showEmoIcon;
			m_Setting.questInfoDispEnable = ss.questInfoDispEnable;
			m_Setting.showQuestIcon = ss.showQuestIcon;
			m_Setting.showHomeReturnIcon = ss.showHomeReturnIcon;
			m_Setting.showRescueBoardButton = ss.showRescueBoardButton;
			m_Mane.SaveSetting_IconWindow();
		}, m_Setting);
	}

	/// <summary> 検閲ランキング表示設定ボタン選択時 </summary>
	void ClickInspectionRankingReleaseSetting()
	{}

	void ClickPartyBarButton()
	{
		m_Setting.partyBarEnable = !m_Setting.partyBarEnable;
		m_PartyBarButtonLabel.text = CheckDispUnDispLabel(m_Setting.partyBarEnable);
	}

	/// <summary>
	/// Ignored while a previous blacklist coroutine is still running.
	/// </summary>
	void ClickBlackListDispButton()
	{
		if(!m_isBlackListSettingNow)
		{
			StartCoroutine(BlackListDispSetting());
		}
	}

	void ClickGuideLineButton()
	{
		m_Setting.guideLineDispEnable = !m_Setting.guideLineDispEnable;
		m_guideLineButtonLabel.text = CheckDispUnDispLabel(m_Setting.guideLineDispEnable);
	}

	void ClickMissionButton()
	{
		m_Setting.missionDispEnable = !m_Setting.missionDispEnable;
		m_missionButtonLabel.text = CheckDispUnDispLabel(m_Setting.missionDispEnable);
	}

	/// <summary>
	/// Opens the notification settings the same way as the icon window; the callback copies back
	/// the six notification fields and saves them through SaveSetting_ControlNotify.
	/// </summary>
	void ClickNotifySettingButton()
	{
		// 通知設定の呼び出し
		CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, false);
		OptionNotifySettingWindow.Create((ss)=> {
			CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, true);
			CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, true);
			this.CheckPadSizeType();
			m_Setting.showDropEnable = ss.showDropEnable;
			m_Setting.raidNotifyEnable = ss.raidNotifyEnable;
			m_Setting.guerrillaNotifyEnable = ss.guerrillaNotifyEnable;
			m_Setting.siegeNotifyEnable = ss.siegeNotifyEnable;
			m_Setting.userPushNotifyReceiveType = ss.userPushNotifyReceiveType;
			m_Setting.inspectionDispEnable = ss.inspectionDispEnable;
			m_Mane.SaveSetting_ControlNotify();
		}, m_Setting);
	}

	/// <summary>
	/// スクリーンショット設定ボタン選択時
	/// </summary>
	void ClickScreenshotButton()
	{
		// スクリーンショット設定の呼び出し
		CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, false);
		OptionScreenShotSettingWindow.Create((ss)=> {
			CommonUtilBase.SetActiveRecursively(m_Mane.m_SelectCom.gameObject, true);
			CommonUtilBase.SetActiveRecursively(m_Mane.m_ControlCom.gameObject, true);
			this.CheckPadSizeType();
			m_Setting.npc_monster_name_enable = ss.npc_monster_name_enable;
			m_Setting.shutter_sound_enable = ss.shutter_sound_enable;
			m_Setting.photographing_notification_log_enable = ss.photographing_notification_log_enable;
			m_Mane.SaveSetting_IconWindow();
		}, m_Setting);
	}

	/// <summary>
	/// マネージャ登録
	/// </summary>
	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	/// <summary>
	/// Slider 0..1 becomes text 0..100 and a stored value 0..200. For example, 0.37 shows "37" and
	/// stores round(74) = 74.
	/// </summary>
	void OnCamSpdSliderChange()
	{
		// スライダー番変更されていたら参照し直す
		if (!m_CamRotateSpdSlider) m_CamRotateSpdSlider = transform.Find("CameraRotationSlider").gameObject;
		float onValue = m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue;
		SetCameraSpeedText(onValue);
		// 変更値を設定に反映する
		m_Setting.camRotateSpd = (byte)Mathf.RoundToInt(onValue * CAM_SPEED_SLIDER_RATIO);
	}

	/// <summary>
	/// カメラ回転速度の入力確定時
	/// </summary>
	/// <param name="valueText">入力された文字列</param>
	void OnCamSpdSubmit(string valueText)
	{
		int inputValue = 0;
		if (string.IsNullOrEmpty(valueText) || !int.TryParse(valueText, out inputValue))
		{
			// 不正な入力ならスライダーの値に戻す
			SetCameraSpeedText(m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue);
			return;
		}
		inputValue = Mathf.Clamp(inputValue, 0, 100);
		float value01 = inputValue * 0.01f;
		SetCameraSpeed(value01);
		// 変更値を設定に反映する
		m_Setting.camRotateSpd = (byte)Mathf.RoundToInt(value01 * CAM_SPEED_SLIDER_RATIO);
	}

	/// <summary>
	/// カメラの回転速度を設定し、スライダーとテキストに反映する
	/// </summary>
	/// <param name="value01">スライダーの値</param>
	void SetCameraSpeed(float value01)
	{
		SetCameraSpeedSlider(value01);
		SetCameraSpeedText(value01);
	}

	void SetCameraSpeedSlider(float value01)
	{
		m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue = value01;
	}

	void SetCameraSpeedText(float value01)
	{
		// Shows the speed as a whole percentage of the slider range.
		m_CamRotateSpeedInput.text = Mathf.RoundToInt(value01 * 100f).ToString();
	}

	/// <summary>
	/// 現在の設定をロードして適用する
	/// </summary>
	public IEnumerator LoadSetting()
	{
		UGUI.MainUISetting tsetting = GameSystem.inst.mainUISetting;

		m_Setting.isSleepStop = PlayerPrefs.GetInt("OptionControlSleepStop", 1) == 1;
		m_Setting.style = (BattleStyleNum)PlayerPrefs.GetInt("OptionControlStyle");
		m_Setting.camRotateSpd = (byte)PlayerPrefs.GetInt("OptionControlCamRotateSpd");
		m_Setting.camType = (CameraType)PlayerPrefs.GetInt("OptionControlCameraType");

		m_Setting.padSizeType = (PadSizeType)tsetting.padScaleType;

		m_Setting.shortcutPage = CommonApi.LoadShortcutPage();
		m_Setting.emoShortcutPage = CommonApi.LoadEmotionShortcutPage();
		m_Setting.showEmoIcon = CommonApi.LoadEmotionShortcutIconEnable();
		m_Setting.showQuestIcon = CommonApi.LoadQuestAcceptIconEnable();
		m_Setting.showHomeReturnIcon = CommonApi.LoadHomeReturnIconEnable();
		m_Setting.showRescueBoardButton = tsetting.rescueBoardButtonEnable;
		m_Setting.partyBarEnable = CommonApi.LoadPartyBarEnable();

		m_Setting.showDropEnable = CommonApi.LoadShowDropEnable();
		m_Setting.raidNotifyEnable = CommonApi.LoadUserRaidNotifyEnable();
		m_Setting.guerrillaNotifyEnable = CommonApi.LoadGuerrillaQuestNotifyEnable();
		m_Setting.siegeNotifyEnable = CommonApi.LoadSiegeNotifyEnable();
		m_Setting.userPushNotifyReceiveType = CommonApi.LoadUserPushNotifyReceiveType();

		m_Setting.inspectionDispEnable = CommonApi.LoadInspectionDispEnable();

		// スクリーンショット
		m_Setting.npc_monster_name_enable = CommonApi.LoadScreenshotNPCMonsterNameEnable();
		m_Setting.photographing_notification_log_enable = CommonApi.LoadScreenshotLogEnable();
		m_Setting.shutter_sound_enable = CommonApi.LoadScreenshotShutterSoundEnable();
		m_Setting.blacklist_disp_enable = CommonApi.LoadBlackListDispSettingEnable();

		m_Setting.guideLineDispEnable = CommonApi.LoadGuideLineDipsEnable();
		m_Setting.missionDispEnable = tsetting.missionPanelEnable;
		m_Setting.questInfoDispEnable = tsetting.questProgressPanelEnable;

		// When no value is stored, the shake type defaults to SMALL, matching DefaultSetting.
		m_Setting.camsSakeType = (CameraShakeType)PlayerPrefs.GetInt("OptionGraphicScreenShake", (int)CameraShakeType.SMALL);

		// Snapshots the icon flags so the IsCheck properties report only changes made after this
		// load.
		SetCheckFlag();
		
		yield break;
	}

	/// <summary>
	/// アクションゲーム（戦闘）オプションで設定した値を保存
	/// </summary>
	public void SaveSetting()
	{
		PlayerPrefs.SetInt("OptionControlSleepStop", this.m_Setting.isSleepStop ? 1 : 0);
		PlayerPrefs.SetInt("OptionControlStyle", (int)this.m_Setting.style);
		PlayerPrefs.SetInt("OptionControlCamRotateSpd", this.m_Setting.camRotateSpd);
		PlayerPrefs.SetInt("OptionControlCameraType", (int)this.m_Setting.camType);
		PlayerPrefs.SetInt("OptionControlShortcutPage", this.m_Setting.shortcutPage);
		PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", this.m_Setting.emoShortcutPage);
		PlayerPrefs.SetInt("OptionControlPartyBarEnable", this.m_Setting.partyBarEnable ? 1 : 0);
		PlayerPrefs.SetInt("OptionControlBlackListDispSettingEnable", m_Setting.blacklist_disp_enable ? 1 : 0);
		PlayerPrefs.SetInt("OptionControlGuideLineDipsEnable", m_Setting.guideLineDispEnable ? 1 : 0);

		PlayerPrefs.SetInt("OptionGraphicScreenShake", (int)m_Setting.camsSakeType);

		{
			UGUI.MainUISetting tsetting = GameSystem.inst.mainUISetting;

			// The pad size enum is cast straight to PadScaleType, which relies on the two enums
			// having matching numbers.
			tsetting.padScaleType = (UGUI.MainUISetting.PadScaleType)m_Setting.padSizeType;
			tsetting.questProgressPanelEnable = m_Setting.questInfoDispEnable;
			tsetting.missionPanelEnable = m_Setting.missionDispEnable;
			tsetting.rescueBoardButtonEnable = m_Setting.showRescueBoardButton;
		}
	}

	/// <summary>
	/// デフォルト値の適用してコントロールオプションウインドウに表示を更新する
	/// </summary>
	public void DefaultSetting()
	{
		m_Setting.isSleepStop = true;
		m_Setting.camType = CameraType.ONE;
		m_Setting.style = BattleStyleNum.SUPPORT;
		m_Setting.camRotateSpd = 200;
		m_Setting.padSizeType = PadSizeType.ONE;

		// Takes the first value of the "ShortcutPageMax" constant as the default page, or 3 if the
		// constant is absent. int.Parse throws if that value is not numeric.
		ConstElement cfg = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax");
		m_Setting.shortcutPage =  (cfg!=null) ? int.Parse(cfg.value[0]) : 3;

		// The emotion page defaults to the same page number as the normal shortcut page.
		m_Setting.emoShortcutPage = m_Setting.shortcutPage;
		m_Setting.showEmoIcon = true;
		m_Setting.showQuestIcon = true;
		m_Setting.showHomeReturnIcon = true;
		m_Setting.showRescueBoardButton = true;
		m_Setting.partyBarEnable = true;

		m_Setting.showDropEnable = false;
		m_Setting.raidNotifyEnable = true;
		m_Setting.guerrillaNotifyEnable = true;
		m_Setting.siegeNotifyEnable = true;
		m_Setting.userPushNotifyReceiveType = 3;

		m_Setting.inspectionDispEnable = true;

		m_Setting.npc_monster_name_enable = false;
		m_Setting.photographing_notification_log_enable = true;
		m_Setting.shutter_sound_enable = true;
		m_Setting.blacklist_disp_enable = false;

		m_Setting.guideLineDispEnable = true;
		m_Setting.missionDispEnable = true;
		m_Setting.questInfoDispEnable = true;

		m_Setting.camsSakeType = CameraShakeType.SMALL;

		ChangeDispObj();
	}

	public void SetCheckFlag()
	{
		m_isCheckEmoIcon = m_Setting.showEmoIcon;
		m_isCheckQuestIcon = m_Setting.showQuestIcon;
		m_isCheckHomeReturnIcon = m_Setting.showHomeReturnIcon;
	}

	/// <summary>
	/// Rebuilds every button label and the slider from m_Setting. Call it after LoadSetting or
	/// DefaultSetting; it reads m_Mane for the style and camera texts.
	/// </summary>
	public void ChangeDispObj()
	{
		// スリープ
		m_SleepEnableButtonLabel.text = StringTable.GetStringTable(m_Setting.isSleepStop ? StringTable.TableData.MTBL_OPTION_CONTROL_SLEEP_ON : StringTable.TableData.MTBL_OPTION_CONTROL_SLEEP_OFF);
		// 戦闘スタイル
		switch(m_Setting.style)
		{
			case BattleStyleNum.SUPPORT:
				m_BattleStyleButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[28];
				m_Description.GetComponent<UILabel>().text = m_Mane.m_TextDict[30];
				break;
			case BattleStyleNum.FREE:
				m_BattleStyleButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[29];
				m_Description.GetComponent<UILabel>().text = m_Mane.m_TextDict[31];
				break;
		}
		// カメラタイプ
		switch(m_Setting.camType)
		{
			case CameraType.ONE:
				m_CameraTypeButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[32] + "1";
				break;
			case CameraType.TWO:
				m_CameraTypeButton.transform.Find("Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[32] + "2";
				break;
		}
		// スライダーの値
		SetCameraSpeed(m_Setting.camRotateSpd / CAM_SPEED_SLIDER_RATIO);
		// アイコンサイズラベル
		m_PadSizeTypeButtonLabel.text = CheckPadSizeType(m_Setting.padSizeType);

		// ページ数ラベル
		m_ShortcutPageButtonLabel.text = m_Setting.shortcutPage.ToString();
		// エモーションページ数ラベル
		m_EmoShortcutPageButtonLabel.text = m_Setting.emoShortcutPage.ToString();

		// ParcyBarラベル
		m_PartyBarButtonLabel.text = CheckDispUnDispLabel(m_Setting.partyBarEnable);
		m_NotifySettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BUTTON_CHANGE);

		// スクリーンショット
		m_screenshot_button_label.text = StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BUTTON_CHANGE);

		// ブラックリスト
		m_BlackListDispSetting_Button_label.text = CheckDispUnDispLabel(!m_Setting.blacklist_disp_enable);

		m_guideLineButtonLabel.text = CheckDispUnDispLabel(m_Setting.guideLineDispEnable);
		m_missionButtonLabel.text = CheckDispUnDispLabel(m_Setting.missionDispEnable);

		m_shakeEnableButtonLabel.text = GetCamerShakeTypeWord();
	}
	
	/// <summary>
	/// Disables input by turning off every BoxCollider below this panel; ButtonOn turns them back
	/// on.
	/// </summary>
	public void ButtonOff()
	{
		this.CollsionChange(this.gameObject, false);
	}
	public void ButtonOn()
	{
		this.CollsionChange(this.gameObject, true);
	}
	/// <summary>
	/// Depth-first walk over all descendants. The root object's own collider is never touched,
	/// because only children are visited.
	/// </summary>
	private void CollsionChange(GameObject rootobj, bool isFlag)
	{
		for(int i = 0 ; i < rootobj.transform.childCount; i++)
		{
			GameObject child = rootobj.transform.GetChild(i).gameObject;
			this.CollsionChange(child, isFlag);
			BoxCollider collision = child.GetComponent<BoxCollider>();
			if(collision != null)
			{
				collision.enabled = isFlag;
			}
		}
	}

	/// <summary>
	/// OFF or ONの文字列を返す
	/// trueならON、falseならOFF
	/// </summary>
	/// <param name="isOn"></param>
	public static string CheckOnOffLabel(bool isOn)
	{
		return StringTable.GetStringTable(isOn ? StringTable.TableData.MTBL_OPTION_CONTROL_FIRE_ON : StringTable.TableData.MTBL_OPTION_CONTROL_FIRE_OFF);
	}

	/// <summary>
	/// 表示 or 非表示の文字列を返す
	/// trueなら表示、falseなら非表示
	/// </summary>
	public static string CheckDispUnDispLabel(bool isDisp)
	{
		return StringTable.GetStringTable(isDisp ? StringTable.TableData.MTBL_DISP : StringTable.TableData.MTBL_UNDISP);
	}

	/// <summary>
	/// 公開 or 公開抑制の文字列を返す
	/// trueなら公開、falseなら非公開
	/// </summary>
	public static string CheckPublicPrivateLabel(bool isPublic)
	{
		return isPublic ? StringTable.GetStringTable(StringTable.TableData.MTBL_PUBLIC) : StringTable.GetStringTable(StringTable.TableData.MTBL_PRIVATE);
	}

	/// チェックのラベルを返す
	public static string CheckPadSizeType(PadSizeType type)
	{
		return StringTable.GetStringTable((type == PadSizeType.ONE) ? StringTable.TableData.MTBL_OPTION_CONTROL_SIZE_SMALL : StringTable.TableData.MTBL_OPTION_CONTROL_SIZE_LARGE);
	}

	/// フォーカス対象のゲームオブジェクトリスト
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(m_sleepEnableButton);
		focusObjList.Add(m_BattleStyleButton);
		focusObjList.Add(m_CamRotateSpdSlider);
		focusObjList.Add(m_CamRotateSpeedInput.gameObject);
		focusObjList.Add(m_CameraTypeButton);
		focusObjList.Add(m_shakeEnableButton);
		focusObjList.Add(m_PadSizeTypeButton);
		focusObjList.Add(m_ShortcutPageButton);
		focusObjList.Add(m_EmoShortcutPageButton);
		focusObjList.Add(m_IconWindowDispSettingButton);
		focusObjList.Add(m_PartyBarButton);
		focusObjList.Add(m_BlackListDispSettingButton);
		focusObjList.Add(m_NotifySettingButton);
		focusObjList.Add(m_npc_monster_name_button);
		focusObjList.Add(m_guideLineDispButton);
		focusObjList.Add(m_missionDispButtion);
		focusObjList.Add(m_PadConfigButton);
		
		return focusObjList;
	}

	/// <summary>
	/// ブラックリスト表示設定
	/// </summary>
	private IEnumerator BlackListDispSetting()
	{
		m_isBlackListSettingNow = true;

		if(m_Setting.blacklist_disp_enable)
		{
			m_Setting.blacklist_disp_enable = !m_Setting.blacklist_disp_enable;
		}
		else
		{
			// Blocks every other option click through OnChildClick's IsUpdateTask check while the
			// dialog is open.
			m_Mane.IsUpdateTask = true;

			GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
			YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();

			ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ROW_YESNOWINDOW_YES), StringTable.GetStringTable(StringTable.TableData.ROW_YESNOWINDOW_NO));
			ynw.SetText(StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BLACKLIST_DISP), StringTable.GetStringTable(StringTable.TableData.MTBL_OPTION_CONTROL_BLACKLIST_DISP_DESC));

			ynw.SetModal();
			// Polls once per frame until the dialog deactivates itself; only then is m_result
			// read.
			while (YNWindow.activeSelf)
			{
				yield return null;
			}

			m_Setting.blacklist_disp_enable = ynw.m_result;

			// The dialog is destroyed only after its result has been copied, and IsUpdateTask is
			// cleared afterwards.
			DestroyImmediate(YNWindow);

			m_Mane.IsUpdateTask = false;
		}

		m_BlackListDispSetting_Button_label.text = CheckDispUnDispLabel(!m_Setting.blacklist_disp_enable);

		m_isBlackListSettingNow = false;
		yield break;
	}
	#endregion
}
