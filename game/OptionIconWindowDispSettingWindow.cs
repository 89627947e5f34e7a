/*
 * Shows on/off toggles for five on-screen icons and panels and returns the edited ControlSetting
 * through a callback. Create builds the window from its prefab and stores the callback and the
 * incoming setting. Awake hooks the buttons to this panel and fills in the fixed texts; Start
 * draws each current state and sets focus. A toggle click flips one flag in setting and redraws
 * only its own label through OptionControlSettingWindow.CheckDispUnDispLabel. Closing, by button
 * or back key, passes setting to the callback and destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*****************************************
 OptionIconWindowDispSettingWindow
 概要:画面表示設定
 *****************************************/

public class OptionIconWindowDispSettingWindow : UiPanelControl
{
    [SerializeField] UILabel windowTitleLabel;
    [SerializeField] UILabel dispChangeEmotionIconLabel;
    [SerializeField] UILabel dispChangeEmotionIconButtonLabel;
    [SerializeField] UILabel dispQuestProgressLabel;
    [SerializeField] UILabel dispQuestProgressButtonLabel;
    [SerializeField] UILabel dispCheckQuestIconLabel;
    [SerializeField] UILabel dispCheckQuestIconButtonLabel;
    [SerializeField] UILabel dispReturnIconLabel;
    [SerializeField] UILabel dispReturnIconButtonLabel;
    [SerializeField] UILabel dispRescueBoardLabel;
    [SerializeField] UILabel dispRescueBoardButtonLabel;
    [SerializeField] UILabel closeButtonLabel;
    [SerializeField] GameObject dispChangeEmotionIconButton;
    [SerializeField] GameObject dispQuestProgressButton;
    [SerializeField] GameObject dispCheckQuestIconButton;
    [SerializeField] GameObject dispReturnIconButton;
    [SerializeField] GameObject dispRescueBoardButton;
    [SerializeField] GameObject closeButton;

    /// <summary>
    /// Working setting: the toggles edit it and ClickCloseButton hands it to result.
    /// </summary>
    OptionControlSettingWindow.ControlSetting setting;


    // コールバック
    private Action< OptionControlSettingWindow.ControlSetting> result;

    /// <summary>
    /// ウインドウの生成
    /// </summary>
    /// <param name="result"></param>
    /// <param name="setting"></param>
    /// <returns></returns>
    public static OptionIconWindowDispSettingWindow Create(Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting setting)
    {
        // The fields are assigned after CreateUi returns, which is why setting is first read in
        // Start rather than Awake.
        OptionIconWindowDispSettingWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OptionWindow/OptionIconWindowDispSettingWindow").GetComponent<OptionIconWindowDispSettingWindow>();

        window.result = result;
        window.setting = setting;

        return window;
    }


    // ゲームオブジェクト生成されるタイミングで呼ばれる
    protected override void Awake()
    {
        base.Awake();

        // Each button gets a UiComponentControl whose panelControll is this window; OnChildClick
        // tells them apart by GameObject name.
        this.closeButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispChangeEmotionIconButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispCheckQuestIconButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispQuestProgressButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispReturnIconButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispRescueBoardButton.AddComponent<UiComponentControl>().panelControll = this;

        // Only the item names and close text are fixed here. The on/off texts depend on setting
        // and are drawn in Start.
        this.windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_TITLE);
        this.dispChangeEmotionIconLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_EMOTION);
        this.dispCheckQuestIconLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_QUEST_CHECK);
        this.dispQuestProgressLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_QUEST_PROGRESS);
        this.dispReturnIconLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_RETURN);
        this.dispRescueBoardLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_DISP_RESCUE_BOARD);
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
    }

    // 初回時に呼ばれる
    void Start()
    {
        ChangeDispObj();
        SetFocus();

        // In the shortcut manager's Emotion mode, the emotion-icon toggle is greyed and its
        // collider turned off, so it can't be clicked. Its label still shows the stored value.
        if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
        {
            dispChangeEmotionIconButtonLabel.color = Color.gray;
            dispChangeEmotionIconButton.GetComponentInChildren<UISprite>().color = Color.gray;
            dispChangeEmotionIconButton.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// 画面表示物を切り替える
    /// </summary>
    private void ChangeDispObj()
    {
        dispChangeEmotionIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showEmoIcon);
        dispQuestProgressButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.questInfoDispEnable);
        dispCheckQuestIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showQuestIcon);
        dispReturnIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showHomeReturnIcon);
        dispRescueBoardButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showRescueBoardButton);
    }

    /// <summary>
    /// 子オブジェクトがクリックされた際に呼ばれるメソッド
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Names must match the prefab's object names exactly; an unmatched name falls to default
        // and does nothing.
        switch (component.name)
        {
            case "CloseButton":
                ClickCloseButton();
                break;

            case "DispChangeEmotionIconButton":
                ClickDispChangeEmotionIconButton();
                break;

            case "DispQuestProgressButton":
                ClickDispQuestProgressButton();
                break;

            case "DispCheckQuestIconButton":
                ClickDispCheckQuestIconButton();
                break;

            case "DispReturnIconButton":
                ClickDispReturnIconButton();
                break;
            case "RescueBoardButton":
                ClickRescueBoardButton();
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 終了ボタンをクリックした際に呼ばれる処理
    /// </summary>
    private void ClickCloseButton()
    {
        // Without a callback the window closes and the edits are discarded.
        if (result != null)
        {
            // リザルトを読んでウインドウにセットする
            result(setting);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 感情アイコン表示ボタンをクリック
    /// </summary>
    private void ClickDispChangeEmotionIconButton()
    {
        setting.showEmoIcon = !setting.showEmoIcon;
        dispChangeEmotionIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showEmoIcon);
    }


    /// <summary>
    /// クエスト進行表示ボタンをクリック
    /// </summary>
    private void ClickDispQuestProgressButton()
    {
        // Writes 1 to the INFO_PANEL_DISP preference on every click, whatever the flag becomes
        // after the toggle below.
        PlayerPrefs.SetInt("INFO_PANEL_DISP", 1);
        setting.questInfoDispEnable = !setting.questInfoDispEnable;
        dispQuestProgressButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.questInfoDispEnable);
    }


    /// <summary>
    /// クエストアイコン表示ボタンをクリック
    /// </summary>
    private void ClickDispCheckQuestIconButton()
    {
        setting.showQuestIcon = !setting.showQuestIcon;
        dispCheckQuestIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showQuestIcon);
    }


    /// <summary>
    /// 帰還アイコン表示ボタンをクリック
    /// </summary>
    private void ClickDispReturnIconButton()
    {
        setting.showHomeReturnIcon = !setting.showHomeReturnIcon;
        dispReturnIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showHomeReturnIcon);
    }

    /// <summary>
    /// 救援依頼掲示板ボタンの表示・非表示の設定をクリック
    /// </summary>
    private void ClickRescueBoardButton()
    {
        setting.showRescueBoardButton = !setting.showRescueBoardButton;
        dispRescueBoardButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.showRescueBoardButton);
    }


    /// <summary>
    /// The back key closes the same way as the close button, reporting setting first.
    /// </summary>
    public override void OnBackKey()
    {
        ClickCloseButton();
    }

    /// <summary>
    ///  デフォルトのフォーカスの位置をセットする
    /// </summary>
    void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL_2AXIS, this.gameObject);
    }


    /// <summary>
    /// フォーカスを持たせるオブジェクトのリストを返す
    /// </summary>
    /// <returns></returns>
    GameObject[] GetFocusObjList()
    {
        // Focus order: emotion, return, quest check, quest progress, rescue board, then close.
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.Add(dispChangeEmotionIconButton);
        focusObjList.Add(dispReturnIconButton);
        focusObjList.Add(dispCheckQuestIconButton);
        focusObjList.Add(dispQuestProgressButton);
        focusObjList.Add(dispRescueBoardButton);
        focusObjList.Add(this.closeButton);

        return focusObjList.ToArray();
    }
}
