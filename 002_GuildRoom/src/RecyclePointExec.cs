/*
 * The recycle point menus opened from the recycle point top menu: converting items into points
 * (ConvertMenuExec) and trading points for items (TradeMenuExec). Each opens its window, waits
 * until it is closed (back or the back key) and then runs onEnd.
 */
using System;
using System.Collections;
using UnityEngine;

public class RecyclePointExec : UiPanelControl
{
	public const string kConvertResourcePath = "ui/RecyclePoint/RecyclePointConvertMenu";
	public const string kTradeResourcePath = "ui/RecyclePoint/RecyclePointTradeMenu";

	[SerializeField]
	GameObject m_BackButton;

	public static IEnumerator ConvertMenuExec(Action onEnd)
	{
		return MenuExec(kConvertResourcePath, onEnd);
	}

	public static IEnumerator TradeMenuExec(Action onEnd)
	{
		return MenuExec(kTradeResourcePath, onEnd);
	}

	static IEnumerator MenuExec(string path, Action onEnd)
	{
		RecyclePointExec menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<RecyclePointExec>();
		while (menu != null)
		{
			yield return null;
		}
		if (onEnd != null)
		{
			onEnd();
		}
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
	}
}
