/*
 * The stall's buy window, which StreetStallManager opens from the stall menu's Buy: it lists the others'
 * items on sale (CommonApi.AuctionDisplayListRecentStart), one row each ("name xcount"); a row's tap buys
 * one of it (CommonApi.AuctionBuyStart). A stall with a password refuses the purchase (FAILED): then
 * StStallPassInputWindow asks the pass and the purchase is tried again with it. Back or the back key
 * return to the stall menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallBuySearchSelectWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	UIGrid m_ItemGrid;

	readonly List<GameObject> m_Rows = new List<GameObject>();
	readonly List<AuctionDisplayInfo> m_Items = new List<AuctionDisplayInfo>();

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	IEnumerator Start()
	{
		yield return UpdateList();
	}

	// 販売中のアイテム一覧
	IEnumerator UpdateList()
	{
		AuctionDisplayInfo[] found = null;
		yield return CommonApi.AuctionDisplayListRecentStart((infoS, repeat) => { found = infoS; }, 100, 0, 0, 0, false, false);
		foreach (GameObject row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();
		m_Items.Clear();
		foreach (AuctionDisplayInfo info in found ?? new AuctionDisplayInfo[0])
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_no);
			GameObject row = new GameObject("Item" + m_Rows.Count);
			row.transform.parent = m_ItemGrid.transform;
			row.transform.localScale = Vector3.one;
			row.AddComponent<UILabel>().text = (element != null ? element.jpName : info.item_no.ToString()) + " x" + info.current_item_count;
			row.AddComponent<BoxCollider>();
			AddRedirectComponentToChild(row);
			m_Rows.Add(row);
			m_Items.Add(info);
		}
		m_ItemGrid.repositionNow = true;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
			return;
		}
		int index = m_Rows.IndexOf(component);
		if (index >= 0)
		{
			StartCoroutine(Buy(m_Items[index], string.Empty));
		}
	}

	// 1個購入（パスワード付きならパスワードを聞いてもう一度）
	IEnumerator Buy(AuctionDisplayInfo info, string password)
	{
		ServerApiResult result = ServerApiResult.error;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AuctionBuyStart((res) => { result = res; }, info.display_no, 1, false, password);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.FAILED && password.Length == 0)
		{
			StStallPassInputWindow pass = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/StreetStall/StStallPassInputWindow").GetComponent<StStallPassInputWindow>();
			while (pass.gameObject.activeSelf)
			{
				yield return null;
			}
			Destroy(pass.gameObject);
			if (pass.IsOK)
			{
				yield return Buy(info, pass.AnswerPass ?? string.Empty);
			}
			yield break;
		}
		bool closed = false;
		OkWindowExec.Create((res) => { closed = true; }, StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SELECT_BUY),
			StringTable.StringTableGetValue(result == ServerApiResult.SUCCESS ? "STALL_BUY_DONE" : result == ServerApiResult.not_enough_money ? "STALL_BUY_NO_MONEY" : "STALL_BUY_FAILED"));
		while (!closed)
		{
			yield return null;
		}
		yield return UpdateList();
	}

	public override void OnBackKey()
	{
		StreetStallManager.inst.ChangeSelect();
	}
}
