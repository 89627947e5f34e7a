/*
 * One selectable row in the guild list. SetInfo fills the name and count labels and records the
 * guild number, and the background sprite and tint show whether the row is selected.
 */
using UnityEngine;

public class SiegeAllianceGuildBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_MemberNumLabel;

	[SerializeField]
	private UISlicedSprite m_Background;

	/// <summary>
	/// Stays 0 until an AllianceData or GuildInfo overload runs; SetInfo(string) leaves it
	/// unchanged.
	/// </summary>
	private int m_GuildNo;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	#region アクセサ

	public int GuildNo { get { return m_GuildNo; } set { m_GuildNo = value; } }

	public string MemberNum { set { m_MemberNumLabel.text = value; } }

	#endregion

	// これは必ずしも機能するとは限らない。はみ出ていたら無理に直しようがない
	public void SetPivotAndPos(UIWidget.Pivot pivot, Vector3 pos)
	{
		m_NameLabel.pivot = pivot;
		m_NameLabel.transform.localPosition = pos;
	}

	/// <summary>
	/// ギルド名を検索結果から入力
	/// </summary>
	public void SetInfo(AllianceData data)
	{
		m_NameLabel.text = data.guild_name;
		m_MemberNumLabel.text = data.alliance_cnt.ToString();
		m_GuildNo = data.guild_no;
	}

	/// <summary>
	/// ギルド名をギルド情報から入力
	/// </summary>
	public void SetInfo(GuildInfo info, int num)
	{
		m_NameLabel.text = info.name;
		m_MemberNumLabel.text = num.ToString();
		m_GuildNo = info.guild_no;
	}

	/// <summary>
	/// ギルド名を直接入力
	/// </summary>
	public void SetInfo(string name)
	{
		m_NameLabel.text = name;
		m_MemberNumLabel.text = string.Empty;
	}

	public void BackColorCheck(int guild_no)
	{
		// Rows with no guild number (0 or below) keep their current background.
		if (m_GuildNo <= 0)
			return;

		if (m_GuildNo == guild_no) // 選択しているギルド
		{
			// The sprite name serves as the selection state, so the color is rewritten only when
			// the sprite actually changes.
			if (m_Background.spriteName != SELECT_SPRITE)
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}
		}
		else // 選択していないギルド
		{
			if (m_Background.spriteName != NON_SELECT_SPRITE)
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
		}
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			// Writes the same sprites and colors as the constants above, without checking the
			// current state.
			m_Background.spriteName = "windowFrameWhite";
			m_Background.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32(255, 255, 255, 255);
		}
	}
}
