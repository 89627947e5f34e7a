/*
 * First page of avatar recycling, opened from the creation categories. Back or the back key answer
 * BACK through WindowAction (set after Create) and destroy the page.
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
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (WindowAction != null) { WindowAction(GameConstants.WindowResult.BACK); }
	}
}
