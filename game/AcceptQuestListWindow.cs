/*
 * The quest icon's window (MenuIconExec: QuestAccept, QuestReport; prefab ui/QuestWindow/AcceptQuestListWindow):
 * the quests the character has taken, a bar each with its progress (QuestUtil). A bar picks its quest; the report
 * button reports it through QuestFinishMenu, which closes all when finished and shows this window again
 * (InfoUpdateAfterWindowClose), and the stop button stops it (QuestStopStart). It is the category page of all
 * genres (QuestOrderCategoryMenu) that QuestFinishMenu calls back, with the icon's categories.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcceptQuestListWindow : QuestOrderCategoryMenu
{
	[SerializeField]
	UILabel m_SelectLabel;

	readonly Dictionary<GameObject, QuestElement> m_Bars = new Dictionary<GameObject, QuestElement>();
	QuestElement m_Selected;
	EquipListResponsePacket m_Equip;

	protected override void Awake()
	{
		base.Awake();
		StartCoroutine(InfoUpdate());
	}

	/// <summary>The bag and the taken quests read again, a bar each.</summary>
	public override IEnumerator InfoUpdate()
	{
		yield return base.InfoUpdate();
		List<QuestAcceptInfo> accepts = new List<QuestAcceptInfo>();
		yield return CommonApi.QuestAcceptListStart(res => accepts.AddRange(res.infoS ?? new QuestAcceptInfo[0]));
		yield return CommonApi.GetEquipInfoListStart(res => m_Equip = res);
		foreach (GameObject bar in m_Bars.Keys)
		{
			Destroy(bar);
		}
		m_Bars.Clear();
		m_Selected = null;
		m_SelectLabel.text = string.Empty;
		foreach (QuestAcceptInfo accept in accepts)
		{
			QuestElement quest = GlobalResources.GLOBAL_RESOURCES.questData.find(accept.quest_id);
			if (quest != null)
			{
				m_Bars.Add(QuestListMenu.AddBar(transform, "AcceptQuestBar" + quest.quest_id, quest.quest_name + "  " + QuestUtil.GetQuestProgress(quest, accept, Bag, m_Equip, null) + "%"), quest);
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		QuestElement quest;
		if (m_Bars.TryGetValue(component, out quest))
		{
			m_Selected = quest;
			m_SelectLabel.text = quest.quest_name;
			return;
		}
		switch (component.name)
		{
			case "ReportButton":
				if (m_Selected != null)
				{
					QuestFinishMenu.Create().InitStart(m_Selected, RoutineCampaignUtil.FindActiveCampaign(m_Selected), QuestUtilInfo.OrderCategory.PC_REPORT_OREDR, Bag, m_Equip, m_Selected.quest_name, true, true);
					gameObject.SetActive(false);
				}
				break;
			case "StopButton":
				if (m_Selected != null)
				{
					StartCoroutine(Stop(m_Selected));
				}
				break;
			case "CloseButton":
				Destroy(gameObject);
				break;
		}
	}

	IEnumerator Stop(QuestElement quest)
	{
		yield return CommonApi.QuestStopStart(res => { }, quest.quest_id, true);
		yield return InfoUpdate();
	}
}
