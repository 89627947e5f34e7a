/*
 * The world-vs-world fixed chat choice (menu icon). Back or the back key close it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WvWFixedChatSelectWindow : UiPanelControl
{
	/// <summary>
	/// Prefab path under the UI root that Create loads.
	/// </summary>
	public const string kResourcePath = "ui/WvW/WvWFixedChatSelectWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;



	public static WvWFixedChatSelectWindow Create()
	{
		WvWFixedChatSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<WvWFixedChatSelectWindow>();

		// Clears the text saved in the prefab, so every new window opens with an empty info line.
		window.m_InfoLabel.text = string.Empty;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetBackButton(m_BackButton);
	}

	public override void OnBackKey()
	{
		// Destroys the whole window object, not just this component.
		Destroy(gameObject);

	}
}
