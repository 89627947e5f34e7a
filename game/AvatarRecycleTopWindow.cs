/*
 * First page of avatar recycling, opened from the creation categories. Its select button opens the recycling of
 * avatar items (AvatarRecycleSelectWindow), after which the page shows again, or closes with CLOSE when that window
 * closes the creation; its coin button the recycling by coins (AvatarRecycleCoinWindow) of the bag that the creation
 * read, after which the page shows again. Back or the back key answer BACK through WindowAction (set after Create) and destroy the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleTopWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CreateWindow/AvatarRecycleTopWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_SelectButton;
	[SerializeField]
	GameObject m_CoinButton;

	/// <summary>結果の通知先</summary>
	public Action<GameConstants.WindowResult> WindowAction { get; set; }

	public static AvatarRecycleTopWindow Create()
	{
		AvatarRecycleTopWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<AvatarRecycleTopWindow>();

		window.m_InfoLabel.text = string.Empty;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_SelectButton);
		AddRedirectComponentToChild(m_CoinButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
		else if (component == m_SelectButton)
		{
			gameObject.SetActive(false);
			AvatarRecycleSelectWindow.Create(res =>
			{
				if (res != GameConstants.WindowResult.Close)
				{
					gameObject.SetActive(true);
					return;
				}
				Destroy(gameObject);
				if (WindowAction != null) { WindowAction(GameConstants.WindowResult.CLOSE); }
			});
		}
		else if (component == m_CoinButton)
		{
			gameObject.SetActive(false);
			AvatarRecycleCoinWindow coins = AvatarRecycleCoinWindow.Create();
			coins.WindowAction = res => gameObject.SetActive(true);
			coins.Init(new List<InventoryListResponsePacket.Bag>(CreateWindowManager.m_inst.GetBagItems()));
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (WindowAction != null) { WindowAction(GameConstants.WindowResult.BACK); }
	}
}
