/*
 * The status screen's main window: the character's base stats and free status points, read from
 * the server by Init. After a simulation (Init(true)) it shows the simulated stats with the
 * difference and the points left (m_diffStatus, m_diffStatusPt). The status up button opens the
 * point allocation (StatusUpWindow), close or the back key end the screen.
 */
using System.Collections;
using UnityEngine;

public class StatusMainWindow : UiPanelControl
{
	/// <summary>基本ステータス</summary>
	public struct StatusValue
	{
		public short STR;
		public short VIT;
		public short INT;
		public short DEX;
		public short MEN;

		public static StatusValue FromPacket(ChrStatResponsePacket packet)
		{
			StatusValue value = new StatusValue();
			if (packet != null)
			{
				value.STR = packet.inBaseSTR;
				value.VIT = packet.inBaseVIT;
				value.INT = packet.inBaseINT;
				value.DEX = packet.inBaseDEX;
				value.MEN = packet.inBaseMEN;
			}
			return value;
		}

		public override string ToString()
		{
			return string.Format("STR {0}\nVIT {1}\nINT {2}\nDEX {3}\nMEN {4}", STR, VIT, INT, DEX, MEN);
		}
	}

	[SerializeField]
	UILabel m_StatusLabel;
	[SerializeField]
	UILabel m_DiffLabel;
	[SerializeField]
	UILabel m_StatusPtLabel;
	[SerializeField]
	GameObject m_StatusUpButton;
	[SerializeField]
	GameObject m_CloseButton;

	public StatusValue m_Status;
	public short m_StatusPt;
	public StatusValue m_diffStatus;
	public short m_diffStatusPt;

	StatusWindowManager m_Manager;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_StatusUpButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	void Start()
	{
		StartCoroutine(Init(false));
	}

	public void SetManager(StatusWindowManager manager)
	{
		m_Manager = manager;
	}

	public void SetStatusPt(short point)
	{
		m_StatusPt = point;
		m_StatusPtLabel.text = point.ToString();
	}

	/// <summary>表示を作る（is_simulate ならシミュレート結果を出す）</summary>
	public IEnumerator Init(bool is_simulate)
	{
		ChrStatResponsePacket packet = null;
		yield return CommonApi.GetCharaStatusStart(res => packet = res);
		StatusValue now = StatusValue.FromPacket(packet);
		if (is_simulate)
		{
			m_StatusLabel.text = Add(now, m_diffStatus).ToString();
			m_DiffLabel.text = m_diffStatus.ToString();
			SetStatusPt(m_diffStatusPt);
		}
		else
		{
			m_Status = now;
			m_StatusLabel.text = now.ToString();
			m_DiffLabel.text = string.Empty;
			SetStatusPt(packet != null ? packet.inStatPt : (short)0);
		}
	}

	static StatusValue Add(StatusValue a, StatusValue b)
	{
		StatusValue r = a;
		r.STR += b.STR;
		r.VIT += b.VIT;
		r.INT += b.INT;
		r.DEX += b.DEX;
		r.MEN += b.MEN;
		return r;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_Manager == null)
		{
			return;
		}
		if (component == m_StatusUpButton)
		{
			m_Manager.ChangeStatusUp(false);
		}
		else if (component == m_CloseButton)
		{
			m_Manager.CloseAll();
		}
	}

	public override void OnBackKey()
	{
		if (m_Manager != null)
		{
			m_Manager.CloseAll();
		}
	}
}
