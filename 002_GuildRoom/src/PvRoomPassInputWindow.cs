/*
 * The PvP room lobby's password entry for a room that has one: the typed password (Password) is
 * kept until OK; back or the back key clear it. The lobby keeps it hidden until needed.
 */
using UnityEngine;

public class PvRoomPassInputWindow : UiPanelControl
{
	[SerializeField]
	UIInput m_PasswordInput;
	[SerializeField]
	GameObject m_OkButton;

	public string Password { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OkButton)
		{
			Password = m_PasswordInput.text;
			gameObject.SetActive(false);
		}
	}

	public override void OnBackKey()
	{
		Password = null;
		gameObject.SetActive(false);
	}
}
