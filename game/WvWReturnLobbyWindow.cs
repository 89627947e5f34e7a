/*
 * Asks whether to leave the world-vs-world field; yes goes back to the lobby (entrance 0 of the
 * home field, or the home field alone when it has no such entrance), no or the back key close it.
 * ReturnToLobby is the move itself, also used when the WvW ends (WvWLogoutWindow).
 */
using UnityEngine;

public class WvWReturnLobbyWindow : UiPanelControl
{
	public const string kResourcePath = "ui/WvW/WvWReturnLobbyWindow";

	[SerializeField]
	GameObject m_YesButton;
	[SerializeField]
	GameObject m_NoButton;

	public static WvWReturnLobbyWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<WvWReturnLobbyWindow>();
	}

	/// <summary>ロビー（ホームフィールド）へ移動する</summary>
	public static void ReturnToLobby()
	{
		FieldEntranceElement entrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.homeFieldNo, 0);
		if (entrance != null)
		{
			GameCommandApi.RequestCommand("mapchange", new object[] { entrance.field_no, entrance.position_x, entrance.position_y, entrance.position_z, entrance.angle });
		}
		else
		{
			GameCommandApi.RequestCommand("mapchange", new object[] { NetManager.inst.homeFieldNo });
		}
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_YesButton);
		AddRedirectComponentToChild(m_NoButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_YesButton)
		{
			Destroy(gameObject);
			ReturnToLobby();
		}
		else if (component == m_NoButton)
		{
			Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
