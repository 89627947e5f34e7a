/*
 * Asks whether to take the tutorial: listen sets m_isListen, skip leaves it false; either closes
 * (deactivates) the window, which the tutorial flow waits for before reading the answer. The back
 * key counts as skip.
 */
using UnityEngine;

public class TutorialSkipWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_ListenButton;
	[SerializeField]
	GameObject m_SkipButton;

	/// <summary>チュートリアルを受ける</summary>
	public bool m_isListen;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_ListenButton);
		AddRedirectComponentToChild(m_SkipButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ListenButton)
		{
			Answer(true);
		}
		else if (component == m_SkipButton)
		{
			Answer(false);
		}
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	void Answer(bool listen)
	{
		m_isListen = listen;
		gameObject.SetActive(false);
	}
}
