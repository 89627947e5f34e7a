/*
 * The detail pane beside the guild style list: the chosen style's description with its effect (InfoUpdate with
 * the chosen bar), emptied by ResetInfo. The arrow buttons (and ClickUp / ClickDown from the pad)
 * scroll the description a line at a time. instance is the open pane.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildStyleDetailExec : UiPanelControl
{
	const float kScrollStep = 0.1f;

	public static GuildStyleDetailExec instance { get; private set; }

	[SerializeField]
	UILabel m_DescriptionLabel;
	[SerializeField]
	UIScrollBar m_ScrollBar;
	[SerializeField]
	GameObject m_ArrowUpButton;
	[SerializeField]
	GameObject m_ArrowDownButton;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		AddRedirectComponentToChild(m_ArrowUpButton);
		AddRedirectComponentToChild(m_ArrowDownButton);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void ResetInfo()
	{
		m_DescriptionLabel.text = string.Empty;
		m_ScrollBar.scrollValue = 0f;
	}

	public void InfoUpdate(GuildStyleBar bar)
	{
		GuildStyleElement element = bar != null ? bar.StyleElement : null;
		m_DescriptionLabel.text = element != null ? GuildUtil.CreateGuildStyleDescription(element, bar.StatusInfo) : string.Empty;
		m_ScrollBar.scrollValue = 0f;
	}

	public void ClickUp()
	{
		m_ScrollBar.scrollValue -= kScrollStep;
	}

	public void ClickDown()
	{
		m_ScrollBar.scrollValue += kScrollStep;
	}

	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject> { m_ArrowUpButton, m_ArrowDownButton };
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ArrowUpButton)
		{
			ClickUp();
		}
		else if (component == m_ArrowDownButton)
		{
			ClickDown();
		}
	}
}
