/*
 * The quest counter's list page: the quests of one order category with their progress.
 * ResetInfo fills it from the quests, the accepted quests, the bag and the cleared achievements
 * that the caller fetched; MoveOrderCategoryPos puts it back beside the category page. instance
 * is the open page.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestListMenu : UiPanelControl
{
	public static QuestListMenu instance { get; private set; }

	[SerializeField]
	UILabel m_ListLabel;
	[SerializeField]
	Vector3 m_OrderCategoryPos = Vector3.zero;

	List<QuestElement> m_Quests = new List<QuestElement>();
	QuestUtilInfo.OrderCategory m_Category;

	public List<QuestElement> Quests { get { return m_Quests; } }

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

	/// <summary>クエスト一覧を作り直す（受注中のものは進み具合つき）</summary>
	public void ResetInfo(List<QuestElement> elements, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> accepts, int[] achieves)
	{
		m_Quests = elements ?? new List<QuestElement>();
		m_Category = category;
		InventoryListResponsePacket.Bag[] bag = QuestOrderCategoryMenu.instance != null ? QuestOrderCategoryMenu.instance.Bag : new InventoryListResponsePacket.Bag[0];
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		foreach (QuestElement quest in m_Quests)
		{
			QuestAcceptInfo accept = accepts != null ? accepts.Find(a => a.quest_id == quest.quest_id) : null;
			text.Append(quest.quest_id);
			if (accept != null)
			{
				text.Append(' ').Append(QuestUtil.GetQuestProgress(quest, accept, bag, null, achieves));
			}
			text.Append('\n');
		}
		m_ListLabel.text = text.ToString();
	}

	/// <summary>カテゴリ表示の横の位置へ戻す</summary>
	public void MoveOrderCategoryPos()
	{
		transform.localPosition = m_OrderCategoryPos;
	}
}
