/*
 * The quest counter's list page: the quests of one order category with their progress.
 * ResetInfo fills it from the quests, the accepted quests, the bag and the cleared achievements
 * that the caller fetched, a bar a quest (the taken ones with their progress in percent); a bar
 * opens the quest's detail (QuestDetailMenu). MoveOrderCategoryPos puts it back beside the
 * category page. instance is the open page.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestListMenu : UiPanelControl
{
	public static QuestListMenu instance { get; private set; }

	[SerializeField]
	Vector3 m_OrderCategoryPos = Vector3.zero;

	List<QuestElement> m_Quests = new List<QuestElement>();
	QuestUtilInfo.OrderCategory m_Category;
	readonly Dictionary<GameObject, QuestElement> m_Bars = new Dictionary<GameObject, QuestElement>();

	public List<QuestElement> Quests { get { return m_Quests; } }

	/// <summary>The page (made when none is open) with quests of category.</summary>
	public static void Open(List<QuestElement> quests, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> accepts)
	{
		QuestListMenu list = instance != null ? instance : CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestListMenu").GetComponent<QuestListMenu>();
		list.WindowON();
		list.ResetInfo(quests, category, accepts, null);
	}

	/// <summary>A bar of a quest list under parent: its text, touched as a button of the list's window.</summary>
	public static GameObject AddBar(Transform parent, string name, string text)
	{
		GameObject bar = new GameObject(name);
		bar.transform.parent = parent;
		bar.AddComponent<UILabel>().text = text;
		bar.AddComponent<BoxCollider>();
		return bar;
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void WindowON()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	/// <summary>クエスト一覧を作り直す（受注中のものは進み具合つき）</summary>
	public void ResetInfo(List<QuestElement> elements, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> accepts, int[] achieves)
	{
		m_Quests = elements ?? new List<QuestElement>();
		m_Category = category;
		InventoryListResponsePacket.Bag[] bag = QuestOrderCategoryMenu.instance != null ? QuestOrderCategoryMenu.instance.Bag : new InventoryListResponsePacket.Bag[0];
		foreach (GameObject bar in m_Bars.Keys)
		{
			Destroy(bar);
		}
		m_Bars.Clear();
		foreach (QuestElement quest in m_Quests)
		{
			QuestAcceptInfo accept = accepts != null ? accepts.Find(a => a.quest_id == quest.quest_id) : null;
			string text = accept != null ? quest.quest_name + "  " + QuestUtil.GetQuestProgress(quest, accept, bag, null, achieves) + "%" : quest.quest_name;
			m_Bars.Add(AddBar(transform, "QuestBar" + quest.quest_id, text), quest);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		QuestElement quest;
		if (m_Bars.TryGetValue(component, out quest))
		{
			QuestDetailMenu.Open(quest, m_Category);
		}
	}

	/// <summary>カテゴリ表示の横の位置へ戻す</summary>
	public void MoveOrderCategoryPos()
	{
		transform.localPosition = m_OrderCategoryPos;
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
