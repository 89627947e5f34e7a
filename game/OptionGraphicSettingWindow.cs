/*
 * Runs the graphics and display options panel. It keeps one working GraphicSetting in m_Setting,
 * fills it from PlayerPrefs and other stores with LoadSetting or resets it with DefaultSetting,
 * and redraws every button caption from it with ChangeDispObj. Awake gives each button a
 * UiComponentControl that points back here, so a click reaches OnChildClick, which picks a handler
 * by the clicked object's name. Each handler steps one field to its next value and rewrites that
 * button's caption. Changes stay in memory until SaveSetting writes them out, and SetManager must
 * run before Start because every caption lookup goes through m_Mane.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A panel whose clicks arrive through UiPanelControl.OnChildClick. Its working state is the public
/// m_Setting struct, which other code can read or replace before calling ChangeDispObj or
/// SaveSetting.
/// </summary>
public class OptionGraphicSettingWindow : UiPanelControl
{
	/// <summary>
	/// Source of the caption dictionary (m_TextDict), the IsUpdateTask click lock and the two
	/// panels that are hidden while a sub-window is open. It is null until SetManager is called.
	/// </summary>
	private OptionWindowManager m_Mane;

	[SerializeField]
	private GameObject m_DrawPersonNumButton;
	[SerializeField]
	private GameObject m_DrawDistanceButton;
	[SerializeField]
	private GameObject m_DrawNameButton;
	[SerializeField]
	private GameObject m_DrawStampButton;
	[SerializeField]
	private GameObject m_ClearCacheButton;
	[SerializeField]
	private GameObject m_DrawEffectButton;
	[SerializeField]
	private GameObject m_DrawDmgEffButton;
	[SerializeField]
	private GameObject m_DrawDamageButton;
	[SerializeField]
	private GameObject m_ScreenSizeButton;
	[SerializeField]
	private GameObject m_ShadowNumButton;
	/// <summary>
	/// The working copy that the click handlers edit. PlayerPrefs and the other stores are written
	/// only by SaveSetting, except the three name-window fields, which are saved when that window
	/// returns.
	/// </summary>
	public OptionGraphicSettingWindow.GraphicSetting m_Setting;

	[SerializeField]
	private UIScrollBar m_ScrollBar;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_DispPersonNumLabel;
	[SerializeField]
	private UILabel m_DispDistanceLabel;
	[SerializeField]
	private UILabel m_DispNameLabel;
	[SerializeField]
	private UILabel m_DispStampLabel;
	[SerializeField]
	private UILabel m_ClearCacheLabel;
	[SerializeField]
	private UILabel m_DrawEffectLabel;
    [SerializeField]
    private UILabel m_DrawDmgEffLabel;
    [SerializeField]
    private UILabel m_DrawDamageLabel;
	[SerializeField]
	private UILabel m_PvAttackDrawDamageLabel;
    [SerializeField]
    private UILabel m_PetDispLabel;
    [SerializeField]
    private UILabel m_ScreenSizeLabel;
    [SerializeField]
    private UILabel m_ShadowNumLabel;

    [SerializeField]
	private UILabel m_DrawPersonNumButtonLabel;
	[SerializeField]
	private UILabel m_DrawDistanceButtonLabel;
	[SerializeField]
	private UILabel m_DrawNameButtonLabel;
	[SerializeField]
	private UILabel m_DrawStampButtonLabel;
	[SerializeField]
	private UILabel m_ClearCacheButtonLabel;
	[SerializeField]
	private UILabel m_DrawEffectButtonLabel;
    [SerializeField]
    private UILabel m_DrawDmgEffButtonLabel;
    [SerializeField]
    private UILabel m_DrawDamageButtonLabel;
	[SerializeField]
	private UILabel m_PvAttackDrawDamageButtonLabel;
    [SerializeField]
    private UILabel m_PetDispButtonLabel;
    [SerializeField]
    private UILabel m_ScreenSizeButtonLabel;
    [SerializeField]
    private UILabel m_ShadowNumBunntoLabel;

	/// <summary>
	/// These three keys are read with a default of -1. That lets LoadSetting tell a missing entry
	/// from a stored 0, which is a real value for OFF, PARTY and the first screen size.
	/// </summary>
	public static readonly string   GRA_PVATK_DAMAGE_DISP_PREFS_KEY = "OptionGraphicPvAtkDamageDisp";
	public static readonly string	GRA_PET_DISP_PREFS_KEY			= "OptionPetDisp";
	public static readonly string   GRA_SUMMON_DISP_PREFS_KEY       = "OptionSummonDisp";
	public static readonly string	GRA_SCREEN_SIZE_PREFS_KEY		= "OptionGraphicScreenSize";

	/// <summary>
	/// NONE is 0, which is what PlayerPrefs.GetInt returns for a missing key. LoadSetting and
	/// DefaultSetting therefore treat NONE as "never stored" and put in a real quality.
	/// </summary>
	public enum GraphicsQuality
	{
		NONE = 0,

		HIGHEST,
		HIGH,
		MIDDLE,
		LOW,

		CUSTOM
	}
	
    /// <summary>
    /// Starts at 1. The cycle in ClickDrawPersonNumButton wraps to 0, and that 0 is then replaced
    /// with LOW.
    /// </summary>
    public enum PersonNum
    {
        LOW = 1,
        MIDDLE,
        HIGH
    }
    /// <summary>
    /// NONE (0) has no caption, and the click cycle never stops on it.
    /// </summary>
    public enum DistanceNum
    {
        NONE = 0,
        SHORT = 1,
        MIDDLE,
        LONG
    }
    /// <summary>
    /// Starts at 1. Only the name sub-window changes it; this panel only stores and loads it.
    /// </summary>
    public enum NameNum
    {
        NON = 1,
        PARTY,
        ALL
    }
    /// <summary>
    /// Starts at 0, so the modulo wrap in ClickShadowNumButton lands straight on LOW.
    /// </summary>
    public enum ShadowNum
    {
        LOW = 0,
        MIDDLE,
        HIGH
    }
    /// <summary>
    /// The click cycle and LoadSetting never keep NON (0); both replace it with ALL.
    /// </summary>
    public enum EffectDraw
    {
        NON = 0,
        ALL,
        ME,
        PARTY
    }
    public enum DamageDraw
    {
        NON = 0,
        ALL,
        ME,
        PARTY
    }
    /// <summary>
    /// Stored as 0 or 1 under GRA_PVATK_DAMAGE_DISP_PREFS_KEY.
    /// </summary>
    public enum PvAttackDamageDisp
    {
        OFF = 0,
        ON,
    }
    /// <summary>
    /// The click cycle only alternates PARTY and ALL. NONE can still arrive from a stored value,
    /// and it then has no caption case.
    /// </summary>
    public enum PetDisp
    {
        PARTY = 0,
        ALL,
        NONE,
    }
    /// <summary>
    /// A value type, so passing m_Setting to a sub-window hands over a copy. Edits made there come
    /// back only through the fields the callback copies.
    /// </summary>
    public struct GraphicSetting
    {
        public GraphicsQuality gQuality;
		public GraphicsQualityDetailAccess.DetailElements gqCustomElements;
        public PersonNum personNum;
        public DistanceNum distance;
        public NameNum name;
        public bool stampDisp;
        public ShadowNum shadowNum;
        public EffectDraw effect;
        public bool dmgEffFlag;
        public DamageDraw damage;
		public PvAttackDamageDisp	PvAtkDamageDisp;
        public PetDisp petDisp;
		public ScreenResolution.ScreenSizeType screenSizeType;
		public bool myLifeBarAndNameEnable;
		public bool showLifeBarIconEnable;
    }

    /// <summary>
    /// Runs base.Awake first, then wires each button so its clicks come back to OnChildClick.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_DrawPersonNumButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawDistanceButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawNameButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawStampButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ClearCacheButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawEffectButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawDmgEffButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DrawDamageButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ScreenSizeButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ShadowNumButton.AddComponent<UiComponentControl>().panelControll = this;
		// The PvP damage and pet buttons have no GameObject fields, so each is reached as the
		// parent of its caption label.
		m_PvAttackDrawDamageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_PetDispButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // When the platform has no screen-size option, the button and its title label are
        // destroyed. All three references are nulled so that SetText, ClickScreenSizeButton,
        // ChangeDispObj and GetFocusObjList see null and skip them, because Destroy only takes
        // effect later in the frame.
        if (!ScreenResolution.IsEnableScreenSizeSetting())
        {
            Destroy(m_ScreenSizeButton);
            Destroy(m_ScreenSizeLabel.gameObject);
            m_ScreenSizeButton = null;
            m_ScreenSizeLabel = null;
            m_ScreenSizeButtonLabel = null;
        }
    }

    /// <summary>
    /// Sets the fixed title texts. Some come from the manager's m_TextDict by index, the rest from
    /// StringTable. It needs m_Mane to be set already.
    /// </summary>
    private void SetText()
    {
        m_TitleLabel.text = m_Mane.m_TextDict[8];
        m_DispPersonNumLabel.text = m_Mane.m_TextDict[13];
        m_DispNameLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_DRAW_NAME_ALL);
		m_DispStampLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_STAMP_DISP);
        m_DispDistanceLabel.text = m_Mane.m_TextDict[14];
        m_ClearCacheLabel.text = m_Mane.m_TextDict[57];
        m_DrawEffectLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_DRAW_SKILL);
        m_DrawDmgEffLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_DAMAGE_EFFECT);
        m_DrawDamageLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_DRAW_LANDING);
        m_PetDispLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_PET_SETTING);
        m_ShadowNumLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SHADOW_SETTING);
		m_PvAttackDrawDamageLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ATTACK_DAMAGE);

        // The label is null here if Awake removed the screen-size row.
        if (m_ScreenSizeLabel != null)
        {
            m_ScreenSizeLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SCREEN_SIZE);
        }
		// The name button's caption is fixed text set only here. ChangeDispObj does not change it,
		// because the name setting is edited in its own window.
		m_DrawNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_NAME_DRAW);
    }

	/// <summary>
	/// Start runs after Awake, so SetManager must have been called by then or SetText fails on
	/// m_Mane.
	/// </summary>
	void Start()
	{
		SetText();
	}

	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

    /// <summary>
    /// Clicks are dropped while the manager's IsUpdateTask is true. ClickClearCacheButton sets it
    /// for as long as its yes/no dialog is open.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (m_Mane.IsUpdateTask)
            return;

        OnClickTask(component);
    }

    /// <summary>
    /// Chooses a handler from the GameObject name, so the scene object names must match these
    /// strings exactly. A click on an object with any other name does nothing.
    /// </summary>
    private void OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "DrawPersonNumButton":
                ClickDrawPersonNumButton();
                break;

            case "DrawDistanceButton":
                ClickDrawDistanceButton();
                break;

            case "DrawNameButton":
                ClickDrawNameButton();
                break;

            case "DrawStampButton":
                ClickDrawStampButton();
                break;

            case "DrawClearCacheButton":
                ClickClearCacheButton();
                break;

            case "DrawEffectButton":
                ClickDrawEffectButton();
                break;

            case "DrawDamageEffectButton":
                ClickDrawDamageEffectButton();
                break;

            case "DrawDamageButton":
                ClickDrawDamageButton();
                break;

			case "DrawAtkDamageButton":
				ClickAttackDamageDraw();
				break;

            case "DrawPetButton":
                ClickPetDispButton();
                break;

            case "DrawScreenSizeButton":
                ClickScreenSizeButton();
                break;

            case "ShadowNumButton":
                ClickShadowNumButton();
                break;
        }
    }

    /// <summary>
    /// Hides the manager's two panels and opens the detail window with the current custom elements.
    /// The callback shows the panels again and stores the returned elements in m_Setting, so they
    /// are persisted only by a later SaveSetting.
    /// </summary>
    private void ClickLODDetailButton()
    {
        m_Mane.m_SelectCom.gameObject.SetActive(false);
        m_Mane.m_GraphicCom.gameObject.SetActive(false);
		OptionGraphicsQualityDetailSettingWindow.Create(
			(GraphicsQualityDetailAccess.DetailElements elements) =>
			{
				m_Mane.m_SelectCom.gameObject.SetActive(true);
				m_Mane.m_GraphicCom.gameObject.SetActive(true);
				m_Setting.gqCustomElements = elements;
			},
			m_Setting.gqCustomElements);
	}

    /// <summary>
    /// Steps through 1,2,3 with modulo HIGH+1 = 4. LOW(1) becomes MIDDLE(2), then HIGH(3); HIGH
    /// gives 4%4 = 0, which is mapped back to LOW. Text indices 18, 17 and 16 are the low, middle
    /// and high captions shared with the other three-level buttons.
    /// </summary>
    private void ClickDrawPersonNumButton()
    {
        m_Setting.personNum = (PersonNum)(((int)m_Setting.personNum + 1) % ((int)PersonNum.HIGH + 1));
        if (m_Setting.personNum == 0)
        {
            m_Setting.personNum = PersonNum.LOW;
        }
        switch (m_Setting.personNum)
		{
		case PersonNum.LOW:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[18];
			break;
		case PersonNum.MIDDLE:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[17];
			break;
		case PersonNum.HIGH:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[16];
			break;
		}
    }
    /// <summary>
    /// Same cycle over 1..3 with modulo 4: SHORT, MIDDLE, LONG, then 0 becomes SHORT again. A
    /// stored NONE(0) steps to SHORT on the first click.
    /// </summary>
    private void ClickDrawDistanceButton()
    {
        m_Setting.distance = (DistanceNum)(((int)m_Setting.distance + 1) % ((int)DistanceNum.LONG + 1));
        if (m_Setting.distance == 0)
        {
            m_Setting.distance = DistanceNum.SHORT;
        }
        switch (m_Setting.distance)
		{
		case DistanceNum.SHORT:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[18];
			break;
		case DistanceNum.MIDDLE:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[17];
			break;
		case DistanceNum.LONG:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[16];
			break;
		}
    }
	/// <summary>
	/// Opens the name display window with a copy of m_Setting and hides the manager's panels. On
	/// return it shows the panels, copies back only the two life-bar flags and the name mode, and
	/// calls the manager's SaveSetting_IconWindow right away instead of waiting for SaveSetting.
	/// </summary>
	private void ClickDrawNameButton()
	{
		m_Mane.m_SelectCom.gameObject.SetActive(false);
		m_Mane.m_GraphicCom.gameObject.SetActive(false);
		OptionNameDispSettingWindow.Create(
			(OptionGraphicSettingWindow.GraphicSetting setting) =>
			{
				m_Mane.m_SelectCom.gameObject.SetActive(true);
				m_Mane.m_GraphicCom.gameObject.SetActive(true);
				m_Setting.myLifeBarAndNameEnable	= setting.myLifeBarAndNameEnable;
				m_Setting.showLifeBarIconEnable		= setting.showLifeBarIconEnable;
				m_Setting.name						= setting.name;
				m_Mane.SaveSetting_IconWindow();
			},
			m_Setting);
	}
    /// <summary>
    /// A plain toggle. The caption comes from CheckDispUnDispLabel, meaning Display when true and
    /// Hide when false.
    /// </summary>
    public void ClickDrawStampButton()
    {
        m_Setting.stampDisp = !m_Setting.stampDisp;
        m_DrawStampButtonLabel.text = CheckDispUnDispLabel(m_Setting.stampDisp);
    }
    /// <summary>
    /// Modulo HIGH+1 = 3 over 0..2: LOW(0) becomes MIDDLE, then HIGH; HIGH gives 3%3 = 0, which is
    /// LOW. The caption helper is shared with ChangeDispObj.
    /// </summary>
    private void ClickShadowNumButton()
    {
        m_Setting.shadowNum = (ShadowNum)(((int)m_Setting.shadowNum + 1) % ((int)ShadowNum.HIGH + 1));
        if (m_Setting.shadowNum == 0)
        {
            m_Setting.shadowNum = ShadowNum.LOW;
        }
        ChangeShadowNumButtonLabel();
    }
    /// <summary>
    /// Values outside LOW..HIGH leave the caption unchanged.
    /// </summary>
    private void ChangeShadowNumButtonLabel()
    {
        switch (m_Setting.shadowNum)
        {
            case ShadowNum.LOW:
                m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[18];
                break;
            case ShadowNum.MIDDLE:
                m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[17];
                break;
            case ShadowNum.HIGH:
                m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[16];
                break;
        }
    }
    
    /// <summary>
    /// Modulo PARTY+1 = 4: ALL(1) becomes ME(2), then PARTY(3); PARTY gives 0, which is replaced
    /// with ALL, so NON never shows here. PARTY uses the OPT_SUPPORT_UNIFY caption.
    /// </summary>
    private void ClickDrawEffectButton()
    {
        m_Setting.effect = (EffectDraw)(((int)m_Setting.effect + 1) % ((int)EffectDraw.PARTY + 1));
        if (m_Setting.effect == 0)
        {
            m_Setting.effect = EffectDraw.ALL;
        }
        switch (m_Setting.effect)
        {
		case EffectDraw.ALL:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ALL);
			break;
		case EffectDraw.ME:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ONLY_MYSELF);
			break;
		case EffectDraw.PARTY:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SUPPORT_UNIFY);
			break;
        }
    }


    /// <summary>
    /// Flips the flag. Comparing it with a local true just passes the flag's own value to the
    /// caption helper.
    /// </summary>
    public void ClickDrawDamageEffectButton()
    {
        bool a = true;
        m_Setting.dmgEffFlag = !m_Setting.dmgEffFlag;
        m_DrawDmgEffButtonLabel.text = CheckDispUnDispLabel(m_Setting.dmgEffFlag == a);
    }

	/// <summary>
	/// The same cycle as ClickDrawEffectButton, ALL to ME to PARTY and back to ALL, with the same
	/// three captions.
	/// </summary>
	private void ClickDrawDamageButton()
    {
        m_Setting.damage = (DamageDraw)(((int)m_Setting.damage + 1) % ((int)DamageDraw.PARTY + 1));
        if (m_Setting.damage == 0)
        {
            m_Setting.damage = DamageDraw.ALL;
        }
        switch (m_Setting.damage)
        {
        case DamageDraw.ALL:
            m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ALL);
			break;
        case DamageDraw.ME:
            m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ONLY_MYSELF);
			break;
        case DamageDraw.PARTY:
            m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SUPPORT_UNIFY);
			break;
        }
    }

	/// <summary>
	/// Modulo ON+1 = 2: OFF(0) becomes ON(1), and ON gives 2%2 = 0, which is OFF. The zero check
	/// therefore keeps OFF.
	/// </summary>
	private void ClickAttackDamageDraw()
	{
		m_Setting.PvAtkDamageDisp = (PvAttackDamageDisp)(((int)m_Setting.PvAtkDamageDisp + 1) % ((int)PvAttackDamageDisp.ON + 1));
		if (m_Setting.PvAtkDamageDisp == 0)
		{
			m_Setting.PvAtkDamageDisp = PvAttackDamageDisp.OFF;
		}

		m_PvAttackDrawDamageButtonLabel.text = CheckDispUnDispLabel(m_Setting.PvAtkDamageDisp == PvAttackDamageDisp.ON);
	}

    /// <summary>
    /// Modulo ALL+1 = 2 alternates PARTY(0) and ALL(1). A stored NONE(2) gives (2+1)%2 = 1, so the
    /// first click moves it to ALL.
    /// </summary>
    private void ClickPetDispButton()
    {
        m_Setting.petDisp = (PetDisp)(((int)m_Setting.petDisp + 1) % ((int)PetDisp.ALL + 1));
        switch (m_Setting.petDisp)
        {
            case PetDisp.PARTY:
                m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_PET_PARTY);
                break;

            case PetDisp.ALL:
                m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_PET_ALL);
                break;
        }
    }

    private void ClickScreenSizeButton()
    {
        // The literal 3 cycles the raw value 0, 1, 2, 0. The value still changes when the caption
        // label has been removed.
        m_Setting.screenSizeType = (ScreenResolution.ScreenSizeType)(((int)m_Setting.screenSizeType + 1) % 3);
        if (m_ScreenSizeButtonLabel != null)
        {
            switch (m_Setting.screenSizeType)
            {
                case ScreenResolution.ScreenSizeType.SMALL:
                    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[18];
                    break;
                case ScreenResolution.ScreenSizeType.DEFAULT:
                    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[17];
                    break;
                case ScreenResolution.ScreenSizeType.LARGE:
                    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[16];
                    break;
            }
        }
    }

	/// <summary>
	/// Sets IsUpdateTask so OnChildClick ignores further clicks while the dialog is open, and the
	/// callback clears it whatever the answer. Only a yes starts AppQuitAfterCacheDelete, and that
	/// runs on this component, not on CommonUtilBase.
	/// </summary>
	private void ClickClearCacheButton() {
		m_Mane.IsUpdateTask = true;
		CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(
			(_yes) => {
				m_Mane.IsUpdateTask = false;
				if (_yes) {
					StartCoroutine(CommonUtil.AppQuitAfterCacheDelete());
				}
			},
			string.Empty,
			m_Mane.m_TextDict[58],
			StringTable.GetStringTable(StringTable.TableData.COMMON_NO),
			StringTable.GetStringTable(StringTable.TableData.COMMON_YES)));
	}

    /// <summary>
    /// Turns off the BoxCollider on only the person-count, distance and name buttons, so those
    /// three stop taking clicks until ButtonOn. Each of them must have a BoxCollider.
    /// </summary>
    public void ButtonOff()
    {
        m_DrawPersonNumButton.GetComponent<BoxCollider>().enabled = false;
        m_DrawDistanceButton.GetComponent<BoxCollider>().enabled = false;
        m_DrawNameButton.GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Undoes ButtonOff for the same three buttons.
    /// </summary>
    public void ButtonOn()
    {
        m_DrawPersonNumButton.GetComponent<BoxCollider>().enabled = true;
        m_DrawDistanceButton.GetComponent<BoxCollider>().enabled = true;
        m_DrawNameButton.GetComponent<BoxCollider>().enabled = true;
    }

	/// <summary>
	/// Resets the working copy and redraws the captions. Nothing is persisted until SaveSetting is
	/// called.
	/// </summary>
	public void DefaultSetting()
	{
		m_Setting.personNum = PersonNum.MIDDLE;
		m_Setting.screenSizeType = ScreenResolution.GetDefaultScreenSizeType();
		m_Setting.distance = DistanceNum.SHORT;
		m_Setting.name = NameNum.ALL;
        m_Setting.stampDisp = true;
		m_Setting.effect = EffectDraw.ALL;
        m_Setting.dmgEffFlag = true;
		m_Setting.damage = DamageDraw.ME;
        m_Setting.shadowNum = ShadowNum.LOW;

        // Quality is read from storage, not reset. A missing key reads 0 (NONE), so HIGH is
        // written back right away, whereas LoadSetting writes HIGHEST in the same case.
        m_Setting.gQuality = (GraphicsQuality)PlayerPrefs.GetInt("OptionGraphicQuality");
        if (m_Setting.gQuality == GraphicsQuality.NONE)
        {
			m_Setting.gQuality = GraphicsQuality.HIGH;
			PlayerPrefs.SetInt("OptionGraphicQuality", (int)m_Setting.gQuality);
		}
		// The custom detail elements are reset to SceneManager's default set, not to the stored
		// custom set.
		m_Setting.gqCustomElements = SceneManager.inst.GQAccess_Default;

		// The clear-cache caption is set only here, so it shows text 59 only after DefaultSetting
		// has run.
		m_ClearCacheButtonLabel.text = m_Mane.m_TextDict[59];

        m_Setting.PvAtkDamageDisp = PvAttackDamageDisp.ON;
		m_Setting.petDisp = PetDisp.PARTY;
		m_Setting.myLifeBarAndNameEnable = true;
		m_Setting.showLifeBarIconEnable = true;
		// Redraws every cycling caption to match the reset values.
		ChangeDispObj();
	}

    /// <summary>
    /// Rewrites each cycling caption from m_Setting. This is needed after LoadSetting, which
    /// touches no labels. A value outside a switch's cases keeps the old caption: for example, a
    /// missing "OptionGraphicPersonNum" loads as 0, matches no case, and the previous text stays.
    /// </summary>
    public void ChangeDispObj()
    {
        bool g = true;

        switch (m_Setting.personNum)
		{
        case PersonNum.LOW:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[18];
			break;
		case PersonNum.MIDDLE:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[17];
			break;
		case PersonNum.HIGH:
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[16];
			break;
		}
		switch (m_Setting.distance)
		{
		case DistanceNum.SHORT:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[18];
			break;
		case DistanceNum.MIDDLE:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[17];
			break;
		case DistanceNum.LONG:
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[16];
			break;
		}
		switch (m_Setting.effect)
		{
		case EffectDraw.ALL:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ALL);
			break;
		case EffectDraw.ME:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ONLY_MYSELF);
			break;
		case EffectDraw.PARTY:
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SUPPORT_UNIFY);
			break;
		}
		// The local true gives the same result as passing dmgEffFlag directly.
		m_DrawDmgEffButtonLabel.text = CheckDispUnDispLabel(m_Setting.dmgEffFlag == g);
		switch (m_Setting.damage)
		{
		case DamageDraw.ALL:
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ALL);
			break;
		case DamageDraw.ME:
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_ONLY_MYSELF);
			break;
		case DamageDraw.PARTY:
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_SUPPORT_UNIFY);
			break;
		}
		m_PvAttackDrawDamageButtonLabel.text = CheckDispUnDispLabel(m_Setting.PvAtkDamageDisp == PvAttackDamageDisp.ON);
		
		// PetDisp.NONE has no case, so a stored NONE leaves the previous caption.
		switch (m_Setting.petDisp)
        {
            case PetDisp.PARTY:
                m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_PET_PARTY);
                break;

            case PetDisp.ALL:
                m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPT_PET_ALL);
                break;
        }

        // Skipped when Awake removed the screen-size row.
        if (m_ScreenSizeButtonLabel != null)
        {
            switch (m_Setting.screenSizeType)
            {
			    case ScreenResolution.ScreenSizeType.SMALL:
				    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[18];
				    break;
			    case ScreenResolution.ScreenSizeType.DEFAULT:
				    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[17];
				    break;
			    case ScreenResolution.ScreenSizeType.LARGE:
				    m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[16];
				    break;
            }
        }

		m_DrawStampButtonLabel.text = CheckDispUnDispLabel(m_Setting.stampDisp);
        ChangeShadowNumButtonLabel();
    }

    /// <summary>
    /// Fills m_Setting from PlayerPrefs and other stores without touching any label, so
    /// ChangeDispObj is needed afterwards. Person count, distance, name and shadow are cast as
    /// read, so a missing key gives 0, and for the enums that start at 1 that 0 has no name.
    /// </summary>
    public void LoadSetting()
    {
        m_Setting.personNum = (PersonNum)PlayerPrefs.GetInt("OptionGraphicPersonNum");
        m_Setting.distance = (DistanceNum)PlayerPrefs.GetInt("OptionGraphicDistance");
        m_Setting.name = (NameNum)PlayerPrefs.GetInt("OptionGraphicName");
        m_Setting.stampDisp = GameSystem.inst.stampUserData.stampDispEnable;
        m_Setting.shadowNum = (ShadowNum)PlayerPrefs.GetInt("OptionGraphicShadowNum");
        
        // A missing quality key reads 0 (NONE). HIGHEST is then stored at once, so later reads
        // find a real value.
        m_Setting.gQuality = (GraphicsQuality)PlayerPrefs.GetInt("OptionGraphicQuality");
        if (m_Setting.gQuality == GraphicsQuality.NONE)
        {
            m_Setting.gQuality = GraphicsQuality.HIGHEST;
            PlayerPrefs.SetInt("OptionGraphicQuality", (int)m_Setting.gQuality);
        }
        m_Setting.gqCustomElements = SceneManager.inst.GQAccess_Custom;

        // A missing or 0 effect becomes ALL and is written back, as with damage below. A stored
        // NON is replaced in the same way.
        m_Setting.effect = (EffectDraw)PlayerPrefs.GetInt("OptionGraphicEffect");
        if (m_Setting.effect == 0)
        {
            m_Setting.effect = EffectDraw.ALL;
            PlayerPrefs.SetInt("OptionGraphicEffect", (int)m_Setting.effect);
        }

        // The default of 1 makes the damage effect start on when the key was never saved.
        m_Setting.dmgEffFlag = PlayerPrefs.GetInt("OptionDamageEffect", 1) == 1 ? true : false;

        m_Setting.damage = (DamageDraw)PlayerPrefs.GetInt("OptionGraphicDamage");
        if (m_Setting.damage == 0)
        {
            m_Setting.damage = DamageDraw.ALL;
            PlayerPrefs.SetInt("OptionGraphicDamage", (int)m_Setting.damage);
        }

		// A default of -1 marks a missing key, because 0 (OFF) is a valid stored value. Missing
		// means OFF, while DefaultSetting uses ON.
		int keyVal = PlayerPrefs.GetInt(GRA_PVATK_DAMAGE_DISP_PREFS_KEY, -1);
		if (keyVal < 0)
		{
			m_Setting.PvAtkDamageDisp = PvAttackDamageDisp.OFF;
		}
		else
		{
			m_Setting.PvAtkDamageDisp = (PvAttackDamageDisp)keyVal;
		}

        keyVal = PlayerPrefs.GetInt(GRA_PET_DISP_PREFS_KEY, -1);
        if (keyVal < 0)
        {
            m_Setting.petDisp = PetDisp.PARTY;
        }
        else
        {
            m_Setting.petDisp = (PetDisp)keyVal;
        }

		// A missing key falls back to ScreenResolution's default size. A stored value is cast
		// without a range check.
		keyVal = PlayerPrefs.GetInt(GRA_SCREEN_SIZE_PREFS_KEY, -1);
		if (keyVal < 0)
		{
			m_Setting.screenSizeType = ScreenResolution.GetDefaultScreenSizeType();
		}
		else
		{
			m_Setting.screenSizeType = (ScreenResolution.ScreenSizeType)keyVal;
		}

		// The two life-bar flags are read through CommonApi helpers, although SaveSetting writes
		// them with PlayerPrefs directly.
		m_Setting.myLifeBarAndNameEnable = CommonApi.LoadMyLifeBarEnable();
		m_Setting.showLifeBarIconEnable = CommonApi.LoadLifeBarIconEnable();
	}

    /// <summary>
    /// Writes every field of m_Setting. Most go to PlayerPrefs, the stamp flag goes to
    /// stampUserData and the custom detail elements go to SceneManager.
    /// </summary>
    public void SaveSetting()
    {
        PlayerPrefs.SetInt("OptionGraphicPersonNum", (int)m_Setting.personNum);
        PlayerPrefs.SetInt("OptionGraphicDistance", (int)m_Setting.distance);
        PlayerPrefs.SetInt("OptionGraphicName", (int)m_Setting.name);
        GameSystem.inst.stampUserData.SetStampSetting(m_Setting.stampDisp);
        PlayerPrefs.SetInt("OptionGraphicQuality", (int)m_Setting.gQuality);
        SceneManager.inst.GQAccess_Custom = m_Setting.gqCustomElements;
        PlayerPrefs.SetInt("OptionGraphicEffect", (int)m_Setting.effect);
        PlayerPrefs.SetInt("OptionDamageEffect", m_Setting.dmgEffFlag ? 1 : 0);
        PlayerPrefs.SetInt("OptionGraphicDamage", (int)m_Setting.damage);
        PlayerPrefs.SetInt("OptionGraphicShadowNum", (int)m_Setting.shadowNum);

		PlayerPrefs.SetInt(GRA_PVATK_DAMAGE_DISP_PREFS_KEY, (int)m_Setting.PvAtkDamageDisp);
        PlayerPrefs.SetInt(GRA_PET_DISP_PREFS_KEY,          (int)m_Setting.petDisp);
		PlayerPrefs.SetInt(GRA_SCREEN_SIZE_PREFS_KEY,       (int)m_Setting.screenSizeType);
		PlayerPrefs.SetInt("OptionControlMyLifeBarAndNameEnable",	m_Setting.myLifeBarAndNameEnable ? 1 : 0);
		PlayerPrefs.SetInt("OptionControlLifeBarIconEnbale",		m_Setting.showLifeBarIconEnable	? 1 : 0);

        // Looks up the "ShadowNumLimit" constant and parses the entry at index shadowNum into the
        // live limit. For example, MIDDLE(1) uses ce.value[1], and HIGH needs an entry at index 2.
        // If the constant is absent the limit is left as it was, and a non-numeric entry makes
        // int.Parse throw.
        ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShadowNumLimit");
        if(ce != null)
        {
            FieldPlayerManager.inst.SHADOW_NUM_LIMIT = int.Parse(ce.value[(int)m_Setting.shadowNum]);
        }
    }

	/// <summary>
	/// Builds a new list on each call, in a fixed order, starting with the screen-size button when
	/// it exists. That gives eleven entries, or ten without it. The PvP damage and pet entries are
	/// the parents of their caption labels, and the stamp button is not in the list.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> _list = new List<GameObject>();
		if (m_ScreenSizeButton != null)
        {
            _list.Add(m_ScreenSizeButton);
		}
		_list.Add(m_DrawPersonNumButton);
		_list.Add(m_DrawDistanceButton);
		_list.Add(m_DrawNameButton);
		_list.Add(m_ShadowNumButton);
		_list.Add(m_DrawEffectButton);
		_list.Add(m_DrawDmgEffButton);
		_list.Add(m_DrawDamageButton);
		_list.Add(m_PvAttackDrawDamageButtonLabel.transform.parent.gameObject);
		_list.Add(m_PetDispButtonLabel.transform.parent.gameObject);
		_list.Add(m_ClearCacheButton);
		return _list;
	}

    /// <summary>
    /// Returns the ON or OFF string from StringTable.
    /// </summary>
    public static string CheckOnOffLabel(bool isOn)
    {
        return isOn ? StringTable.GetStringTable(StringTable.TableData.OPT_ON) : StringTable.GetStringTable(StringTable.TableData.OPT_OFF);
    }

    /// <summary>
    /// Returns the Display or Hide string from StringTable. It is the caption for every two-state
    /// button on this panel.
    /// </summary>
    public static string CheckDispUnDispLabel(bool isDisp)
    {
        return isDisp ? StringTable.GetStringTable(StringTable.TableData.OPT_DISPLAY) : StringTable.GetStringTable(StringTable.TableData.OPT_HIDE);
    }

}
