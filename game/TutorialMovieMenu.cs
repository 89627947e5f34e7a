/*
 * The list of tutorial movies (help book, menu icon). Back or the back key close it; callers wait
 * until it is gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialMovieMenu : UiPanelControl
{
	public const string kResourcePath = "ui/Tutorial/TutorialMovieMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;



	public static TutorialMovieMenu Create()
	{
		TutorialMovieMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TutorialMovieMenu>();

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
		Destroy(gameObject);

	}
}
