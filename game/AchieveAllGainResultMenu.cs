/*
 * Result of taking all achievement rewards at once: the title, the items gained and where they
 * were put. OK or the back key close it and run the callback.
 */
using System;
using UnityEngine;

public class AchieveAllGainResultMenu : UiPanelControl
{
	public const string kResourcePath = "ui/AchievementWindow/AchieveAllGainResultMenu";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_ItemLabel;
	[SerializeField]
	UILabel m_PlaceLabel;
	[SerializeField]
	GameObject m_OkButton;

	Action m_OnClose;

	public static AchieveAllGainResultMenu Create(Action on_close, string title, string gain_items, string reward_place)
	{
		AchieveAllGainResultMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<AchieveAllGainResultMenu>();
		menu.m_OnClose = on_close;
		menu.m_TitleLabel.text = title;
		menu.m_ItemLabel.text = gain_items;
		menu.m_PlaceLabel.text = reward_place;
		return menu;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OkButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}
}
