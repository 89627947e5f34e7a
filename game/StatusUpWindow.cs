/*
 * The status screen's point allocation: one row per base stat (StatusUpBar) on which the free
 * points (currentStatusPt) are spread. Decide asks the server what the stats would become and
 * shows that on the main window (ChangeSimulate, with the points added and those left); back
 * returns to the main window.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The point allocation window over the five base stats. StatusWindowManager sets it up through
/// SetMane, SetStatus and SetStatusPt, and the window answers through ChangeMain or ChangeSimulate.
/// </summary>
public class StatusUpWindow : StatusUpWindowBase
{
	/// <summary>1 項目に振れる最大のポイント</summary>
	const int kStatusCap = 999;

	[SerializeField]
	StatusUpBar m_StrBar;
	[SerializeField]
	StatusUpBar m_VitBar;
	[SerializeField]
	StatusUpBar m_IntBar;
	[SerializeField]
	StatusUpBar m_DexBar;
	[SerializeField]
	StatusUpBar m_MenBar;
	[SerializeField]
	UILabel m_StatusPtLabel;
	[SerializeField]
	GameObject m_DecideButton;
	[SerializeField]
	GameObject m_BackButton;

	StatusWindowManager m_Manager;
	/// <summary>
	/// Holds the base stats from SetStatus. They are shown as the result when the server returns no
	/// status.
	/// </summary>
	StatusMainWindow.StatusValue m_Status;
	/// <summary>
	/// True while SimulateTask waits on the server. Clicks and the back key are dropped during that
	/// time, so a second request or leaving the window cannot start mid-request.
	/// </summary>
	bool m_IsTask;

	protected override void Awake()
	{
		base.Awake();
		// Every row's plus button checks this cap, so a row stops at 999 placed points even while
		// free points remain.
		STATUS_CAP = kStatusCap;
		// AllOnPlusButton and AllOffPlusButton walk the bars in this order. All five must be set
		// in the inspector before Awake runs.
		m_BarList.AddRange(new StatusUpBar[] { m_StrBar, m_VitBar, m_IntBar, m_DexBar, m_MenBar });
		foreach (StatusUpBar bar in m_BarList)
		{
			// Each row reaches the free points and UpdateStatusPt through this back reference, so
			// it must be set before any click.
			bar.StUpWindow = this;
		}
		AddRedirectComponentToChild(m_DecideButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public void SetMane(StatusWindowManager manager)
	{
		m_Manager = manager;
	}

	public void SetStatus(StatusMainWindow.StatusValue status)
	{
		m_Status = status;
		// Each row starts at 0 placed points, so its minus button cannot go below zero. The second
		// argument is only the value shown.
		m_StrBar.SetValue(0, status.STR);
		m_VitBar.SetValue(0, status.VIT);
		m_IntBar.SetValue(0, status.INT);
		m_DexBar.SetValue(0, status.DEX);
		m_MenBar.SetValue(0, status.MEN);
	}

	public void SetStatusPt(short point)
	{
		currentStatusPt = point;
		// Redraws at once so the label and the plus buttons match the new count; with 0 points
		// every plus collider is off.
		UpdateStatusPt();
	}

	public override void UpdateStatusPt()
	{
		m_StatusPtLabel.text = currentStatusPt.ToString();
		// The plus buttons switch together. Any row may take a free point, and the row itself
		// still checks STATUS_CAP.
		if (currentStatusPt > 0)
		{
			AllOnPlusButton();
		}
		else
		{
			AllOffPlusButton();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_Manager == null || m_IsTask)
		{
			return;
		}
		if (component == m_DecideButton)
		{
			StartCoroutine(SimulateTask());
		}
		else if (component == m_BackButton)
		{
			m_Manager.ChangeMain();
		}
	}

	public override void OnBackKey()
	{
		if (m_Manager != null && !m_IsTask)
		{
			m_Manager.ChangeMain();
		}
	}

	IEnumerator SimulateTask()
	{
		m_IsTask = true;
		// The diff holds the points placed on each row, not stat values: e.g. 3 on STR and 2 on
		// DEX give STR 3, DEX 2 and 0 elsewhere.
		StatusMainWindow.StatusValue diff = new StatusMainWindow.StatusValue();
		// m_NowValue stays at or below 999, so the cast to short keeps the value.
		diff.STR = (short)m_StrBar.m_NowValue;
		diff.VIT = (short)m_VitBar.m_NowValue;
		diff.INT = (short)m_IntBar.m_NowValue;
		diff.DEX = (short)m_DexBar.m_NowValue;
		diff.MEN = (short)m_MenBar.m_NowValue;
		ChrStatResponsePacket result = null;
		// The connect dialog covers the whole server round trip and is removed right after it.
		CommonUtilBase.CreateConnectDialog();
		// The stats go in the order DEX, STR, INT, MEN, VIT, which differs from the row order.
		// Only the status part of the answer is kept.
		yield return CommonApi.CalcChangeStatusStart((res, status) => result = status, diff.DEX, diff.STR, diff.INT, diff.MEN, diff.VIT, m_Manager.IsWvW);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		// With no status from the server, the base stats from SetStatus are shown as the result.
		StatusMainWindow.StatusValue simulated = result != null ? StatusMainWindow.StatusValue.FromPacket(result) : m_Status;
		m_Manager.ChangeSimulate(simulated, diff, currentStatusPt);
	}
}
