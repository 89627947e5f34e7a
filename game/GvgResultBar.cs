/*
 * One team's row in a match-result list: rank, guild name, then either a kill/death record or
 * points, plus a highlight for the player's own team.
 */
using UnityEngine;

public class GvgResultBar : MonoBehaviour
{
    private const string SELECT_SPRITE = "windowFrameWhite";

    [SerializeField]
    private UILabel rankLabel;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel recordLabel;
    [SerializeField]
    private UILabel rankingPointLabel;
    [SerializeField]
    private UISlicedSprite back;

    //選択色
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    public void SetName(string name)
    {
        nameLabel.text = name;
    }

    /// <summary>
    /// 選択色設定
    /// </summary>
    public void SetSelectColor()
    {
        back.spriteName = SELECT_SPRITE;
        back.color = SELECT_COLOR;
    }

    public void SetInfo(PvpRoomTeamInfo info, int rank)
    {
        rankLabel.text = rank.ToString();
        // Example: 12 kills and 3 deaths show as "12/3".
        recordLabel.text = info.all_kill_count + "/" + info.all_dead_count;
    }

    public void SetBtlRoyalInfo(PvpRoomTeamInfo info, int rank)
    {
        rankLabel.text = rank.ToString();
        recordLabel.text = info.score + "P";
    }

    public void SetRankingGvGInfo(PvpRoomTeamInfo info, int rank)
    {
        rankLabel.text = rank.ToString();
        recordLabel.text = info.all_kill_count + "/" + info.all_dead_count;
        // The points label is optional in the prefab; a negative score leaves the label as it was.
        if ( null != rankingPointLabel && 0 <= info.rankingScore )
        {
            rankingPointLabel.text = info.rankingScore + "P";
        }
    }

    public void SetPvBtlRoyalWindow()
    {
        // Sets fixed sizes and positions for the battle-royal layout, replacing the prefab's
        // layout.
        this.back.transform.localScale = new Vector3(450f, 60f, 1f);
        this.rankLabel.transform.localPosition = new Vector3(-205f, 0f, -1f);
        this.nameLabel.transform.localPosition = new Vector3(-130f, 0f, -1f);
    }
}
