/*
 * The quest counter's detail page (the quest picked from the list). It keeps the bag items for
 * the windows it opens (BagItemList) and opens the dungeon point recovery window with the item
 * chosen on the item choice (ChangeDpRecoverWindow; none chosen: the window without an item).
 * WindowON shows it again when a window over it closes; QuestFinishWindowON shows it after a
 * quest was finished. instance is the open page.
 * Open shows a quest: its targets with what is done of them, its progress once taken, its
 * rewards. Its accept button takes the quest (refused at ConstData's QUEST_ACCEPT_MAX taken
 * quests, or as the server answers); its report button reports a taken quest through
 * QuestFinishMenu (whose server refuses a quest whose targets are not met).
 */
using System.Collections;
using System.Collections.Generic;
using QuestUtilInfo;
using UnityEngine;

public class QuestDetailMenu : UiPanelControl
{
	public static QuestDetailMenu instance { get; private set; }

	readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_InfoLabel;

	QuestElement m_Quest;
	OrderCategory m_Category;
	QuestAcceptInfo m_Accept;
	InventoryListResponsePacket.Bag[] m_Bag;
	EquipListResponsePacket m_Equip;

	/// <summary>バッグのアイテム</summary>
	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_Core.bagItems; } }

	/// <summary>The page (made when none is open) with quest, listed in category.</summary>
	public static QuestDetailMenu Open(QuestElement quest, OrderCategory category)
	{
		QuestDetailMenu detail = instance != null ? instance : CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestDetailMenu").GetComponent<QuestDetailMenu>();
		detail.m_Quest = quest;
		detail.m_Category = category;
		detail.WindowON();
		detail.StartCoroutine(detail.Refresh());
		return detail;
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		StartCoroutine(m_Core.GetBagItem());
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		m_Core.DeleteRepairWindow();
	}

	public void WindowON()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	/// <summary>クエスト完了後に出し直す（所持品も取り直す）</summary>
	public void QuestFinishWindowON()
	{
		WindowON();
		StartCoroutine(m_Core.GetBagItem());
		if (m_Quest != null)
		{
			StartCoroutine(Refresh());
		}
	}

	/// <summary>DP回復ウィンドウへ（bar が null ならアイテム無し）</summary>
	public void ChangeDpRecoverWindow(EvolutionDungeonItemBar bar, bool isMsg)
	{
		m_Core.OpenFailWindow("QuestDPRecoverMenu", bar != null ? bar.Item : default(InventoryListResponsePacket.Bag), isMsg, gameObject);
	}

	/// <summary>Reads whether the quest is taken, the bag and the equipment again, and shows the quest.</summary>
	IEnumerator Refresh()
	{
		QuestAcceptInfo accept = null;
		yield return CommonApi.QuestAcceptListStart(res => accept = System.Array.Find(res.infoS ?? new QuestAcceptInfo[0], a => a.quest_id == m_Quest.quest_id));
		yield return CommonApi.GetInventoryItemListStart(res => m_Bag = res.inBag);
		yield return CommonApi.GetEquipInfoListStart(res => m_Equip = res);
		m_Accept = accept;
		m_NameLabel.text = m_Quest.quest_name;
		m_InfoLabel.text = InfoText();
	}

	/// <summary>The targets ("name done/wanted"), the progress of a taken quest, the rewards.</summary>
	string InfoText()
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		Dictionary<int, int> mobs = null;
		SceneManager.questProgressManager.mobProgress.TryGetValue(m_Quest.quest_id, out mobs);
		foreach (QuestTargetInfo t in new[] { m_Quest.targetMob1, m_Quest.targetMob2, m_Quest.targetMob3 })
		{
			int done = 0;
			if (t == null || t.id == 0)
			{
				continue;
			}
			if (mobs != null)
			{
				mobs.TryGetValue(t.id, out done);
			}
			Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(t.id);
			text.Append(monster != null ? monster.monster_jname : t.id.ToString()).Append(' ').Append(done).Append('/').Append(t.num).Append('\n');
		}
		foreach (QuestTargetInfo t in new[] { m_Quest.targetItem1, m_Quest.targetItem2, m_Quest.targetItem3 })
		{
			if (t == null || t.id == 0)
			{
				continue;
			}
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(t.id);
			text.Append(element != null ? element.jpName : t.id.ToString()).Append(' ').Append(QuestUtil.HeldCount(t.id, m_Bag, m_Equip)).Append('/').Append(t.num).Append('\n');
		}
		if (m_Accept != null)
		{
			text.Append(QuestUtil.GetQuestProgress(m_Quest, m_Accept, m_Bag, m_Equip, null)).Append("%\n");
		}
		return text.Append(QuestUtil.ConvertQuestRewardString(m_Quest, null)).ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "AcceptButton":
				StartCoroutine(Accept());
				break;
			case "ReportButton":
				Report();
				break;
			case "BackButton":
				Destroy(gameObject);
				break;
		}
	}

	/// <summary>Takes the quest: refused when QUEST_ACCEPT_MAX quests are taken, or when the server refuses.</summary>
	IEnumerator Accept()
	{
		if (m_Quest == null || m_Accept != null)
		{
			yield break;
		}
		int max = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);
		yield return QuestOrderCategoryMenu.instance.AcceptOrderCount();
		int taken = QuestOrderCategoryMenu.instance.AcceptQuestNum;
		int result = (int)ServerApiResult.FAILED;
		if (taken < max)
		{
			yield return CommonApi.QuestAcceptStart(res => result = res, m_Quest.quest_id, true);
		}
		if (result != (int)ServerApiResult.Success)
		{
			string message = StringTable.GetStringTable(StringTable.TableData.QUEST_CHALLENGE_SERVER_ERR);
			yield return CommonApiBase.MessageBoxTask(null, m_Quest.quest_name, taken < max ? message : message + "\n" + taken + "/" + max, true);
		}
		yield return Refresh();
	}

	/// <summary>Reports the taken quest: the pages hide behind QuestFinishMenu, which shows them again.</summary>
	void Report()
	{
		if (m_Quest == null || m_Accept == null)
		{
			return;
		}
		WindowOFF();
		if (QuestListMenu.instance != null)
		{
			QuestListMenu.instance.WindowOFF();
		}
		OrderCategory category = m_Category == OrderCategory.NPC_REPORT_ORDER ? OrderCategory.NPC_REPORT_ORDER : OrderCategory.NPC_ACCEPT_ORDER;
		QuestFinishMenu.Create().InitStart(m_Quest, RoutineCampaignUtil.FindActiveCampaign(m_Quest), category, m_Bag, m_Equip, m_NameLabel.text + "\n" + m_InfoLabel.text);
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
