/*
 * A scroll-list bar holding one job and its display state. Setting JobInfo also writes the name
 * label, and Select and NotSelect swap the background between the selected and unselected base
 * colors and sprites. SetQuestionBar masks the bar and marks it Hide.
 */
using UnityEngine;

public class ThirdJobChangeMenuBar : ScrollBarBase
{
	[SerializeField]
	UISprite m_BackSprite;

	public enum ThirdJobState
	{
		Hide,
		Lock,
		Unlock,
		Master,
	}

	private JobElement m_JobInfo;
	public JobElement JobInfo{
		get{
			return m_JobInfo;
		}
		set{
			m_JobInfo = value;
			NameLabel.text = value.name;
		}
	}
	
	private ThirdJobState m_JobState;
	public ThirdJobState JobState{
		get{
			return m_JobState;
		}
		set{
			m_JobState = value;
		}
	}
	
	void Start () {
		GetPanelRange();
	}

	public void SetQuestionBar(){
		NameLabel.text = "???";
		m_BackSprite.color = Color.gray;
		m_NameLabel.color = Color.gray;
		m_JobState = ThirdJobState.Hide;
	}

	public void Select(){
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}
	
	public void NotSelect(){
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}

}
