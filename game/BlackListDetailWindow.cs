/*
 * One player's detail for the black list (Player: name, level, job). Report hands the window to
 * the first callback (which opens the report on the player), close and the back key to the second
 * (which shows the caller again and destroys this window).
 */
using System;
using System.Collections;
using UnityEngine;

public class BlackListDetailWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_ReportButton;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GameObject> m_OnReport;
	Action<GameObject> m_OnClose;

	public BlackListSearchWindow.OPCInfo Player { get; set; }

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_ReportButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	public IEnumerator Init(Action<GameObject> on_report, Action<GameObject> on_close)
	{
		m_OnReport = on_report;
		m_OnClose = on_close;
		m_NameLabel.text = Player.name;
		m_InfoLabel.text = "Lv" + Player.level + " " + GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(Player.jobNo);
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ReportButton && m_OnReport != null)
		{
			m_OnReport(gameObject);
		}
		else if (component == m_CloseButton && m_OnClose != null)
		{
			m_OnClose(gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (m_OnClose != null)
		{
			m_OnClose(gameObject);
		}
	}
}
