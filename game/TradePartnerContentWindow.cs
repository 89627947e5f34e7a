/*
 * The trade partner's side of an agreed trade, shown beside it: the header, the partner's name,
 * the money and the items the partner offers. It moves with the owner window (the caller hides
 * and shows both); GetFocusObjList gives its item rows for the pad cursor.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradePartnerContentWindow : UiPanelControl
{
	public const string kResourcePath = "ui/TradeWindow/TradePartnerContentWindow";

	[SerializeField]
	UILabel m_HeaderLabel;
	[SerializeField]
	UILabel m_PartnerLabel;
	[SerializeField]
	UILabel m_MoneyLabel;
	[SerializeField]
	UIGrid m_ItemGrid;

	readonly List<GameObject> m_ItemRows = new List<GameObject>();

	public int PartnerPlayerNo { get; private set; }
	public GameObject Owner { get; private set; }

	public static TradePartnerContentWindow Create(TradeListResponse.TradeDisplayInfo info, string header, string partner_name, int partner_player_no, GameObject owner)
	{
		TradePartnerContentWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, true).GetComponent<TradePartnerContentWindow>();
		window.PartnerPlayerNo = partner_player_no;
		window.Owner = owner;
		window.m_HeaderLabel.text = header;
		window.m_PartnerLabel.text = partner_name;
		window.m_MoneyLabel.text = info.money.ToString();
		if (info.itemS != null)
		{
			foreach (MinimumItemInfo item in info.itemS)
			{
				ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.item_no);
				GameObject row = new GameObject("Item" + item.item_no);
				row.transform.parent = window.m_ItemGrid.transform;
				row.transform.localScale = Vector3.one;
				row.AddComponent<UILabel>().text = (element != null ? element.jpName : item.item_no.ToString()) + " x" + item.item_amount;
				row.AddComponent<BoxCollider>();
				window.m_ItemRows.Add(row);
			}
			window.m_ItemGrid.repositionNow = true;
		}
		return window;
	}

	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>(m_ItemRows);
	}
}
