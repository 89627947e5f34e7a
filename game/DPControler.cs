/*
 * The player's dungeon points (DP) as the DP windows show them: the points, their maximum, the
 * time until the next point is restored, and the bag items that restore points. UpdateDP reads
 * the points through the game command "GetDungeonPoint" (answer: points, maximum, seconds to the
 * next point); UpdateItem collects the bag's repair items (the item numbers the constant table
 * lists under DUNGEON_POINT_REPAIR_ITEM).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DPControler
{
    public int DP { get; private set; }
    public int MaxDP { get; private set; }
    public List<InventoryListResponsePacket.Bag> RepairItemList { get; private set; } = new List<InventoryListResponsePacket.Bag>();

    DateTime m_NextRepair = DateTime.MinValue;

    public bool IsDPMax
    {
        get { return DP >= MaxDP; }
    }

    public bool IsHaveRepairItem
    {
        get { return RepairItemList.Count > 0; }
    }

    /// <summary>Time until the next point is restored (zero when full).</summary>
    public TimeSpan RepairTime
    {
        get
        {
            if (IsDPMax || m_NextRepair == DateTime.MinValue)
            {
                return TimeSpan.Zero;
            }
            TimeSpan left = m_NextRepair - DateTime.Now;
            return left < TimeSpan.Zero ? TimeSpan.Zero : left;
        }
    }

    public string GetDPString()
    {
        return "DP " + DP + "/" + MaxDP;
    }

    public string GetRepairTimeString()
    {
        TimeSpan t = RepairTime;
        return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    public IEnumerator UpdateDP()
    {
        yield return GameCommandApi.CallCommand(result =>
        {
            int value;
            if (result == null)
            {
                return;
            }
            if (result.Length > 0 && int.TryParse(result[0], out value))
            {
                DP = value;
            }
            if (result.Length > 1 && int.TryParse(result[1], out value))
            {
                MaxDP = value;
            }
            if (result.Length > 2 && int.TryParse(result[2], out value))
            {
                m_NextRepair = DateTime.Now.AddSeconds(value);
            }
        }, "GetDungeonPoint");
    }

    /// <summary>Collects the bag items that restore dungeon points.</summary>
    public IEnumerator UpdateItem()
    {
        HashSet<int> repairItemNos = new HashSet<int>();
        var consts = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        if (consts != null)
        {
            foreach (var element in consts)
            {
                int no;
                if (element.value != null && element.value.Length > 0 && int.TryParse(element.value[0], out no))
                {
                    repairItemNos.Add(no);
                }
            }
        }
        List<InventoryListResponsePacket.Bag> items = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            if (bag == null)
            {
                return;
            }
            foreach (InventoryListResponsePacket.Bag item in bag)
            {
                if (repairItemNos.Contains(item.itemNo))
                {
                    items.Add(item);
                }
            }
        });
        RepairItemList = items;
    }
}
