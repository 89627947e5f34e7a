/*
 * The PvP room lobby's count battle result: Init reads the last result from the server; OK or the
 * back key return to the room list.
 */
using System.Collections;
using UnityEngine;

public class PvRoomCountResultWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_OkButton;

	public PvpCountResultResponse Result { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
	}

	public IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpCountResultGetStart(res => Result = res);
		CommonUtilBase.DeleteConnectDialog();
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
		if (PvRoomWindowManager.inst != null)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}
}
