/*
 * Unity panel for voice chat settings: a receive on/off button, a receive volume slider, a send
 * on/off button and a back button, all reading and writing GameSystem.inst.voiceChatConfig
 * directly. Create instantiates the prefab under the 2D UI root and stores an optional close
 * callback. Awake sets focus and links button clicks and slider changes to this panel, and Start
 * fills in the labels and shows the current settings. Muting receive also turns send off, send
 * cannot be turned on while receive is muted, and turning send on needs confirmation. Closing
 * saves the config, destroys the window and then runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceChatWindow : UiPanelControl
{
    public static VoiceChatWindow Create(System.Action callback = null)
    {
        VoiceChatWindow wnd = CommonApiBase.CreateUi("UI Root (2D)", "ui/VoiceChat/VoiceChatWindow").GetComponent<VoiceChatWindow>();
        wnd.OnCloseCallback = callback;
        return wnd;
    }

    protected override void Awake()
    {
        base.Awake();

        SetFocus();

        // Links the receive button, the parent of its label, to this panel so its clicks arrive at
        // OnChildClick.
        m_recieiveOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // イベント登録.
        m_voiceChatSlider.eventReceiver = this.gameObject;
        // The slider reports changes by calling this method name on this object, so the name must
        // match OnVoiceChatSliderChange.
        m_voiceChatSlider.functionName = "OnVoiceChatSliderChange";

        m_sendOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

    }

    // Use this for initialization
    void Start ()
    {
        // String.
        m_TitleLabel.text       = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_TITLE_LABEL);
        m_ReceiveLabel.text     = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_RECIEVE_SETTING_LABEL);
        m_ReceiveVolumeLabel.text = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_RECIEVE_SLIDER_LABEL);
        m_SendLabel.text         = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_SEND_SETTING_LABEL);
        m_OkButtonLabel.text     = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_BACK_BUTTON_LABEL);

        // 受信設定ボタン更新.
        SetLabelOnOff(m_recieiveOnOffButtonLabel, !GameSystem.inst.voiceChatConfig.isMuteVoiceChat);

        // 送信設定ボタン更新.
        SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);

        // スライダー更新.
        m_voiceChatSlider.sliderValue = GameSystem.inst.voiceChatConfig.voiceChatVolume;

        // 1だとOnSlideChangeが正しく拾えないので少し引いた値に補正する.
        if (m_voiceChatSlider.sliderValue >= 1.0f)
        {
            m_voiceChatSlider.sliderValue = 0.99f;
        }
    }

    // ウィンドウフォーカスセット.
    public void SetFocus()
    {
        // Focus covers the receive button, the slider, the send button and the back button; each
        // button is the parent of its label.
        List<GameObject> objList = new List<GameObject>();
        objList.Add(m_recieiveOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_voiceChatSlider.gameObject);
        objList.Add(m_sendOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_OkButtonLabel.transform.parent.gameObject);
        
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.kCoordinate, this.gameObject);
    }

    /// <summary>
    /// ON/OFFラベルのセット.
    /// </summary>
    /// <param name="label"></param>
    /// <param name="isOn"></param>
    private void SetLabelOnOff(UILabel label, bool isOn)
    {
        if (isOn)
            label.text = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_BUTTON_LABEL_ON);
        else
            label.text = StringTable.GetStringTable(StringTable.TableData.kVCHAT_OPTION_BUTTON_LABEL_OFF);
    }

    /// <summary>
    /// 受信ON/OFFボタンをクリック時.
    /// </summary>
    private void ClickReceiveOnOffButton()
    {
        GameSystem.inst.voiceChatConfig.isMuteVoiceChat = !GameSystem.inst.voiceChatConfig.isMuteVoiceChat;
        // The label shows the state after the toggle; ON means not muted.
        SetLabelOnOff(m_recieiveOnOffButtonLabel, !GameSystem.inst.voiceChatConfig.isMuteVoiceChat);

        // 受信をOFFにしたら、送信もOFFにする.
        if (GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
        {
            GameSystem.inst.voiceChatConfig.isSendVoiceChat = false;
            SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
        }
    }

    /// <summary>
    /// ボイスチャット受信ボリュームスライダー.
    /// </summary>
    private void OnVoiceChatSliderChange()
    {
        // 小数点2位以下を四捨五入して、ボリューム設定をする.
        int value = Mathf.RoundToInt(m_voiceChatSlider.sliderValue * 100);
        // Example: slider 0.456 gives RoundToInt(45.6) = 46, stored as 0.46.
        GameSystem.inst.voiceChatConfig.voiceChatVolume = value * 0.01f;
    }

    /// <summary>
    /// 送信ON/OFFボタンをクリック時.
    /// </summary>
    private void ClickSendOnOffButton()
    {
        // 受信がOFFの場合は送信をONに出来ない.
        if (GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
        {
            return;
        }

        if (GameSystem.inst.voiceChatConfig.isSendVoiceChat)
        {
            // ON->OFFは確認なし.
            GameSystem.inst.voiceChatConfig.isSendVoiceChat = false;
            SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
        }
        else
        {
            // OFF->ONは確認あり.

            GameSystem.inst.voiceChatConfig.CheckSendWarning((isYes) =>
            {
                // The flag and label change only if the user confirms; a no leaves send off.
                if (isYes)
                {
                    GameSystem.inst.voiceChatConfig.isSendVoiceChat = true;
                    SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
                }
            });                        
        }
    }

    /// <summary>
    /// Close処理.
    /// </summary>
    private void Close()
    {
        // Saves before destroying; Unity defers Destroy to the end of the frame, so the callback
        // below still runs while this component is alive.
        GameSystem.inst.voiceChatConfig.Save();
        GameObject.Destroy(this.gameObject);

        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }
    }


    public override void OnChildClick(GameObject component)
    {
        // Matches the clicked child's GameObject name; any other name is ignored.
        switch (component.name)
        {
            case "ReceiveOnOffButton":
                {
                    // 受信ボタン.
                    ClickReceiveOnOffButton();
                }
                break;

            case "SendOnOffButton":
                {
                    // 送信ボタン.
                    ClickSendOnOffButton();
                }
                break;

            case "OkButton":
                {
                    Close();
                }
                break;

            default:
                break;
        }
    }

    //---------------
    // 戻るキー対応.
    public override void OnBackKey()
    {
        // The back key behaves like OK, so settings are saved, not discarded.
        Close();
    }

    // UI变量.
    [SerializeField] private UILabel m_TitleLabel;              // タイトルラベル.
    [SerializeField] private UILabel m_ReceiveLabel;            // 受信ラベル.
    [SerializeField] private UILabel m_recieiveOnOffButtonLabel;// 受信ON/OFFボタンラベル.
    [SerializeField] private UILabel m_ReceiveVolumeLabel;      // 受信音量ラベル.
    [SerializeField] private UISlider m_voiceChatSlider;        // ボイスチャットスライダー.
    [SerializeField] private UILabel m_SendLabel;               // 送信ラベル.
    [SerializeField] private UILabel m_sendOnOffButtonLabel;    // 送信ON/OFFボタンラベル.
    [SerializeField] private UILabel m_OkButtonLabel;           // Okボタンラベル.

    /// <summary>
    /// ボイスチャットウィンドウCloseコールバック.
    /// </summary>
    private System.Action OnCloseCallback;

}
