/*
 * Toggle button for one chat category in the display menu. Awake maps the GameObject's name to a
 * ChatTypeInfo and reads that type's stored enabled state from the chat data. Each click flips the
 * state, switches the background between white and grey, and reports the new value to the chat
 * data through DispChange.
 */
using UnityEngine;

//--------------------------------------------------
// 表示切替ボタン制御
//--------------------------------------------------
public class DispListButton : MonoBehaviour
{
    [SerializeField]
    private UILabel m_buttonLabel;
    [SerializeField]
    private UISlicedSprite m_buttonBack;

    /// <summary>
    /// Starts true, but Awake overwrites it through the setter so the colour matches the stored
    /// state.
    /// </summary>
    private bool m_dispOnOffFlag = true;

    /// <summary>
    /// Grey tint for the background when the category is turned off.
    /// </summary>
    private Color m_color = new Color(0.6f, 0.6f, 0.6f);

    public ChatTypeInfo chatTypeInfo { get; private set; }

    /// <summary>
    /// Every assignment recolours the background, including the first one in Awake.
    /// </summary>
    public bool dispOnOffFlag
    {
        set
        {
            //表示非表示切り替え
            m_dispOnOffFlag = value;
            if (m_dispOnOffFlag)
            {
                m_buttonBack.color = Color.white;
            }
            else
            {
                m_buttonBack.color = m_color;
            }
        }
        get
        {
            return m_dispOnOffFlag;
        }
    }

    /// <summary>
    /// The same maslBit that DetailChatExec.FilterLog tests against the display mask.
    /// </summary>
    public int category_bit
    {
        get
        {
            return this.chatTypeInfo.maslBit;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        this.chatTypeInfo = GetChatType(this.gameObject);
        this.dispOnOffFlag = GameSystem.inst.chatDatas.TypeEnabled(category_bit);
    }

    private void OnClick()
    {
        // The flag is flipped before DispChange so the chat data receives the new value.
        this.dispOnOffFlag = !this.dispOnOffFlag;
        GameSystem.inst.chatDatas.DispChange(this.chatTypeInfo.type, this.dispOnOffFlag);
    }

    private ChatTypeInfo GetChatType(GameObject component)
    {
        //ボタンに応じた文字データ作成
        switch (component.name)
        {
            case "SayButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
                }
            case "AllianceButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.ALLIANCE);
                }
            case "ShoutButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.SHOUT);
                }
            case "PartyButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.PARTY);
                }
            case "GuildButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.GUILD);
                }
            case "WisperButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.WHIS);
                }
            case "SysButton":
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.SYSTEM);
                }
            default:
                {
                    return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
                }
        }//switchEnd
    }
}//classEnd
