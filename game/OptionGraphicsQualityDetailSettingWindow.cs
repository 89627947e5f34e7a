/*
 * Shows a window for choosing a quality level for each of five graphics detail items, then hands
 * the edited set back through a callback. Create builds the window from its UI prefab path and
 * stores the callback and the starting DetailElements. Start then fills in the item names and
 * current levels, hooks every button to this panel and sets the focus order. An item click steps
 * that item's level with GetNextCategory and redraws only its own button with GetButtonText. The
 * return button and the back key both pass m_Elements to the callback and destroy the window, so
 * edits reach the caller only on close.
 */
using static GraphicsQualityDetailAccess;
using System;
using System.Collections.Generic;
using UnityEngine;

/*****************************************
 OptionGraphicsQualityDetailSettingWindow
 概要:グラフィック品質の詳細設定
 *****************************************/

public class OptionGraphicsQualityDetailSettingWindow : UiPanelControl
{

    /// <summary>
    /// Prefab-wired references: each detail item has a button object plus a Labels pair, one label
    /// for the item name and one for the button's current level.
    /// </summary>
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] GameObject m_PlayerButton;
    [SerializeField] Labels m_PlayerLabels;
    [SerializeField] GameObject m_OPCButton;
    [SerializeField] Labels m_OPCLabels;
    [SerializeField] GameObject m_MapButton;
    [SerializeField] Labels m_MapLabels;
    [SerializeField] GameObject m_MonsterButton;
    [SerializeField] Labels m_MonsterLabels;
    [SerializeField] GameObject m_ImageButton;
    [SerializeField] Labels m_ImageLabels;
    [SerializeField] GameObject m_ReturnButton;
    [SerializeField] UILabel m_ReturnButtonLabel;

    /// <summary>
    /// Working levels being edited: set by Create, changed by the click handlers and passed to
    /// m_Result when the window closes.
    /// </summary>
    DetailElements m_Elements;

    [Serializable]
    public struct Labels
    {
        public UILabel name;
        public UILabel button;
    }

    /// <summary>コールバック</summary>
    private Action<DetailElements> m_Result { get; set; }

    /// <summary>
    /// Tells GetNextCategory which item was pressed, so it can apply that item's cycling rule.
    /// </summary>
    private enum BUTTON_ELEMENTS
    {
        PLAYER,
        OPC,
        MAP,
        MONSTER,
        IMAGE
    }

    /// <summary>
    /// Returns the window's GameObject rather than the component. The callback and starting levels
    /// are assigned only after CreateUi returns, so the code that reads them runs from Start rather
    /// than Awake.
    /// </summary>
    public static GameObject Create(Action<DetailElements> result, DetailElements elements)
    {
        var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OptionWindow/OptionGraphicsQualityDetailSettingWindow").GetComponent<OptionGraphicsQualityDetailSettingWindow>();
        window.m_Result = result;
        window.m_Elements = elements;
        return window.gameObject;
    }

    protected override void Awake()
    {
        base.Awake();
    }

	/// <summary>
	/// All setup happens here rather than in Awake because m_Elements and m_Result are assigned by
	/// Create after the object exists.
	/// </summary>
	void Start()
	{
        SetTexts();
        SetButtonTexts();
        AddButtonPanelControl();
        SetFocus();
	}

    /// <summary>
    /// 文字列テーブルから項目名を取得、設定する
    /// </summary>
    void SetTexts()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_TITLE);
        m_PlayerLabels.name.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_PLAYER);
        m_OPCLabels.name.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_OPC);
        m_MapLabels.name.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_MAP);
        m_MonsterLabels.name.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_MONSTER);
        m_ImageLabels.name.text = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_DETAIL_IMAGE);
    }

    /// <summary>
    /// 現在の設定に対応した文字列テーブルを
    /// 各ボタンに設定する
    /// </summary>
    void SetButtonTexts()
    {
        m_PlayerLabels.button.text = GetButtonText(m_Elements.player);
        m_OPCLabels.button.text = GetButtonText(m_Elements.opc);
        m_MapLabels.button.text = GetButtonText(m_Elements.map);
        m_MonsterLabels.button.text = GetButtonText(m_Elements.monster);
        m_ImageLabels.button.text = GetButtonText(m_Elements.image);
        // The return button shows the shared back text, not a quality level.
        m_ReturnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
    }

    /// <summary>
    /// Attaches a UiComponentControl to each of the six buttons with this panel as its
    /// panelControll; OnChildClick then tells the buttons apart by object name.
    /// </summary>
    void AddButtonPanelControl()
    {
        m_PlayerButton.AddComponent<UiComponentControl>().panelControll = this;
        m_OPCButton.AddComponent<UiComponentControl>().panelControll = this;
        m_MapButton.AddComponent<UiComponentControl>().panelControll = this;
        m_MonsterButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ImageButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ReturnButton.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// Dispatch is by GameObject name, so the prefab's button names must match these strings
    /// exactly. Any other name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "PlayerButton":
                ClickPlayerButton();
                break;
            case "OPCButton":
                ClickOPCButton();
                break;
            case "MapButton":
                ClickMapButton();
                break;
            case "MonsterButton":
                ClickMonsterButton();
                break;
            case "ImageButton":
                ClickImageButton();
                break;
            case "ReturnButton":
                ClickReturnButton();
                break;
        }
    }

    /// <summary>
    /// The back key acts like the return button: it reports the levels and closes.
    /// </summary>
    public override void OnBackKey()
    {
        ClickReturnButton();
    }


    /// <summary>
    /// "プレイヤー"ボタンがクリックされた
    /// </summary>
    void ClickPlayerButton()
    {
        // The level is updated before the label, so the button always shows the value that will be
        // returned.
        m_Elements.player = this.GetNextCategory(BUTTON_ELEMENTS.PLAYER, m_Elements.player);
        m_PlayerLabels.button.text = GetButtonText(m_Elements.player);
    }

    /// <summary>
    /// "視界に入っているプレイヤー"ボタンがクリックされた
    /// </summary>
    void ClickOPCButton()
    {
        m_Elements.opc = GetNextCategory(BUTTON_ELEMENTS.OPC, m_Elements.opc);
        m_OPCLabels.button.text = GetButtonText(m_Elements.opc);
    }

    /// <summary>
    /// "マップ"ボタンがクリックされた
    /// </summary>
    void ClickMapButton()
    {
        m_Elements.map = GetNextCategory(BUTTON_ELEMENTS.MAP, m_Elements.map);
        m_MapLabels.button.text = GetButtonText(m_Elements.map);
    }

    /// <summary>
    /// "モンスター"ボタンがクリックされた
    /// </summary>
    void ClickMonsterButton()
    {
        m_Elements.monster = GetNextCategory(BUTTON_ELEMENTS.MONSTER, m_Elements.monster);
        m_MonsterLabels.button.text = GetButtonText(m_Elements.monster);
    }

    /// <summary>
    /// "背景"ボタンがクリックされた
    /// </summary>
    void ClickImageButton()
    {
        m_Elements.image = GetNextCategory(BUTTON_ELEMENTS.IMAGE, m_Elements.image);
        m_ImageLabels.button.text = GetButtonText(m_Elements.image);
    }

    /// <summary>
    /// "もどる"ボタンがクリックされた
    /// </summary>
    void ClickReturnButton()
    {
        // With no callback the window still closes and the edits are dropped.
        if (m_Result != null)
        {
            // リザルトを呼び出し
            m_Result(m_Elements);
        }
        Destroy(this.gameObject);
    }


    /// <summary>
    /// 現在の設定から次のステップの設定を取得する
    /// </summary>
    /// <param name="elements"></param>
    /// <param name="category"></param>
    /// <returns></returns>
    DETAIL_CATEGORY GetNextCategory(BUTTON_ELEMENTS elements, DETAIL_CATEGORY category)
    {
        // Starts from the current value, so a button value not listed in the switch returns the
        // category unchanged.
        DETAIL_CATEGORY label = category;
        // 押されたボタンが
        switch (elements)
        {
            // Player, map, monster and image use one rule: HIGHEST and LOW swap, and any other
            // level such as HIGH or MIDDLE jumps to HIGHEST. For example, starting at MIDDLE:
            // MIDDLE → HIGHEST → LOW → HIGHEST.
            case BUTTON_ELEMENTS.PLAYER:
                // プレイヤーボタン
                switch (category)
                {
                    case DETAIL_CATEGORY.HIGHEST:
                        label = DETAIL_CATEGORY.LOW;
                        break;
                    case DETAIL_CATEGORY.LOW:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                    default:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                }
                break;
            // Only OPC walks through every member. The integer value goes up by one and wraps at
            // the member count. With four members, value 3 gives (3 + 1) % 4 = 0, so the last
            // level leads back to the member whose value is 0.
            case BUTTON_ELEMENTS.OPC:
                // opcボタン
                var maxValue = Enum.GetValues(typeof(DETAIL_CATEGORY)).Length;
                label = (DETAIL_CATEGORY)(((int)category + 1) % (maxValue));
                break;
            case BUTTON_ELEMENTS.MAP:
                // マップボタン
                switch (category)
                {
                    case DETAIL_CATEGORY.HIGHEST:
                        label = DETAIL_CATEGORY.LOW;
                        break;
                    case DETAIL_CATEGORY.LOW:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                    default:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                }
                break;
            case BUTTON_ELEMENTS.MONSTER:
                // モンスターボタン
                switch (category)
                {
                    case DETAIL_CATEGORY.HIGHEST:
                        label = DETAIL_CATEGORY.LOW;
                        break;
                    case DETAIL_CATEGORY.LOW:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                    default:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                }
                break;
            case BUTTON_ELEMENTS.IMAGE:
                // 背景ボタン
                switch (category)
                {
                    case DETAIL_CATEGORY.HIGHEST:
                        label = DETAIL_CATEGORY.LOW;
                        break;
                    case DETAIL_CATEGORY.LOW:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                    default:
                        label = DETAIL_CATEGORY.HIGHEST;
                        break;
                }
                break;
        }
        return label;
    }


    /// <summary>
    /// 引数で指定した詳細設定の品質文字列を取得
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    string GetButtonText(DETAIL_CATEGORY category)
    {
        // Any value outside the four listed levels returns an empty string and leaves the button
        // blank.
        string name = string.Empty;

        switch (category)
        {
            case DETAIL_CATEGORY.HIGHEST:
                name = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_QUALITY_HIGHEST);
                break;

            case DETAIL_CATEGORY.HIGH:
                name = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_QUALITY_HIGH);
                break;

            case DETAIL_CATEGORY.MIDDLE:
                name = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_QUALITY_MIDDLE);
                break;

            case DETAIL_CATEGORY.LOW:
                name = StringTable.GetStringTable(StringTable.TableData.GRAPHICS_QUALITY_LOW);
                break;
        }

        return name;
    }


    /// <summary>
    ///  デフォルトのフォーカスの位置をセットする
    /// </summary>
    void SetFocus()
    {
        // The list goes to CreateAndSetFocus as an array, in the order five item buttons, then
        // return.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL_2AXIS, gameObject);
    }


    /// <summary>
    /// フォーカスを持たせるオブジェクトのリストを返す
    /// </summary>
    /// <returns></returns>
    List<GameObject> GetFocusObjList()
    {
        var focusObjList = new List<GameObject>();
        focusObjList.Add(m_PlayerButton);
        focusObjList.Add(m_OPCButton);
        focusObjList.Add(m_MapButton);
        focusObjList.Add(m_MonsterButton);
        focusObjList.Add(m_ImageButton);
        focusObjList.Add(m_ReturnButton);

        return focusObjList;
    }
}
