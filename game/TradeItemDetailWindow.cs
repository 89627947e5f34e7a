/*
 * Detail of one item of a trade: its name, count and description. Close or the back key answer
 * the callback (with Close) and destroy the window.
 */
using System;
using UnityEngine;

public class TradeItemDetailWindow : UiPanelControl
{
	public const string kResourcePath = "ui/TradeWindow/TradeItemDetailWindow";

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_CountLabel;
	[SerializeField]
	UILabel m_DescLabel;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GameConstants.WindowResult> m_Result;

	public static TradeItemDetailWindow Create(Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag item)
	{
		TradeItemDetailWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TradeItemDetailWindow>();
		window.m_Result = result;
		// When find returns null for itemNo, name and description stay empty while the count is
		// still shown.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		window.m_NameLabel.text = element != null ? element.jpName : string.Empty;
		window.m_CountLabel.text = item.itemCount.ToString();
		window.m_DescLabel.text = element != null ? element.jpDescription : string.Empty;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		// Only the close button is routed to OnChildClick; no back button is set here.
		AddRedirectComponentToChild(m_CloseButton);
	}

	public override void OnChildClick(GameObject component)
	{
		// Other child clicks are ignored, and base.OnChildClick is not called.
		if (component == m_CloseButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		// Unity's Destroy takes effect at the end of the frame, so the callback still runs with
		// the window intact; it answers Close.
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
	}
}
