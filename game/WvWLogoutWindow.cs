/*
 * Notice that the world-vs-world has ended: EndWvWTask shows it, waits for OK (or the back key)
 * and then moves the player back to the lobby.
 */
using System.Collections;
using UnityEngine;

public class WvWLogoutWindow : UiPanelControl
{
	public const string kResourcePath = "ui/WvW/WvWLogoutWindow";

	[SerializeField]
	GameObject m_OkButton;

	public static IEnumerator EndWvWTask()
	{
		WvWLogoutWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<WvWLogoutWindow>();
		while (window != null)
		{
			yield return null;
		}
		WvWReturnLobbyWindow.ReturnToLobby();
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
			Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
