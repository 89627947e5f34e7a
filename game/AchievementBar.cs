/*
 * One achievement in the achievement lists: its name and a clear mark. AchiveInfo keeps the
 * achievement the bar stands for; SetInfo fills the bar from an achievement of the data alone.
 * ChangeColor shows whether it is the selected one.
 */
using UnityEngine;

public class AchievementBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_ClearMark;
	[SerializeField]
	UISlicedSprite m_Background;

	/// <summary>このバーの実績</summary>
	public AchievementManager.AchievementInfo AchiveInfo;

	public string AchiveName
	{
		set { m_NameLabel.text = value; }
	}

	public bool ClearFlag
	{
		set { m_ClearMark.enabled = value; }
	}

	public void SetInfo(AchievementElement element)
	{
		AchiveName = element.name;
		ClearFlag = false;
	}

	public void ChangeColor(bool select)
	{
		m_Background.color = select ? SELECT_COLOR : Color.white;
	}
}
