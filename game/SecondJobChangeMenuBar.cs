/*
 * Scroll-list bar for one job: it shows the job's name, holds a state and a reincarnation icon,
 * and switches its background between the selected and unselected looks from ScrollBarBase.
 * SetQuestionBar turns it into a grayed "???" entry in the Hide state.
 */
using UnityEngine;

public class SecondJobChangeMenuBar : ScrollBarBase
{
	public enum SecondJobState
	{
		Hide,
		Lock,
		Unlock,
		Master,
	}

	[SerializeField]
		private UISprite m_BackSprite;				//!< 名前パネルのスプライト
	[SerializeField]
		private UISprite m_reinIconSprite;				//!< 転生アイコンのスプライト

	private JobElement					m_JobInfo;
	private SecondJobState				m_JobState;

	public JobElement JobInfo
	{
		get
		{
			return m_JobInfo;
		}
		set
		{
			m_JobInfo = value;
			// The value must be non-null, because its name is read at once.
			NameLabel.text = value.name;
		}
	}

	public SecondJobState JobState
	{
		get
		{
			return m_JobState;
		}
		set
		{
			// The state is only stored; nothing here changes how the bar looks for it.
			m_JobState = value;
		}
	}

	public bool ReincarnationIconEnable
	{
		set
		{
			m_reinIconSprite.gameObject.SetActive(value);
		}
		get
		{
			return m_reinIconSprite.gameObject.activeSelf;
		}
	}

	void Start()
	{
		GetPanelRange();
	}

	/// <summary>
	/// ？に設定します
	/// </summary>
	public void SetQuestionBar()
	{
		NameLabel.text = "???";

		m_BackSprite.color = Color.gray;
		m_NameLabel.color = Color.gray;
		// The name, background and label turn gray, and the state becomes Hide.
		m_JobState = SecondJobState.Hide;
	}

	/// <summary>
	/// 選択状態にします
	/// </summary>
	public void Select()
	{
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}

	/// <summary>
	/// 未選択状態にします
	/// </summary>
	public void NonSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}
}
