/*
 * Shows a rank as stars: every child sprite gets the icon chosen for the rank, and only the first
 * few stay active.
 */
using UnityEngine;

/// <summary>ランク星アイコンマネージャー</summary>
public class RankIconManager : MonoBehaviour
{
    /// <summary>
    /// ランク星アイコン設定
    /// </summary>
    /// <param name="rank">ランク</param>
    public void SetRank(int rank)
    {
        if (rank < 0) return;

        UISprite[] objects = transform.GetComponentsInChildren<UISprite>(true);

        int StarIndex = ItemData.CalcRankIconIndex(rank);
        int starCount = 0;
        if (rank > 0)
        {
            // With 5 sprites, rank 7 shows 2 stars, rank 10 shows 5 and rank 0 shows none;
            // negative ranks change nothing.
            starCount = (rank % objects.Length);

            starCount = (starCount == 0) ? objects.Length : starCount;
        }

        for (int i = objects.Length - 1; i >= 0; i--)
        {
            objects[i].spriteName = ItemData.LankIconName[StarIndex];

            objects[i].gameObject.SetActive((i + 1 <= starCount));
        }
    }
}
