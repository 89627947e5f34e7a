/*
 * One row of the PvP total ranking: the rank, the team (RankInfo: leader's name, level) and its
 * points. SetLabelColor marks the player's own team, ChangeColor the selected row.
 */
using UnityEngine;

public class GvgRankingBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 255);
	static readonly Color MY_TEAM_COLOR = Color.yellow;

	[SerializeField]
	UILabel m_RankLabel;
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_PointLabel;
	[SerializeField]
	UISprite m_Background;

	PvpTotalRanking m_RankInfo;
	int m_Rank;

	public PvpTotalRanking RankInfo
	{
		get { return m_RankInfo; }
		set
		{
			m_RankInfo = value;
			m_NameLabel.text = value.name + " Lv" + value.level;
		}
	}

	public int Rank
	{
		get { return m_Rank; }
		set
		{
			m_Rank = value;
			m_RankLabel.text = value.ToString();
		}
	}

	public string Point
	{
		get { return m_PointLabel.text; }
		set { m_PointLabel.text = value; }
	}

	/// <summary>自分のチームなら文字の色を変える</summary>
	public void SetLabelColor(bool is_my_team)
	{
		Color color = is_my_team ? MY_TEAM_COLOR : Color.white;
		m_RankLabel.color = color;
		m_NameLabel.color = color;
		m_PointLabel.color = color;
	}

	/// <summary>選択中なら背景の色を変える</summary>
	public void ChangeColor(bool is_select)
	{
		m_Background.color = is_select ? SELECT_COLOR : Color.white;
	}
}
