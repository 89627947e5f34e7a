/*
 * One campaign of the unit campaign window: its name and whether it is applied (data). A click
 * calls onClick with the data; Select / NonSelect mark it.
 */
using System;
using UnityEngine;

public class UnitCampaignBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 255);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	GameObject m_AppliedMark;
	[SerializeField]
	UISprite m_Background;

	UnitCampaignControl.UnitCampaignBarData m_Data;

	public Action<UnitCampaignControl.UnitCampaignBarData> onClick { get; set; }

	public UnitCampaignControl.UnitCampaignBarData data
	{
		get { return m_Data; }
		set
		{
			m_Data = value;
			m_NameLabel.text = (value != null && value.element != null) ? value.element.name : string.Empty;
			m_AppliedMark.SetActive(value != null && value.isApplied);
		}
	}

	public void Select()
	{
		m_Background.color = SELECT_COLOR;
	}

	public void NonSelect()
	{
		m_Background.color = Color.white;
	}

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(m_Data);
		}
	}
}
