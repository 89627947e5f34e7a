/*
 * The quest counter's first page: the order categories. It keeps what the quest windows under it
 * read: the bag and warehouse items (Bag, Garage) and the number of accepted quests
 * (AcceptQuestNum), refreshed from the server by InfoUpdate / AcceptOrderCount, and the genres
 * of quests this counter deals in (ShopNo; empty for all). instance is the open menu.
 * OnQuestFinish refreshes the accepted count after a quest is finished.
 * The quest counter NPC opens it (Create, with its genres); a category's button lists the counter's quests of
 * that category in QuestListMenu: those to take (NO_ORDER: neither taken nor cleared), taken (NPC_ACCEPT_ORDER),
 * to report (NPC_REPORT_ORDER: taken, targets met) and cleared (CLEAR_ORDER). Closing it closes those pages.
 */
using System.Collections;
using System.Collections.Generic;
using QuestUtilInfo;
using UnityEngine;

public class QuestOrderCategoryMenu : UiPanelControl
{
	public static QuestOrderCategoryMenu instance { get; private set; }

	public InventoryListResponsePacket.Bag[] Bag { get; private set; }
	public InventoryListResponsePacket.Bag[] Garage { get; private set; }
	/// <summary>受注中のクエスト数</summary>
	public int AcceptQuestNum { get; private set; }
	/// <summary>この窓口で扱うクエストのジャンル（空なら全て）</summary>
	public int[] ShopNo { get; set; }

	public static QuestOrderCategoryMenu Create(int[] shopNo)
	{
		QuestOrderCategoryMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestOrderCategoryMenu").GetComponent<QuestOrderCategoryMenu>();
		menu.ShopNo = shopNo ?? new int[0];
		return menu;
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		Bag = new InventoryListResponsePacket.Bag[0];
		Garage = new InventoryListResponsePacket.Bag[0];
		ShopNo = new int[0];
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		if (QuestListMenu.instance != null)
		{
			Destroy(QuestListMenu.instance.gameObject);
		}
		if (QuestDetailMenu.instance != null)
		{
			Destroy(QuestDetailMenu.instance.gameObject);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "AcceptableButton":
				StartCoroutine(ListCategory(OrderCategory.NO_ORDER));
				break;
			case "AcceptedButton":
				StartCoroutine(ListCategory(OrderCategory.NPC_ACCEPT_ORDER));
				break;
			case "ReportButton":
				StartCoroutine(ListCategory(OrderCategory.NPC_REPORT_ORDER));
				break;
			case "ClearButton":
				StartCoroutine(ListCategory(OrderCategory.CLEAR_ORDER));
				break;
			case "CloseButton":
				Destroy(gameObject);
				break;
		}
	}

	/// <summary>このカテゴリのクエストを一覧に出す（受注中・クリア済みはいま取り直す）</summary>
	IEnumerator ListCategory(OrderCategory category)
	{
		CommonUtilBase.CreateConnectDialog();
		List<QuestAcceptInfo> accepts = new List<QuestAcceptInfo>();
		yield return CommonApi.QuestAcceptListStart(res => accepts.AddRange(res.infoS ?? new QuestAcceptInfo[0]));
		List<int> cleared = new List<int>();
		yield return CommonApi.QuestClearListStart(res => cleared.AddRange(System.Array.ConvertAll(res.infoS ?? new QuestClearInfo[0], c => c.quest_id)));
		yield return InfoUpdate();
		EquipListResponsePacket equip = null;
		yield return CommonApi.GetEquipInfoListStart(res => equip = res);
		CommonUtilBase.DeleteConnectDialog();
		List<QuestElement> quests = new List<QuestElement>();
		foreach (QuestElement quest in GlobalResources.GLOBAL_RESOURCES.questData.elements)
		{
			QuestAcceptInfo accept = accepts.Find(a => a.quest_id == quest.quest_id);
			bool listed = category == OrderCategory.NO_ORDER ? accept == null && !cleared.Contains(quest.quest_id)
				: category == OrderCategory.CLEAR_ORDER ? cleared.Contains(quest.quest_id)
				: accept != null && (category != OrderCategory.NPC_REPORT_ORDER || QuestUtil.GetQuestProgress(quest, accept, Bag, equip, null) >= 100);
			if (listed && QuestUtilBase.isEqualShopNo(quest, ShopNo))
			{
				quests.Add(quest);
			}
		}
		QuestListMenu.Open(quests, category, accepts);
	}

	/// <summary>クエスト完了時（受注数を取り直す）</summary>
	public static void OnQuestFinish(QuestElement quest)
	{
		if (instance != null)
		{
			CommonUtilBase.StartCoroutine(instance.AcceptOrderCount());
		}
	}

	/// <summary>受注中のクエスト数を取り直す</summary>
	public IEnumerator AcceptOrderCount()
	{
		yield return CommonApi.QuestAcceptListStart(res =>
		{
			AcceptQuestNum = (res != null && res.infoS != null) ? res.infoS.Length : 0;
		});
	}

	/// <summary>所持品と受注数を取り直す</summary>
	public virtual IEnumerator InfoUpdate()
	{
		yield return CommonApi.GetInventoryItemListStart(res =>
		{
			Bag = (res != null && res.inBag != null) ? res.inBag : new InventoryListResponsePacket.Bag[0];
		});
		yield return CommonApi.ListupGarageStart((items, count) =>
		{
			Garage = items ?? new InventoryListResponsePacket.Bag[0];
		});
		yield return AcceptOrderCount();
	}

	/// <summary>上に開いていたウィンドウが閉じた後</summary>
	public void InfoUpdateAfterWindowClose()
	{
		gameObject.SetActive(true);
		StartCoroutine(InfoUpdate());
	}

	/// <summary>クエスト完了の後にカテゴリを出し直す</summary>
	public void InitStartAfterFinish()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
		StartCoroutine(InfoUpdate());
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
