/*
 * Backs the chat log section of the option screen: it keeps a working copy of four chat log
 * settings in m_Setting, changes it when buttons are clicked, and writes it back to
 * GameSystem.inst.mainUISetting. Awake finds the four buttons under "ButtonDisp" and attaches a
 * UiComponentControl to each, so their clicks reach OnChildClick, which picks the handler by the
 * object's name. Each handler changes one field and rewrites only that button's label, while
 * ChangeDispObj rewrites every label from m_Setting. SetManager has to run before Start and before
 * any click, because SetText, the size label and the click guard all read m_Mane.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 会話ログ使用定義画面管理
/// </summary>
public class OptionChatSettingWindow : UiPanelControl
{
    //透明度の最大値
    private const byte MAX_ALPHA = 5;

    //ウィンドウを開いている管理クラス
    private OptionWindowManager m_Mane;

    /// <summary>
    /// 画面の設定パラメータ
    /// </summary>
    public struct ChatSetting
    {
        //チャットログの透明度
        public byte alpha;
        //文字サイズ
        public int charaSize;
        //ログ遷移するタイプにするか
        public bool log_type;
        //チャットをチェックするかどうか
        public bool chatCheck;
    }

    //透明度を切り替えるボタンのゲームオブジェクト
    private GameObject m_AlphaButton;
    //チャットログの遷移タイプを変えるボタンのゲームオブジェクト
    private GameObject m_log_type_button;
    //Chatをチェックするかどうかを切り替えるボタン
    private GameObject m_ChatCheck_Button;
    //キャラサイズ
    private GameObject m_CharaSize_Button;

    //画面の設定パラメータ
    public ChatSetting m_Setting = new ChatSetting();

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_AlphaNameLabel;
    [SerializeField]
    private UILabel m_log_type_label;
    [SerializeField]
    private UILabel m_log_type_description_label;
    [SerializeField]
    private UILabel m_ChatCheck_Label;
    [SerializeField]
    private UILabel m_ChatCheck_Button_Label;
    [SerializeField]
    private UILabel m_CharaSize_Label;
    [SerializeField]
    private UILabel m_CharaSize_Button_Label;

    /// <summary>
    /// 文言のセット
    /// </summary>
    private void SetText()
    {
        // Some captions come from the manager's m_TextDict and others from StringTable, so m_Mane
        // must already be set when this runs.
        m_TitleLabel.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_TITLE];
        m_AlphaNameLabel.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_ALPHA_TEXT];
        m_log_type_label.text = StringTable.GetStringTable(StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_LOG_TYPE);
        m_ChatCheck_Label.text = StringTable.GetStringTable(StringTable.TableData.FG_CHAT_LOG_CHECK_CHECK);
        m_ChatCheck_Button_Label.text = m_Setting.chatCheck ?
            StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_ON) : StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_OFF);
        m_CharaSize_Label.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_CHARA_SIZE_TEXT];
        // The size label is set here too, so it shows the current charaSize as soon as the panel
        // starts.
        SetCharaSizeButtonLabel();
    }

    private void Start()
    {
        SetText();
    }

    protected override void Awake()
    {
        base.Awake();
        // Find is given fixed paths, so renaming or moving a button in the hierarchy makes
        // .gameObject throw here.
        m_AlphaButton = this.transform.Find("ButtonDisp/AlphaButton").gameObject;
        m_log_type_button = this.transform.Find("ButtonDisp/LogTypeButton").gameObject;
        m_ChatCheck_Button = this.transform.Find("ButtonDisp/ChatCheckButton").gameObject;
        m_CharaSize_Button = this.transform.Find("ButtonDisp/CharaSizeButton").gameObject;

        // Each UiComponentControl is given this panel, which is how a button click ends up in
        // OnChildClick.
        m_AlphaButton.AddComponent<UiComponentControl>().panelControll = this;
        m_log_type_button.AddComponent<UiComponentControl>().panelControll = this;
        m_ChatCheck_Button.AddComponent<UiComponentControl>().panelControll = this;
        m_CharaSize_Button.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// 画面の管理クラスをセットする
    /// </summary>
    /// <param name="in_Mane">管理クラスのインスタンス</param>
    public void SetManager(OptionWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    /// <summary>
    /// 子イベント
    /// </summary>
    /// <param name="component">クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        //更新中はクリックを制御
        if (m_Mane.IsUpdateTask)
        {
            return;
        }

        // The cases match the GameObject names used in Awake, so a renamed button stops reaching
        // its handler and falls through to default.
        switch (component.name)
        {
            case "AlphaButton":
                ClickAlphaButton();
                break;
            case "LogTypeButton":
                ClickLogTypeButton();
                break;
            case "ChatCheckButton":
                ClickChatCheckButton();
                break;
            case "CharaSizeButton":
                ClickCharaSizeButton();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 透明度のボタンクリック
    /// </summary>
    private void ClickAlphaButton()
    {
        // Modulo MAX_ALPHA + 1 wraps past the top, and the next line turns the wrap to 0 into 1.
        // For example, 3 becomes 4, while 5 becomes 6 % 6 = 0 and then 1. The result stays between
        // 1 and 5.
        m_Setting.alpha = (byte)((m_Setting.alpha + 1) % (MAX_ALPHA + 1));
        if (m_Setting.alpha == 0) m_Setting.alpha = 1;
        m_AlphaButton.transform.Find("Label").GetComponent<UILabel>().text = m_Setting.alpha.ToString();
    }

    /// <summary>
    /// チャットログの遷移タイプ変更ボタンクリック
    /// </summary>
    private void ClickLogTypeButton()
    {
        // The button caption and the description below it both follow the new value, so they are
        // updated together.
        m_Setting.log_type = !m_Setting.log_type;

        StringTable.TableData buttonMessage = m_Setting.log_type ? StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_LOG_TYPE_ON : StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_LOG_TYPE_OFF;
        m_log_type_button.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(buttonMessage);

        StringTable.TableData descriptionMessage = m_Setting.log_type ? StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_DESCRIPTION_LOG_TYPE_ON : StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_DESCRIPTION_LOG_TYPE_OFF;
        m_log_type_description_label.text = StringTable.GetStringTable(descriptionMessage);
    }

    /// <summary>
    /// チャットをチェックするかのボタンクリック
    /// </summary>
    private void ClickChatCheckButton()
    {
        m_Setting.chatCheck = !m_Setting.chatCheck;
        m_ChatCheck_Button_Label.text = m_Setting.chatCheck ?
                StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_ON) : StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_OFF);
    }

    private void ClickCharaSizeButton()
    {
        // Adds one and wraps when the sum reaches the value of ChatLogCharaSizeType.Max. The next
        // check raises any result below Small up to Small, so the cycle skips the enum values
        // under Small.
        m_Setting.charaSize = (m_Setting.charaSize + 1) % ((int)UGUI.MainUISetting.ChatLogCharaSizeType.Max);

        if (m_Setting.charaSize < (int)UGUI.MainUISetting.ChatLogCharaSizeType.Small)
        {
            m_Setting.charaSize = (int)UGUI.MainUISetting.ChatLogCharaSizeType.Small;
        }

        // Only this label is refreshed, since the other settings did not change.
        SetCharaSizeButtonLabel();
    }

    private void SetCharaSizeButtonLabel()
    {
        // Only Large, Medium and Small have captions. Any other value leaves the label text as it
        // already is.
        switch (m_Setting.charaSize)
        {
            case (int)UGUI.MainUISetting.ChatLogCharaSizeType.Large:
                m_CharaSize_Button_Label.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_BIG];
                break;
            case (int)UGUI.MainUISetting.ChatLogCharaSizeType.Medium:
                m_CharaSize_Button_Label.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_MIDDLE];
                break;
            case (int)UGUI.MainUISetting.ChatLogCharaSizeType.Small:
                m_CharaSize_Button_Label.text = m_Mane.m_TextDict[(int)PLAYER_DATA_INDEX.CHAT_LOG_SETTING_CHARA_SIZE_BUTTON_SMALL];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// デフォルト設定に戻す
    /// </summary>
    public void DefaultSetting()
    {
        // Only alpha, log_type and chatCheck are reset, and charaSize keeps its current value.
        // ChangeDispObj then shows the new values on every label.
        m_Setting.alpha = 3;
        m_Setting.log_type = false;
        m_Setting.chatCheck = false;
        ChangeDispObj();
    }
    /// <summary>
    /// 定型文をデフォルトに戻す
    /// </summary>
    public void DefaultFixedStringSetting()
    {
        // Works on the fixed chat message list rather than on m_Setting: the defaults from
        // GetDefaultFixedStrings are passed straight to SaveAllSettings.
        GameSystem.inst.fixedChatMessageList.SaveAllSettings(GameSystem.inst.fixedChatMessageList.GetDefaultFixedStrings());
    }

    /// <summary>
    /// 設定内容を表示に反映する
    /// </summary>
    public void ChangeDispObj()
    {
        // Uses the same text choices as the click handlers, so a label shows the same thing
        // whether it was set by a click or by this refresh.
        m_AlphaButton.transform.Find("Label").GetComponent<UILabel>().text = m_Setting.alpha.ToString();

        StringTable.TableData buttonMessage = m_Setting.log_type ? StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_LOG_TYPE_ON : StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_LOG_TYPE_OFF;
        m_log_type_button.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(buttonMessage);
        StringTable.TableData descriptionMessage = m_Setting.log_type ? StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_DESCRIPTION_LOG_TYPE_ON : StringTable.TableData.FG_CHAT_LOG_SHOW_SETTING_DESCRIPTION_LOG_TYPE_OFF;
        m_log_type_description_label.text = StringTable.GetStringTable(descriptionMessage);

        m_ChatCheck_Button_Label.text = m_Setting.chatCheck ?
            StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_ON) : StringTable.GetStringTable(StringTable.TableData.GLOBAL_OPTION_OFF);

        SetCharaSizeButtonLabel();
    }

    /// <summary>
    /// ボタン類を無効化する
    /// </summary>
    public void ButtonOff()
    {
        // Turning off the BoxCollider on each of the four buttons stops them from receiving
        // clicks. ButtonOn turns the same colliders back on.
        m_AlphaButton.GetComponent<BoxCollider>().enabled = false;
        m_log_type_button.GetComponent<BoxCollider>().enabled = false;
        m_ChatCheck_Button.GetComponent<BoxCollider>().enabled = false;
        m_CharaSize_Button.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// ボタン類を有効化する
    /// </summary>
    public void ButtonOn()
    {
        m_AlphaButton.GetComponent<BoxCollider>().enabled = true;
        m_log_type_button.GetComponent<BoxCollider>().enabled = true;
        m_ChatCheck_Button.GetComponent<BoxCollider>().enabled = true;
        m_CharaSize_Button.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// カーソルを合わせることができるオブジェクトを取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Builds a new list on each call, always in the order alpha, log type, chat check,
        // character size.
        List<GameObject> ret = new List<GameObject>();
        ret.Add(m_AlphaButton);
        ret.Add(m_log_type_button);
        ret.Add(m_ChatCheck_Button);
        ret.Add(m_CharaSize_Button);
        return ret;
    }

    public void LoadSetting()
    {
        // Copies values into m_Setting and leaves the labels alone; ChangeDispObj is what puts the
        // loaded values on screen.
        UGUI.MainUISetting setting = GameSystem.inst.mainUISetting;

        // The enum values are cast straight to byte and int, so m_Setting uses the same numbers as
        // ChatLogAlphaType and ChatLogCharaSizeType.
        m_Setting.alpha = (byte)setting.chatLogAlphaType;
        m_Setting.charaSize = (int)setting.chatLogCharaSizeType;
        m_Setting.log_type = setting.isLogClickEnable;
        m_Setting.chatCheck = setting.isChatCheck;
    }

    public void SaveSetting()
    {
        // Writes the fields back onto the object returned by GameSystem.inst.mainUISetting,
        // casting the numbers back to the enum types. Nothing is stored anywhere else from here.
        UGUI.MainUISetting setting = GameSystem.inst.mainUISetting;

        setting.chatLogAlphaType = (UGUI.MainUISetting.ChatLogAlphaType)m_Setting.alpha;
        setting.chatLogCharaSizeType = (UGUI.MainUISetting.ChatLogCharaSizeType)m_Setting.charaSize;
        setting.isLogClickEnable = m_Setting.log_type;
        setting.isChatCheck = m_Setting.chatCheck;
    }
}
