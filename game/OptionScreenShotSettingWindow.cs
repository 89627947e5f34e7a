/*
 * Shows a window with three screenshot options and returns the edited setting through a callback.
 * The options cover NPC and monster names, the photographing notification log and the shutter
 * sound. Create instantiates the prefab and stores the callback and the setting; Start fills the
 * value labels and sets focus. Each click flips one field and rewrites only that button's label.
 * The close button and the back key both pass the setting to the callback and destroy the window.
 */
using UnityEngine;
using System;

public class OptionScreenShotSettingWindow : UiPanelControl
{
    [SerializeField]
    private UILabel windowTitleLabel;
    [SerializeField]
    private UILabel dispNPCMonsterNameLabel;
    [SerializeField]
    private UILabel dispNPCMonsterNameButtonLabel;
    [SerializeField]
    private UILabel dispPhotographingNotificationLogLabel;
    [SerializeField]
    private UILabel dispPhotographingNotificationLogButtonLabel;
    [SerializeField]
    private UILabel enableShutterSoundLabel;
    [SerializeField]
    private UILabel enableShutterSoundButtonLabel;
    [SerializeField]
    private UILabel closeButtonLabel;
    [SerializeField]
    private GameObject dispNPCMonsterNameButton;
    [SerializeField]
    private GameObject dispPhotographingNotificationLogButton;
    [SerializeField]
    private GameObject enableShutterSoundButton;
    [SerializeField]
    private GameObject closeButton;

    /// <summary>
    /// Working copy edited by the toggles and handed to result on close.
    /// </summary>
    private OptionControlSettingWindow.ControlSetting setting;
    private System.Action<OptionControlSettingWindow.ControlSetting> result;

    public static OptionScreenShotSettingWindow Create(System.Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting setting)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OptionWindow/OptionScreenShotSettingWindow").GetComponent<OptionScreenShotSettingWindow>();
        instance.result = result;
        instance.setting = setting;
        return instance;
    }

    protected override void Awake()
    {
        base.Awake();
        closeButton.AddComponent<UiComponentControl>().panelControll = this;
        dispNPCMonsterNameButton.AddComponent<UiComponentControl>().panelControll = this;
        enableShutterSoundButton.AddComponent<UiComponentControl>().panelControll = this;
        dispPhotographingNotificationLogButton.AddComponent<UiComponentControl>().panelControll = this;
        

        windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_screen_shot_title);
        dispNPCMonsterNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_screen_shot_disp_npc_name_label);
        enableShutterSoundLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_screen_shot_shutter_sound_label);
        dispPhotographingNotificationLogLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_option_screen_shot_disp_photographing_notification_log_label);
        // Value labels start empty and are filled in Start, once Create has assigned the setting.
        dispNPCMonsterNameButtonLabel.text = string.Empty;
        dispPhotographingNotificationLogButtonLabel.text = string.Empty;
        enableShutterSoundButtonLabel.text = string.Empty;
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ui_close);
    }

    private void Start()
    {
        ChangeDispObj();
        SetFocus();
    }

    /// <summary>
    /// The two display toggles use OptionControlSettingWindow.CheckDispUnDispLabel and the shutter
    /// sound uses CheckOnOffLabel, so the same bool is worded differently per option.
    /// </summary>
    private void ChangeDispObj()
    {
        dispNPCMonsterNameButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.npc_monster_name_enable);
        dispPhotographingNotificationLogButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.photographing_notification_log_enable);
        enableShutterSoundButtonLabel.text = OptionControlSettingWindow.CheckOnOffLabel(setting.shutter_sound_enable);
    }

    /// <summary>
    /// Dispatches on the object name, so these strings must match the prefab; unknown names are
    /// ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                ClickCloseButton();
                break;
            case "DispNPCMonsterNameButton":
                ClickDispNPCMonsterNameButton();
                break;
            case "DispPhotographingNotificationLogButton":
                ClickPhotographingNotificationLogButton();
                break;
            case "EnableShutterSoundButton":
                ClickEnableShutterSoundButton();
                break;
        }
    }

    /// <summary>
    /// Calls result only when one was supplied, then destroys the window.
    /// </summary>
    private void ClickCloseButton()
    {
        if (result != null)
        {
            result(setting);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Updates only this label instead of calling ChangeDispObj, so it must use the same helper as
    /// ChangeDispObj to keep the text consistent.
    /// </summary>
    private void ClickDispNPCMonsterNameButton()
    {
        setting.npc_monster_name_enable = !setting.npc_monster_name_enable;
        dispNPCMonsterNameButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.npc_monster_name_enable);
    }

    private void ClickPhotographingNotificationLogButton()
    {
        setting.photographing_notification_log_enable = !setting.photographing_notification_log_enable;
        dispPhotographingNotificationLogButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.photographing_notification_log_enable);
    }

    private void ClickEnableShutterSoundButton()
    {
        setting.shutter_sound_enable = !setting.shutter_sound_enable;
        enableShutterSoundButtonLabel.text = OptionControlSettingWindow.CheckOnOffLabel(setting.shutter_sound_enable);
    }

    /// <summary>
    /// The back key commits the edits exactly like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        ClickCloseButton();
    }

    void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.PrimaryAxis, this.gameObject);
    }

    /// <summary>
    /// Focus order runs top to bottom with close last.
    /// </summary>
    GameObject[] GetFocusObjList()
    {
        var list = new GameObject[] {
            dispNPCMonsterNameButton , dispPhotographingNotificationLogButton , enableShutterSoundButton,closeButton
        };

        return list;
    }
}
