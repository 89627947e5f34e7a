/*
 * Runs a gamepad button configuration window: the left side picks one of four category panels and
 * the right side shows that panel. The panels and a confirmation dialog are separate UI objects
 * created on the first Enable(true), moved along z and destroyed together with this window.
 * change_panel shows one panel at a time and records it as curConfigPanel. enableConfirm moves key
 * and function text between the current panel and the dialog, and blocks this window's child
 * colliders while the dialog is shown. Closing by OK or back key hides all panels, disables the
 * window and informs Owner through closePadConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionPadConfigWindow : UiPanelControl
{
    /// <summary>
    /// Distance the window is moved toward negative z the first time it is enabled.
    /// </summary>
    public static int padCfgPanelOffset
    {
        get { return 15; }
    }

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_ControlButtonLabel;
    [SerializeField]
    private UILabel m_ActionButtonLabel;
    [SerializeField]
    private UILabel m_DefaultButtonLabel;
    [SerializeField]
    private UILabel m_EnterButtonLabel;

    private OptionControlSettingWindow owner;
    private GameObject confirm_dlg_obj;
    private PadConfigConfirm confirmCom;

    /// <summary>
    /// Holds one panel per entry of a_pad_cfg_path, indexed by Type; it stays null until the first
    /// Enable(true).
    /// </summary>
    private GameObject[] a_pad_cfg_objects;
    private PadConfigPanel curConfigPanel;
    private UIFocusableComponent focusCom;
    /// <summary>
    /// Makes the z shift in Enable apply only once, however often the window is shown again.
    /// </summary>
    private bool b_isEnableOnce = false;

    enum Type
    {
        Basic,
        Move,
        Camera,
        Shortcut,
        HideAll,
        MAX,
    };
    /// <summary>
    /// HideAll means no panel is visible. Starting here lets the first change_panel(Type.Basic) get
    /// past the same-type check.
    /// </summary>
    private Type curCtrlType = Type.HideAll;
    /* 行動用初期化テーブル */
    private string[] a_pad_cfg_path = new string[]{
        "01_basic", // Basic用
        "02_move", // Move用
        "03_camera", // Camera用
        "04_shortcut", // Action用
    };

    public OptionControlSettingWindow Owner {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Sets text and builds focus over the child colliders; the category panels do not exist yet at
    /// this point.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetText();
        SetFocus();
    }
    /// <summary>
    /// フォーカスクラス取得
    /// </summary>
    public UIFocusableComponent FocusCom
    {
        get { return focusCom; }
    }

    /// <summary>
    /// 表示Enable
    /// </summary>
    /// <value><c>true</c> if enable.</value>
    public bool Enable
    {
        // Showing runs in this order: activate the window, shift it once, create the panels on
        // first use, switch to Basic, then request focus. Hiding only deactivates the window and
        // requests focus. The separately created panels are left untouched, which is why both
        // close paths call change_panel(Type.HideAll) before Enable = false.
        set
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, value);
            if (!b_isEnableOnce && value == true)
            {
                Vector3 tmp = this.transform.localPosition;
                tmp.z -= padCfgPanelOffset;
                this.transform.localPosition = tmp;
                b_isEnableOnce = true;
            }

            // 初回のみ生成
            if (a_pad_cfg_objects == null && value == true)
            {
                create_panels();
            }

            if (value == true)
            {
                change_panel(Type.Basic);
            }

            ChangeFocus();
        }
    }

    /// <summary>
    /// 全パネル作成
    /// </summary>
    private void create_panels()
    {
        // Each panel is built from "ui/OptionWindow/PadConfig" plus its path entry, for example
        // PadConfig01_basic at index 0. Only index 0 starts active. Each panel is moved 5 units
        // toward negative z and given this window as Owner.
        int i = 0;
        a_pad_cfg_objects = new GameObject[a_pad_cfg_path.Length];
        foreach (string _path in a_pad_cfg_path)
        {
            GameObject padConfigObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/OptionWindow/PadConfig"+_path);
            CommonUtilBase.SetActiveRecursively(padConfigObject, i==0);

            Vector3 tmp = padConfigObject.transform.localPosition;
            tmp.z -= 5.0f;
            padConfigObject.transform.localPosition = tmp;

            padConfigObject.GetComponent<PadConfigPanel>().Owner = this;
            a_pad_cfg_objects[i] = padConfigObject;
            i++;
        }
        // The confirm dialog is created hidden through enableConfirm. At this point there is no
        // current panel to copy from, so that call only hides the dialog and re-enables the child
        // colliders. The dialog is then moved 7 units toward negative z.
        confirm_dlg_obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/OptionWindow/PadConfigConfirm");
        this.enableConfirm = false;

        Vector3 dtmp = confirm_dlg_obj.transform.localPosition;
        dtmp.z -= 7.0f;
        confirm_dlg_obj.transform.localPosition = dtmp;
        confirmCom = confirm_dlg_obj.GetComponent<PadConfigConfirm>();
        confirmCom.Owner = this;
    }

    /// <summary>
    /// パネル切り替え
    /// </summary>
    /// <param name="_type">Type.</param>
    private void change_panel(Type _type)
    {
        // Ignores a repeat of the current type and any call made before the panels exist. For
        // HideAll no index matches, so every panel is hidden. In that case curCtrlPanel is null
        // and curConfigPanel keeps its previous value.
        if (_type == curCtrlType || a_pad_cfg_objects == null)
            return;

        int i = 0;
        foreach (GameObject _obj in a_pad_cfg_objects)
        {
            if (null != _obj)
            {
                CommonUtilBase.SetActiveRecursively(_obj, _type == (Type)i);
            }
            i++;
        }
        curCtrlType = _type;
        SetRightTitleText();

        GameObject config = curCtrlPanel;
        if (null != config)
        {
            curConfigPanel = config.GetComponent<PadConfigPanel>();
        }
    }

    /// <summary>
    /// 今のパネル取得
    /// </summary>
    private GameObject curCtrlPanel
    {
        // Returns null before the panels are created and for HideAll or MAX. Otherwise the enum
        // value is the array index, so Camera maps to index 2.
        get { return (a_pad_cfg_objects == null || (int)Type.HideAll <= (int)curCtrlType) ? null : a_pad_cfg_objects[(int)curCtrlType]; }
    }

    /// <summary>
    /// 確認ウィンドウON/OFF
    /// </summary>
    public bool enableConfirm
    {
        // Showing copies the current panel's key text, function text and function into the dialog;
        // hiding copies the dialog's button text back to the panel. Colliders on this window's
        // direct children are disabled while the dialog is shown and enabled again when it is
        // hidden.
        set{
            if (null == confirm_dlg_obj)
                return;

            CommonUtilBase.SetActiveRecursively(confirm_dlg_obj, value);

            if (null != curConfigPanel && null != confirmCom)
            {
                if (value)
                {
                    confirmCom.curButtonText = curConfigPanel.keyText;
                    confirmCom.curFuncText = curConfigPanel.curFuncText;
                    confirmCom.selFunction = curConfigPanel.curFunction;
                }
                else {
                    curConfigPanel.keyText = confirmCom.curButtonText;
                }
            }

            // Collsion切り替え
            collsion_change(this.gameObject, !value);
       }
    }

    /// <summary>
    /// ボタンテキストの変更
    /// </summary>
    /// <param name="_func">Func.</param>
    /// <param name="_button">Button.</param>
    public bool ChangeButtonText(PadInput.Axes _func, ControllerButtons _button)
    {
        // Routes a new binding to the panel that shows that function. ACTION1 to ACTION3 go to the
        // Basic panel at index 0. LT, RT, the four directions, ACTION4 and DMENU go to the
        // Shortcut panel at index 3. Any other axis returns false with nothing changed. The panels
        // must already have been created by Enable(true).
        switch (_func)
        {
            case PadInput.Axes.ACTION1:
            case PadInput.Axes.ACTION2:
            case PadInput.Axes.ACTION3:
                a_pad_cfg_objects[(int)Type.Basic].GetComponent<PadConfigPanel>().ChangeText(_func, _button);
                break;

            case PadInput.Axes.LT://LT
            case PadInput.Axes.RT://RT

            case PadInput.Axes.UP://じゅうじキー上
            case PadInput.Axes.DOWN://じゅうじキー下
            case PadInput.Axes.LEFT://じゅうじキー左
            case PadInput.Axes.RIGHT://じゅうじキー右

            case PadInput.Axes.ACTION4:
            case PadInput.Axes.DMENU:
                a_pad_cfg_objects[(int)Type.Shortcut].GetComponent<PadConfigPanel>().ChangeText(_func, _button);
                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    private void OnDestroy()
    {
        // The panels and the dialog were created under the UI root rather than as children, so
        // they are destroyed here explicitly together with this window.
        if (a_pad_cfg_objects != null)
        {
            foreach (GameObject _obj in a_pad_cfg_objects)
            {
                if (null != _obj)
                {
                    GameObject.DestroyImmediate(_obj);
                }
            }
        }
        GameObject.DestroyImmediate(confirm_dlg_obj);
    }

    void Update()
    {
        CheckRightInput();
    }
    /// <summary>
    /// Click handling is started as a coroutine. ClickTask has no yield before its switch, so its
    /// work is done inside the StartCoroutine call.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(ClickTask(component));
    }

    private IEnumerator ClickTask(GameObject _send_obj)
    {
        switch (_send_obj.name)
        {
            case "b01_Control":
                change_panel(Type.Basic);
                break;
            case "b02_Move":
                change_panel(Type.Move);
                break;
            case "b03_Camera":
                change_panel(Type.Camera);
                break;
            case "b04_Action":
                change_panel(Type.Shortcut);
                break;
            // Restores and saves the default bindings, then refreshes every panel's labels so they
            // show the defaults.
            case "b05_Default":
                PadInput.SetDefaultWithSave();
                update_all_panel_button_text();
                break;
            // Hides all panels before disabling the window, then signals Owner. Owner must have
            // been set beforehand.
            case "OKButton":
                change_panel(Type.HideAll);
                this.Enable = false;
                this.Owner.closePadConfig = true;
                break;
        }
    
        yield break;
    }

    /// <summary>
    /// 端末戻るボタン時の処理
    /// </summary>
    public override void OnBackKey()
    {
        change_panel(Type.HideAll);
        this.Enable = false;
        this.Owner.closePadConfig = true;
        return;
    }

    /// <summary>
    /// 全パネルボタンテキスト更新
    /// </summary>
    private void update_all_panel_button_text()
    {
        foreach(GameObject _obj in a_pad_cfg_objects)
        {
            if (null != _obj)
            {
                _obj.GetComponent<PadConfigPanel>().UpdateButtonText();   
            }
        }
    }

    public void DefaultSetting()
    {
        ChangeDispObj();
    }

    public void ChangeDispObj()
    {
    }
    /// <summary>
    /// 子BoxCollisionを切り替える
    /// </summary>
    /// <param name="_rtobj"></param>
    private void collsion_change(GameObject _rtobj, bool isFlag)
    {
        // Only direct children are checked, not deeper descendants.
        for (int c = 0; c < _rtobj.transform.childCount; c++)
        {
            GameObject child = _rtobj.transform.GetChild(c).gameObject;
            BoxCollider centerbox = child.GetComponent<BoxCollider>();
            if (centerbox != null)
            {
                centerbox.enabled = isFlag;
            }
        }
    }

    void SetFocus()
    {
        // Left/right moves are turned off for this focus group. When the cursor lands on a tab
        // button, the selected object is sent OnClick, so its panel appears without a press.
        // b05_Default and OKButton are excluded because clicking them resets the bindings or
        // closes the window.
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.PrimaryAxis, this.gameObject);
        focusCom.disableDefaultLRMove = true;
        focusCom.OnCursorMoveAction = (obj) =>
        {
            //b05_Default,OKButtonのみ取得しない
            if (obj.name != "b05_Default" && obj.name != "OKButton")
            {
                focusCom.selectedObject.SendMessage("OnClick");
            }
        };
    }

    List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        List<BoxCollider> collider_list = new List<BoxCollider>();
        collider_list.AddRange(transform.GetComponentsInChildren<BoxCollider>());
        // Sorts by descending local y so focus runs top to bottom. For example, a collider at y
        // 100 against one at y 40 gives 40 - 100 = -60, which places the y 100 collider first.
        collider_list.Sort((BoxCollider a, BoxCollider b) =>
        {
            return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
        });
        foreach (BoxCollider colider in collider_list)
        {
            list.Add(colider.gameObject);
        }
        return list;
    }

    /// <summary>
    /// フォーカス強制設定
    /// </summary>
    public void ChangeFocus()
    {
        // Does nothing until SetFocus has created focusCom.
        if (focusCom == null)
        {
            return;
        }
        UIFocusManager.RequestFocus(focusCom);
    }

    /// <summary>
    /// PLUS入力を監視し、押されたら右Windowにフォーカスを移す
    /// </summary>
    private void CheckRightInput()
    {
        // PLUS hands focus to the visible panel only while this window's focus group is the active
        // one and a panel has been selected.
        if (PadInput.GetButtonDown(PadInput.Axes.PLUS) && UIFocusManager.NowFocusComponent == focusCom && curConfigPanel != null)
        {
            curConfigPanel.ChangeFocus();
        }
    }

    void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_button_judge);
        m_RightTitleLabel.text = string.Empty;
        m_ControlButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_button_control);
        m_ActionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_button_action);
        m_DefaultButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_release_app_default);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_box_enter);
    }

    /// <summary>
    /// 右Windowのタイトルを現在選択されているオプションで変更する
    /// </summary>
    void SetRightTitleText()
    {
        // HideAll has no case, so the right title keeps its last text while the panels are hidden.
        switch (curCtrlType)
        {
            case Type.Basic:
                m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_title_basic);
                break;
            case Type.Move:
                m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_title_move);
                break;
            case Type.Camera:
                m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_title_camera);
                break;
            case Type.Shortcut:
                m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_pad_config_title_shortcut);
                break;
        }
    }
}
