/*
 * One row of a player ranking list. Assigning RankInfo fills the name, level and points; for
 * league entries it replaces the level with a league rank icon and shows the points in league
 * format. SetLabelColor turns the player's own row green and every other row white.
 */
using UnityEngine;

public class PlayerRankingBar : MonoBehaviour
{
    [SerializeField]
    private UILabel rankLabel;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UILabel pointLabel;
    [SerializeField]
    private UILabel levelTextLabel;
    [SerializeField]
    private UISlicedSprite BackSprite;
    [SerializeField]
    private UISprite LeagueRankSprite;


    private PvpTotalRanking m_RankInfo;
    private int m_PlayerNo;

    //自分自身のランク表記顔色
    private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

    /// <summary>
    /// ランキング情報設定
    /// </summary>
    public PvpTotalRanking RankInfo
    {
        set
        {
            // PlayerNo is taken from the entry, so it follows the data unless the PlayerNo setter
            // overwrites it later; the rank is not set here but through Rank.
            m_RankInfo = value;
            m_PlayerNo = m_RankInfo.character_no;
            Name = m_RankInfo.name;
            Level = m_RankInfo.level;
            Point = m_RankInfo.pvp_point;

            // The rank sprite is shown only for league entries; non-league entries keep the level
            // labels and the plain "P" points.
            LeagueRankSprite.enabled = m_RankInfo.league_response;
            if (m_RankInfo.league_response)
            {
                levelTextLabel.text = string.Empty;
                levelLabel.text = string.Empty;
                // Overwrites the plain points text written by Point above, using the same
                // pvp_point value in league format.
                LeaguePoint = m_RankInfo.pvp_point;
                LeagueUtil.SetRankSprite(LeagueRankSprite, m_RankInfo.league_rank);
            }
        }
        get
        {
            return m_RankInfo;
        }
    }

    public int PlayerNo
    {
        get
        {
            return m_PlayerNo;
        }
        set
        {
            m_PlayerNo = value;
        }
    }

    /// <summary>
    /// 名前設定
    /// </summary>
    public string Name
    {
        set
        {
            nameLabel.text = value;
        }
    }

    /// <summary>
    /// ランク設定
    /// </summary>
    public int Rank
    {
        set
        {
            rankLabel.text = value.ToString();
        }
    }

    /// <summary>
    /// レベル設定
    /// </summary>
    public int Level
    {
        set
        {
            levelLabel.text = value.ToString();
        }
    }

    /// <summary>
    /// ポイント設定
    /// </summary>
    public int Point
    {
        set
        {
            pointLabel.text = value.ToString() + "P";
        }
    }

    public int LeaguePoint
    {
        set
        {
            // The points are passed as the single format argument to a localized StringTable
            // template.
            pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_WORD_POINT), value.ToString());
        }
    }

    /// <summary>
    /// ラベルカラー変更処理
    /// </summary>
    /// <param name="IsOwn">自分自身かどうか</param>
    public void SetLabelColor(bool IsOwn)
    {
        if (IsOwn)
        {
            //自分が対象の場合
            if (rankLabel != null)
            {
                rankLabel.color = MY_RANK_COLOR;
            }
            nameLabel.color = MY_RANK_COLOR;
            levelLabel.color = MY_RANK_COLOR;
            pointLabel.color = MY_RANK_COLOR;
            levelTextLabel.color = MY_RANK_COLOR;
        }
        else
        {
            //それ以外
            if (rankLabel != null)
            {
                rankLabel.color = Color.white;
            }
            nameLabel.color = Color.white;
            levelLabel.color = Color.white;
            pointLabel.color = Color.white;
            levelTextLabel.color = Color.white;
        }
    }
}
