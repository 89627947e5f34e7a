/*
 * Accepts the follow-up quest of a finished quest by itself: the server is asked to accept it,
 * the quest state learns it, and the player is told (the quest's name, with the campaign's DP
 * note when one runs). showConfirm asks the player first.
 */
using System.Collections;
using UnityEngine;

public class QuestAutoAcceptMng : MonoBehaviour
{
    QuestElement m_Quest;
    RoutineCampaignElement m_Campaign;
    bool m_ShowConfirm;

    public static void Create(QuestElement quest, RoutineCampaignElement campaign, bool showConfirm)
    {
        QuestAutoAcceptMng mng = new GameObject("QuestAutoAcceptMng").AddComponent<QuestAutoAcceptMng>();
        mng.m_Quest = quest;
        mng.m_Campaign = campaign;
        mng.m_ShowConfirm = showConfirm;
    }

    IEnumerator Start()
    {
        bool accept = true;
        if (m_ShowConfirm)
        {
            yield return CommonApiBase.YesNoDialogTask(res => accept = res, string.Empty, m_Quest.quest_name, true);
        }
        if (accept)
        {
            int result = -1;
            yield return CommonApi.QuestAcceptStart(res => result = res, m_Quest.quest_id, true);
            if (result == (int)ServerApiResult.Success)
            {
                GameSystem.inst.questManager.OnAcceptQuest(m_Quest.quest_id);
                string text = m_Quest.quest_name;
                if (m_Campaign != null)
                {
                    text += "\n" + RoutineCampaignUtil.GetDPValueWithArrow(100, m_Campaign) + "%";
                }
                Chat.AddSystemMessage(text);
            }
        }
        Destroy(gameObject);
    }
}
