/*
 * One row of a result list that shows a name and a score; SetMyInfoColor tints both labels green
 * for the player's own entry.
 */
using UnityEngine;

public class OfficialPvResultBar : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;

    [SerializeField]
    private UILabel ScoreLabel;

    private readonly Color32 MY_INFO_COLOR = new Color32(0, 255, 0, 255);

    public void SetMyInfoColor()
    {
        NameLabel.color = MY_INFO_COLOR;
        ScoreLabel.color = MY_INFO_COLOR;
    }

    public void SetInfo(string team_name, int score, float in_windowHalfSize)
    {
        NameLabel.text = team_name;
        ScoreLabel.text = score.ToString();
    }
}
