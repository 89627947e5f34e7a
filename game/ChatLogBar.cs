/*
 * Shows one chat log line in NGUI labels and paints the name, colon and message in the colour of
 * the line's chat type, keeping the sender's number and original name for later lookups.
 */
using UnityEngine;

public class ChatLogBar : MonoBehaviour {

    [SerializeField]
    UILabel m_NameLabel;
    [SerializeField]
    UILabel m_MessageLabel;
    [SerializeField]
    UILabel m_ColonLabel;
    

    private ChatTypeInfo m_chatType;
    private int m_charNo;
    private string m_OriginName;

    public int CharNo { get { return m_charNo; } }
    public string CharName { get { return m_OriginName; } }
    public string Msg { get { return m_MessageLabel.text; } }
    public ChatTypeInfo chatType { get { return m_chatType; } }

    // UI設定
    public void SetData(string in_name, string in_message, ChatType in_chatType, int in_charNo,string in_originName,string in_colon)
    {
        this.m_NameLabel.text = in_name;
        this.m_MessageLabel.text = in_message;
        this.m_chatType = ChatTypeInfo.GetChatTypeInfo(in_chatType);
        this.m_charNo = in_charNo;
		this.m_OriginName = in_originName;
        m_ColonLabel.text = in_colon;

        // Requires a type that is in the ChatTypeInfo table; for any other type m_chatType is null
        // and reading its colour throws.
        var tColor = m_chatType.color;
        m_MessageLabel.color = tColor;
        m_ColonLabel.color = tColor;
        m_NameLabel.color = tColor;
	}
}
