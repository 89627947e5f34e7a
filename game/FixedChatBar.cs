/*
 * One row of the fixed-message list. SetInfo writes the row number and message into two Text
 * labels and keeps the message in FixedString. The two colour methods tint the message label white
 * or grey.
 */
using UGUI;
using UnityEngine.UI;
using UnityEngine;

public class FixedChatBar : ButtonControlBase<FixedChatBar>
{
    //--- 定型文リスト用コンポーネント　------------------------------------------------

    [SerializeField]
    private Text m_CountLabel = null;		// 定型文番号

    [SerializeField]
    private Text m_Label = null;			// 定型文内容

    /// <summary>
    /// Kept apart from the label; Label reads back whatever the Text component currently shows.
    /// </summary>
    private string m_FixedString;

    public string CountLabel
    {
        get { return this.m_CountLabel.text; }
        private set { this.m_CountLabel.text = value; }
    }

    public string Label
    {
        get { return this.m_Label.text; }
        private set { this.m_Label.text = value; }
    }

    public string FixedString
    {
        get { return this.m_FixedString; }
        private set { this.m_FixedString = value; }
    }

    public void SetWhiteColor()
    {
        this.m_Label.color = Color.white;
    }

    public void SetGreyColor()
    {
        this.m_Label.color = Color.gray;
    }

    public void SetInfo(int index, string fixedString)
    {
        // The row number is shown as given; no offset is added.
        CountLabel = index.ToString();
        Label = fixedString;
        FixedString = fixedString;
    }
}
