/*
 * The trade menu of the stall: back or the back key close it and answer false through the
 * callback. GetApplyingTradeInfo reads the trade list from the server and hands the first trade
 * of it (null when there is none) to dst, which is how the agreed-trade window refreshes the
 * trade it shows.
 */
using System;
using System.Collections;
using UnityEngine;

public class TradeMenuWindow : UiPanelControl
{
	public const string kResourcePath = "ui/TradeWindow/TradeMenuWindow";

	[SerializeField]
	GameObject m_BackButton;

	Action<bool> m_Result;

	public static TradeMenuWindow Create(Action<bool> result)
	{
		TradeMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TradeMenuWindow>();
		window.m_Result = result;
		return window;
	}

	/// <summary>取引一覧の先頭（無ければ null）</summary>
	public static IEnumerator GetApplyingTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> dst)
	{
		TradeListResponse.TradeDisplayInfo? info = null;
		yield return CommonApi.TradeListStart((list, repeat) =>
		{
			if (list != null && list.Length > 0)
			{
				info = list[0];
			}
		}, null, new long[0]);
		dst(info);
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
		if (m_Result != null)
		{
			m_Result(false);
		}
	}
}
