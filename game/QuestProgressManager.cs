/*
 * Progress of the quest the player follows on the field. It keeps the followed quest
 * (progressQuestId, -1: none) with its accept info, the counts of its target monsters and items,
 * and the player's items and equipment that count for collection targets. Servers' progress
 * notices update the counts (SetTargetMobInfo / SetTargetItemInfo), item changes adjust the
 * held amounts, and a reserved check re-reads the accepted quests after a delay. Achievements
 * in progress are tracked the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestProgressManager : MonoBehaviour
{
    public enum RESERVE_TYPE
    {
        DEFAULT,
        COLLECT,
        DEFEAT,
    }

    public int progressQuestId = -1;
    public QuestElement progressQuest;
    public QuestAcceptInfo progressAcceptInfo;
    public int targetAchieveNo;

    /// <summary>Quest, target id, progress.</summary>
    public readonly Dictionary<int, Dictionary<int, int>> mobProgress = new Dictionary<int, Dictionary<int, int>>();
    public readonly Dictionary<int, Dictionary<int, int>> itemProgress = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>Amount held of each item number.</summary>
    public readonly Dictionary<int, int> heldItems = new Dictionary<int, int>();

    readonly List<QuestAcceptInfo> m_AcceptInfos = new List<QuestAcceptInfo>();
    float m_ReserveTime = -1f;
    RESERVE_TYPE m_ReserveType;
    bool m_AchieveReserved;

    /// <summary>Follows quest with its accept info, the player's bag and equipment, and the achievements to watch.</summary>
    public void SetQuestData(QuestElement quest, QuestAcceptInfo acceptInfo, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip, int[] achieves)
    {
        progressQuest = quest;
        progressAcceptInfo = acceptInfo;
        progressQuestId = acceptInfo != null ? acceptInfo.quest_id : -1;
        SetHeldItems(bag);
    }

    void SetHeldItems(InventoryListResponsePacket.Bag[] bag)
    {
        if (bag == null)
        {
            return;
        }
        heldItems.Clear();
        foreach (InventoryListResponsePacket.Bag item in bag)
        {
            int count;
            heldItems.TryGetValue(item.itemNo, out count);
            heldItems[item.itemNo] = count + item.itemCount;
        }
    }

    public void SuspendQuest(int questNo)
    {
        m_AcceptInfos.RemoveAll(info => info.quest_id == questNo);
        mobProgress.Remove(questNo);
        itemProgress.Remove(questNo);
        if (progressQuestId == questNo)
        {
            progressQuestId = -1;
            progressQuest = null;
            progressAcceptInfo = null;
        }
    }

    public QuestAcceptInfo FindQuestAcceptInfo(int questNo)
    {
        return m_AcceptInfos.Find(info => info.quest_id == questNo);
    }

    static void SetProgress(Dictionary<int, Dictionary<int, int>> table, int questNo, int targetId, int progress)
    {
        Dictionary<int, int> targets;
        if (!table.TryGetValue(questNo, out targets))
        {
            targets = new Dictionary<int, int>();
            table[questNo] = targets;
        }
        targets[targetId] = progress;
    }

    public void SetTargetMobInfo(int questNo, int mobNo, int progress)
    {
        SetProgress(mobProgress, questNo, mobNo, progress);
    }

    public void SetTargetItemInfo(int questNo, int itemNo, int progress)
    {
        SetProgress(itemProgress, questNo, itemNo, progress);
    }

    /// <summary>The amount of an item the player now holds changed to amount.</summary>
    public void SetTargetItemInfo(int itemNo, int amount)
    {
        heldItems[itemNo] = amount;
    }

    public void SetTargetAchieveInfo(int achieveNo)
    {
        targetAchieveNo = achieveNo;
    }

    /// <summary>Re-reads the accepted quests after delay seconds.</summary>
    public void ReservationQuestProgressCheck(float delay, RESERVE_TYPE type)
    {
        m_ReserveTime = Time.time + delay;
        m_ReserveType = type;
    }

    public void ReservationAchieveQuestProgressCheck(float delay)
    {
        m_AchieveReserved = true;
        ReservationQuestProgressCheck(delay, RESERVE_TYPE.DEFAULT);
    }

    void Update()
    {
        if (m_ReserveTime >= 0f && Time.time >= m_ReserveTime)
        {
            m_ReserveTime = -1f;
            StartCoroutine(UpdateTargetInfo());
        }
    }

    public IEnumerator UpdateTargetInfo()
    {
        return UpdateTargetInfo(null, null);
    }

    /// <summary>Re-reads the accepted quests (and the bag when none is given) and keeps the followed quest current.</summary>
    public IEnumerator UpdateTargetInfo(EquipListResponsePacket equip, InventoryListResponsePacket.Bag[] bag)
    {
        yield return CommonApi.QuestAcceptListStart(res =>
        {
            if (res != null && res.infoS != null)
            {
                m_AcceptInfos.Clear();
                m_AcceptInfos.AddRange(res.infoS);
            }
        });
        if (bag == null)
        {
            yield return CommonApi.ListupBagStart((items, max) => bag = items);
        }
        SetHeldItems(bag);
        if (progressQuestId >= 0 && FindQuestAcceptInfo(progressQuestId) == null)
        {
            SuspendQuest(progressQuestId);
        }
        m_AchieveReserved = false;
    }
}
