/*
 * Draws one friend row in the address list. Assigning _FriendInfo fills the name, the formatted
 * player number, the level and the short job name from the job table, and callers tint the text
 * and background to show selection. IsNotSelect is only stored here, for callers to read.
 */
using UnityEngine;

public class FriendAddressBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_playerNoLabel;
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UILabel m_JobLabel;
	[SerializeField]
	private UILabel m_LevelTextLabel;
	[SerializeField]
	private UISprite m_Background;
	private FriendInfo m_FriendInfo;
	private bool m_IsNotSelect;

	public FriendInfo _FriendInfo
	{
		set
		{
			m_FriendInfo = value;
			m_NameLabel.text = m_FriendInfo.inCharaName;
			// The table text is a format pattern whose single argument is the character number;
			// its surrounding double quotes are trimmed first.
			m_playerNoLabel.text = string.Format(StringTable.TrimDoubleQuotes(
				StringTable.GetStringTable(StringTable.TableData.bmp_string_0399)),
				m_FriendInfo.inCharaNo);
			m_LevelLabel.text = m_FriendInfo.inLevel.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName((int)m_FriendInfo.inJobNo);
		}
		get
		{
			return m_FriendInfo;
		}
	}

	public bool IsNotSelect
	{
		set
		{
			m_IsNotSelect = value;
		}
		get
		{
			return m_IsNotSelect;
		}
	}

	/// <summary>
	/// The player-number label keeps its own color.
	/// </summary>
	public void SetLabelColor(Color color)
	{
		m_NameLabel.color = color;
		m_LevelLabel.color = color;
		m_JobLabel.color = color;
		m_LevelTextLabel.color = color;
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_Background.spriteName = "windowFrameWhite";
			m_Background.color = new Color32(0x54, 0xff, 0x00, 80);
		}
		else
		{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32(0xff, 0xff, 0xff, 0xff);
		}
	}
}
