/*
 * Quest helpers of the quest windows: the reward text, the progress of a quest in percent (target
 * monsters from the progress notices, target items from the bag), the bag items handed in when a
 * quest is finished, the "newly accepted" marks (PlayerPrefs "NewAcceptQuest"), going to an NPC's
 * field, and the server requests of the guild raid's next quest and the world boss map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestUtil : QuestUtilBase
{
    const string NEW_ACCEPT_KEY = "NewAcceptQuest";

    static IEnumerable<QuestTargetInfo> ItemTargets(QuestElement quest)
    {
        foreach (QuestTargetInfo t in new[] { quest.targetItem1, quest.targetItem2, quest.targetItem3 })
        {
            if (t != null && t.id != 0 && t.num > 0)
            {
                yield return t;
            }
        }
    }

    static IEnumerable<QuestTargetInfo> MobTargets(QuestElement quest)
    {
        foreach (QuestTargetInfo t in new[] { quest.targetMob1, quest.targetMob2, quest.targetMob3 })
        {
            if (t != null && t.id != 0 && t.num > 0)
            {
                yield return t;
            }
        }
    }

    public static bool IsCollectQuest(QuestElement quest)
    {
        foreach (QuestTargetInfo t in ItemTargets(quest))
        {
            return true;
        }
        return false;
    }

    static bool IsEquipped(EquipListResponsePacket equip, long uid)
    {
        return CommonUtil.CheckEquip(equip, uid);
    }

    /// <summary>How many of itemNo the bag holds, unequipped.</summary>
    public static int HeldCount(int itemNo, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip)
    {
        int count = 0;
        if (bag != null)
        {
            foreach (InventoryListResponsePacket.Bag item in bag)
            {
                if (item.itemNo == itemNo && !IsEquipped(equip, item.itemUniqueNo))
                {
                    count += item.itemCount;
                }
            }
        }
        return count;
    }

    /// <summary>Progress of a quest in percent: the mean of its targets' progress.</summary>
    public static int GetQuestProgress(QuestElement quest, QuestAcceptInfo accept, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip, int[] achieves)
    {
        float total = 0f;
        int targets = 0;
        foreach (QuestTargetInfo t in ItemTargets(quest))
        {
            total += Mathf.Clamp01((float)HeldCount(t.id, bag, equip) / t.num);
            targets++;
        }
        Dictionary<int, int> mobs = null;
        if (SceneManager.questProgressManager != null)
        {
            SceneManager.questProgressManager.mobProgress.TryGetValue(quest.quest_id, out mobs);
        }
        foreach (QuestTargetInfo t in MobTargets(quest))
        {
            int prog = 0;
            if (mobs != null)
            {
                mobs.TryGetValue(t.id, out prog);
            }
            total += Mathf.Clamp01((float)prog / t.num);
            targets++;
        }
        return targets == 0 ? 100 : Mathf.FloorToInt(total / targets * 100f);
    }

    /// <summary>Unique ids of the bag items handed in to finish the quest (unequipped, in bag order).</summary>
    public static long[] CreateFinishItemUniqueID(QuestElement quest, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip)
    {
        List<long> result = new List<long>();
        foreach (QuestTargetInfo t in ItemTargets(quest))
        {
            int need = t.num;
            if (bag == null)
            {
                break;
            }
            foreach (InventoryListResponsePacket.Bag item in bag)
            {
                if (need <= 0)
                {
                    break;
                }
                if (item.itemNo == t.id && !IsEquipped(equip, item.itemUniqueNo))
                {
                    result.Add(item.itemUniqueNo);
                    need -= item.itemCount;
                }
            }
        }
        return result.ToArray();
    }

    /// <summary>True when a target item has to be taken from more than one bag slot.</summary>
    public static bool isFinishItemMultiSlot(QuestElement quest, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip)
    {
        foreach (QuestTargetInfo t in ItemTargets(quest))
        {
            int slots = 0;
            int need = t.num;
            if (bag == null)
            {
                break;
            }
            foreach (InventoryListResponsePacket.Bag item in bag)
            {
                if (need > 0 && item.itemNo == t.id && !IsEquipped(equip, item.itemUniqueNo))
                {
                    slots++;
                    need -= item.itemCount;
                }
            }
            if (slots > 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>"name x count" lines of the quest's rewards.</summary>
    public static string ConvertQuestRewardString(QuestElement quest, QuestRewardInfo reward)
    {
        List<string> lines = new List<string>();
        foreach (QuestRewardItemInfo item in new[] { quest.rewardItem1, quest.rewardItem2, quest.rewardItem3 })
        {
            if (item == null || item.id == 0)
            {
                continue;
            }
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.id);
            lines.Add((element != null ? element.jpName : item.id.ToString()) + " x " + item.num);
        }
        return string.Join("\n", lines);
    }

    static List<string> NewAcceptList()
    {
        return new List<string>(PlayerPrefs.GetString(NEW_ACCEPT_KEY, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }

    public static void DeleteNewAcceptQuest(int questNo)
    {
        List<string> list = NewAcceptList();
        if (list.Remove(questNo.ToString()))
        {
            PlayerPrefs.SetString(NEW_ACCEPT_KEY, string.Join(",", list));
        }
    }

    public static void ResetNewAcceptQuestList()
    {
        PlayerPrefs.DeleteKey(NEW_ACCEPT_KEY);
    }

    /// <summary>Goes to the field of npc (the quest report is made there).</summary>
    public static void QuestReportMapChange(NPCElement npc)
    {
        CommonApi.MapChange(npc.fieldNo);
    }

    /// <summary>Accepts the guild raid's next quest; dst gets whether the server accepted it.</summary>
    public static IEnumerator GraidNextQuestPortalExec(Action<bool> dst, int nextQuestNo)
    {
        int result = -1;
        yield return CommonApi.QuestAcceptStart(res => result = res, nextQuestNo, true);
        dst(result == (int)ServerApiResult.Success);
    }

    /// <summary>Asks the server for an instance map of the world boss quest.</summary>
    public static IEnumerator MakeInstanceWorldBossMap(Action<ServerApiResult, MapApiResult> dst, QuestElement quest)
    {
        ServerApiResult res = ServerApiResult.Success;
        MapApiResult map = MapApiResult.Failed;
        yield return GameCommandApi.CallCommand(result =>
        {
            int value;
            if (result != null && result.Length > 0 && int.TryParse(result[0], out value))
            {
                res = (ServerApiResult)value;
            }
            if (result != null && result.Length > 1 && int.TryParse(result[1], out value))
            {
                map = (MapApiResult)value;
            }
        }, "MakeInstanceWorldBossMap", quest.quest_id);
        dst(res, map);
    }
}
