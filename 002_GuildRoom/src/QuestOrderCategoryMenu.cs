/*
 * The quest counter's first page: the order categories. It keeps what the quest windows under it
 * read: the bag and warehouse items (Bag, Garage) and the number of accepted quests
 * (AcceptQuestNum), refreshed from the server by InfoUpdate / AcceptOrderCount, and the genres
 * of quests this counter deals in (ShopNo; empty for all). instance is the open menu.
 * OnQuestFinish refreshes the accepted count after a quest is finished.
 */
using System.Collections;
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
	}

	/// <summary>クエスト完了時（受注数を取り直す）</summary>
	public static void OnQuestFinish(QuestElement quest)
	{
		if (instance != null)
		{
			instance.StartCoroutine(instance.AcceptOrderCount());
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
	public IEnumerator InfoUpdate()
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
