/*
 * Lets the player choose how three items are drawn: their own HP bar with name, their own icon,
 * and other characters' names. The edited GraphicSetting goes back through a callback. Create
 * builds the window and stores the callback and setting. Awake hooks the buttons and writes the
 * fixed texts with the value labels blank; Start fills in those values and sets focus. The two
 * on/off items flip a bool, while the other-names item cycles through NameNum values. The close
 * button and back key hand setting to the callback and destroy the window.
 */
using System;
using UnityEngine;

/*****************************************
 OptionNameDispSettingWindow
 概要:キャラクター名表示設定
 *****************************************/

public class OptionNameDispSettingWindow : UiPanelControl
{
    [SerializeField] UILabel windowTitleLabel;
    [SerializeField] UILabel dispHPBarPlayerNameLabel;
    [SerializeField] UILabel dispHPBarPlayernameButtonLabel;
    [SerializeField] UILabel dispMyIconLabel;
    [SerializeField] UILabel dispMyIconButtonLabel;
    [SerializeField] UILabel dispOtherNameLabel;
    [SerializeField] UILabel dispOtherNameButtonLabel;
    [SerializeField] UILabel closeButtonLabel;

    [SerializeField] GameObject dispHPBarPlayerNameButton;
    [SerializeField] GameObject dispMyIconButton;
    [SerializeField] GameObject dispOtherNameButton;
    [SerializeField] GameObject closeButton;

    /// <summary>
    /// Working setting: edited by the clicks and handed to result on close.
    /// </summary>
    OptionGraphicSettingWindow.GraphicSetting setting;

    // コールバック
    private Action<OptionGraphicSettingWindow.GraphicSetting> result;

    /// <summary>
    /// ウインドウの生成
    /// </summary>
    /// <param name="result"></param>
    /// <param name="setting"></param>
    /// <returns></returns>
    public static OptionNameDispSettingWindow Create(Action<OptionGraphicSettingWindow.GraphicSetting> result, OptionGraphicSettingWindow.GraphicSetting setting)
    {
        // result and setting are assigned after CreateUi returns, so setting is first read in
        // Start.
        OptionNameDispSettingWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OptionWindow/OptionNameDispSettingWindow").GetComponent<OptionNameDispSettingWindow>();

        window.result = result;
        window.setting = setting;

        return window;
    }


    // ゲームオブジェクト生成されるタイミングで呼ばれる
    protected override void Awake()
    {
        base.Awake();
        this.closeButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispHPBarPlayerNameButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispOtherNameButton.AddComponent<UiComponentControl>().panelControll = this;
        this.dispMyIconButton.AddComponent<UiComponentControl>().panelControll = this;

        this.windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_TITLE);
        this.dispHPBarPlayerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_HPBAR_PLAYER_NAME);
        this.dispMyIconLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_MY_ICON);
        this.dispOtherNameLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_OTHER_NAME);

        // The value labels start blank; ChangeDispObj fills them in Start once setting is
        // assigned.
        this.dispHPBarPlayernameButtonLabel.text = string.Empty;
        this.dispMyIconButtonLabel.text = string.Empty;
        this.dispOtherNameButtonLabel.text = string.Empty;
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
    }

    void Start()
    {
        ChangeDispObj();
        SetFocus();
    }

    /// <summary>
    /// 画面表示物を切り替える
    /// </summary>
    private void ChangeDispObj()
    {
        this.dispHPBarPlayernameButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(setting.myLifeBarAndNameEnable);
        this.dispMyIconButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(setting.showLifeBarIconEnable);
        // Other names has more than on and off, so its label comes from SetDispOtherLabel instead
        // of CheckDispUnDispLabel.
        SetDispOtherLabel(setting.name);
    }

    /// <summary>
    /// 子オブジェクトがクリックされた際に呼ばれるメソッド
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name; any name not listed falls to default and is ignored.
        switch (component.name)
        {
            case "CloseButton":
                this.ClickCloseButton();
                break;
            case "DispHPBarPlayerNameButton":
                this.ClickDispHPBarPlayerNameButton();
                break;
            case "DispMyIconButton":
                this.ClickDispMyIconButton();
                break;
            case "DispOtherNameButton":
                this.ClickDispOtherNameButton();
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
        // With no callback the window still closes and the edits are dropped.
        if (result != null)
        {
            // リザルトを読んでウインドウにセットする
            result(setting);
        }
        Destroy(this.gameObject);
    }


    /// <summary>
    /// 自分のHPバーと名前の表示設定をクリック
    /// </summary>
    private void ClickDispHPBarPlayerNameButton()
    {
        setting.myLifeBarAndNameEnable = !(setting.myLifeBarAndNameEnable);
        dispHPBarPlayernameButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(setting.myLifeBarAndNameEnable);
    }


    /// <summary>
    /// 自分のアイコンの表示設定をクリック
    /// </summary>
    private void ClickDispMyIconButton()
    {
        setting.showLifeBarIconEnable = !(setting.showLifeBarIconEnable);
        dispMyIconButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(setting.showLifeBarIconEnable);
    }

    /// <summary>
    /// 他キャラクター名の表示設定をクリック
    /// </summary>
    private void ClickDispOtherNameButton()
    {
        // Adds one and wraps at 4, and a result whose integer value is 0 is replaced with NON. For
        // example, value 3 gives (3 + 1) % 4 = 0 and becomes NON.
        setting.name = (OptionGraphicSettingWindow.NameNum)(((int)setting.name + 1) % 4);
        if ((int)setting.name == 0)
        {
            setting.name = OptionGraphicSettingWindow.NameNum.NON;
        }
        SetDispOtherLabel(setting.name);

    }


    /// <summary>
    /// 名前の描画チェックボタンの表示文言をセット
    /// </summary>
    /// <param name="name"></param>
    private void SetDispOtherLabel(OptionGraphicSettingWindow.NameNum name)
    {
        // Only NON, ALL and PARTY have texts; any other value leaves the label as it was.
        switch (name)
        {
            case OptionGraphicSettingWindow.NameNum.NON:
                this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_NONE);
                break;
            case OptionGraphicSettingWindow.NameNum.ALL:
                this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_ALL);
                break;
            case OptionGraphicSettingWindow.NameNum.PARTY:
                this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NAME_DISP_PARTY);
                break;
            default:
                break;
        }
    }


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
        // Focus order: HP bar and name, my icon, other names, then close.
        GameObject[] focusObjList = new GameObject[] {
            dispHPBarPlayerNameButton,
            dispMyIconButton,
            dispOtherNameButton,
            closeButton,
        };

        return focusObjList;
    }

}
