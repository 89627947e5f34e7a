/*
 * Shows a window of notification options and hands the edited setting back through a callback. The
 * options are raid, guerrilla and siege notices, item-drop display, inspection display and a push
 * notification receive type. Create instantiates the prefab, stores the callback and seeds the
 * setting, which also primes the push receive selector. Start then fills the button labels and
 * sets focus. Each click flips one field and redraws every value label through ChangeDispObj.
 * Closing by button or back key passes the setting to the callback before destroying the window.
 */
using UnityEngine;
using System;

public class OptionNotifySettingWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_raidNotifyLabel;
    [SerializeField]
    private UILabel m_guerrillaNotifyLabel;
    [SerializeField]
    private UILabel m_siegeNotifyLabel;
    [SerializeField]
    private UILabel m_showDropLabel;
    [SerializeField]
    private UILabel m_pushNotifyLabel;
    [SerializeField]
    private UILabel m_InspectionDispLabel;
    [SerializeField]
    private UILabel m_raidNotifyButtonLabel;
    [SerializeField]
    private UILabel m_guerrillaNotifyButtonLabel;
    [SerializeField]
    private UILabel m_siegeNotifyButtonLabel;
    [SerializeField]
    private UILabel m_showDropButtonLabel;
    [SerializeField]
    private UILabel m_pushNotifyButtonLabel;
    [SerializeField]
    private UILabel m_InspectionDispButtonLabel;
    [SerializeField]
    private UILabel m_closeButtonLabel;
    [SerializeField]
    private GameObject m_raidNotifyButton;
    [SerializeField]
    private GameObject m_guerrillaNotifyButton;
    [SerializeField]
    private GameObject m_siegeNotifyButton;
    [SerializeField]
    private GameObject m_showDropButton;
    [SerializeField]
    private GameObject m_pushNotifyButton;
    [SerializeField]
    private GameObject m_InspectionDispButton;
    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// Working copy of the options edited in this window; it is what CloseWindow passes to
    /// m_result.
    /// </summary>
    private OptionControlSettingWindow.ControlSetting m_setting;
    /// <summary>
    /// Callback given to Create; when it is null, closing only destroys the window.
    /// </summary>
    private System.Action<OptionControlSettingWindow.ControlSetting> m_result;
    /// <summary>
    /// Cycles through push receive types; its current selection is kept in step with
    /// m_setting.userPushNotifyReceiveType.
    /// </summary>
    private UserPushNotifyReceiveSetting m_push_notify_receive_setting = new UserPushNotifyReceiveSetting();

    /// <summary>
    /// The setter seeds the push selector from the incoming setting. Assigning m_setting directly
    /// would leave the selector on whatever entry it already held.
    /// </summary>
    OptionControlSettingWindow.ControlSetting setting
    {
        set{
            m_setting = value;
            m_push_notify_receive_setting.SetSelectReceiveType( m_setting.userPushNotifyReceiveType );
        }
    }

    /// <summary>
    /// Instantiates the prefab under the UI root, then stores the callback and the initial setting.
    /// The setting goes through the property so the push selector matches it. Labels that depend on
    /// the setting are filled in Start rather than Awake, because the setting is only assigned here
    /// after the object exists.
    /// </summary>
    public static OptionNotifySettingWindow Create(System.Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting init_setting)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OptionWindow/OptionNotifySettingWindow").GetComponent<OptionNotifySettingWindow>();
        instance.m_result = result;
        instance.setting = init_setting;
        return instance;
    }

    protected override void Awake()
    {
        base.Awake();
        m_raidNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
        m_guerrillaNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
        m_siegeNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
        m_showDropButton.AddComponent<UiComponentControl>().panelControll = this;
        m_pushNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
        m_InspectionDispButton.AddComponent<UiComponentControl>().panelControll = this;
        m_closeButton.AddComponent<UiComponentControl>().panelControll = this;

        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_title);
        m_raidNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_raid_notify_label);
        m_guerrillaNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_guerrilla_notify_label);
        m_siegeNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_siege_notify_label);
        m_showDropLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_show_drop_label);
        m_pushNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_push_notify_label);
        m_InspectionDispLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_inspection_disp_label);

        // Value labels start empty, except show-drop which starts with its enabled text.
        // ChangeDispObj overwrites all of them in Start.
        m_raidNotifyButtonLabel.text = string.Empty;
        m_guerrillaNotifyButtonLabel.text = string.Empty;
        m_siegeNotifyButtonLabel.text = string.Empty;
        m_showDropButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_drop_enable);
        m_pushNotifyButtonLabel.text = string.Empty;
        m_InspectionDispButtonLabel.text = string.Empty;

        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_close);

        // When the platform reports push notifications disabled, the push button and its caption
        // are hidden. The push receive type is still carried in m_setting and returned on close.
        bool pushNotifierEnable = GameSystemBase.IsEnablePushNotifications;
        m_pushNotifyButton.gameObject.SetActive( pushNotifierEnable );
        m_pushNotifyLabel.gameObject.SetActive( pushNotifierEnable );
    }

    /// <summary>
    /// Runs after Create has assigned m_setting, so the labels reflect the passed-in values before
    /// focus is set.
    /// </summary>
    private void Start()
    {
        ChangeDispObj();
        SetFocus();
    }

    /// <summary>
    /// Rebuilds all six value labels from the current state, so any toggle can call it after
    /// changing one field. Raid, guerrilla and siege share the ui_option_chat_position_active and
    /// not_active strings. The push label shows the name of the selector's current entry rather
    /// than a value read from m_setting.
    /// </summary>
    private void ChangeDispObj()
    {
        m_raidNotifyButtonLabel.text = m_setting.raidNotifyEnable ? StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_active) : StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_not_active);
        m_guerrillaNotifyButtonLabel.text = m_setting.guerrillaNotifyEnable ? StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_active) : StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_not_active);
        m_siegeNotifyButtonLabel.text = m_setting.siegeNotifyEnable ? StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_active) : StringTable.GetStringTable(StringTable.TableData.ui_option_chat_position_not_active);
        m_showDropButtonLabel.text = m_setting.showDropEnable ? StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_drop_enable) : StringTable.GetStringTable(StringTable.TableData.ui_option_notify_setting_drop_disable);
        m_pushNotifyButtonLabel.text = m_push_notify_receive_setting.GetSelectReceiveType().name;
        m_InspectionDispButtonLabel.text = m_setting.inspectionDispEnable ? StringTable.GetStringTable(StringTable.TableData.ui_option_inspection_disp_on) : StringTable.GetStringTable(StringTable.TableData.ui_option_inspection_disp_off);
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so these strings must match the object names in the
    /// prefab; any other name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                CloseWindow();
                break;
            case "RaidNotifyButton":
                ClickRaidNotifyButton();
                break;
            case "GuerrillaNotifyButton":
                ClickGuerrillaNotifyButton();
                break;
            case "SiegeNotifyButton":
                ClickSiegeNotifyButton();
                break;
            case "ShowDropButton":
                ClickShowDropButton();
                break;
            case "PushNotifyButton":
                ClickPushNotifyButton();
                break;
            case "InspectionDispButton":
                ClickInspectionDispButton();
                break;
        }
    }

    private void ClickRaidNotifyButton()
    {
        m_setting.raidNotifyEnable = !m_setting.raidNotifyEnable;
        ChangeDispObj();
    }

    private void ClickGuerrillaNotifyButton()
    {
        m_setting.guerrillaNotifyEnable = !m_setting.guerrillaNotifyEnable;
        ChangeDispObj();
    }

    private void ClickSiegeNotifyButton()
    {
        m_setting.siegeNotifyEnable = !m_setting.siegeNotifyEnable;
        ChangeDispObj();
    }

    private void ClickShowDropButton()
    {
        m_setting.showDropEnable = !m_setting.showDropEnable;
        ChangeDispObj();
    }

    /// <summary>
    /// Advances the selector first, then copies its receive_type into m_setting, so the value
    /// handed back on close is the one now shown. Reading before SelectNext would store the
    /// previous choice.
    /// </summary>
    private void ClickPushNotifyButton()
    {
        m_push_notify_receive_setting.SelectNext();

        m_setting.userPushNotifyReceiveType = m_push_notify_receive_setting.GetSelectReceiveType().receive_type;
        ChangeDispObj();
    }

    private void ClickInspectionDispButton()
    {
        m_setting.inspectionDispEnable = !m_setting.inspectionDispEnable;
        ChangeDispObj();
    }
    /// <summary>
    /// The back key commits the edits the same way as the close button; neither path discards them.
    /// </summary>
    public override void OnBackKey()
    {
        CloseWindow();
    }

    /// <summary>
    /// Invokes the callback with the edited setting before destroying the window, and skips the
    /// call when no callback was given.
    /// </summary>
    private void CloseWindow()
    {
        if (m_result != null)
        {
            m_result(m_setting);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Registers the buttons as focus targets moved along the primary axis, in the order returned
    /// by GetFocusObjList.
    /// </summary>
    void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.PrimaryAxis, this.gameObject);
    }

    /// <summary>
    /// Top-to-bottom focus order with close last; the push button is listed even when Awake has
    /// hidden it.
    /// </summary>
    GameObject[] GetFocusObjList()
    {
        var list = new GameObject[] {
            m_raidNotifyButton, m_guerrillaNotifyButton, m_siegeNotifyButton, m_showDropButton, m_pushNotifyButton, m_InspectionDispButton,
            m_closeButton
        };

        return list;
    }
}
