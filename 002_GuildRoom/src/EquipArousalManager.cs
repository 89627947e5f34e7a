/*
 * The equipment arousal screen: it reads the bag once, finds the equipped item in it, reads an
 * item's unique weapon or clothing values, and holds the arousal limits from the constant table —
 * the most arousals an item takes (AROUSAL_MAX_COUNT) and the equipment levels of the arousal
 * stones (STONE_LEVEL_LIST, highest first). Its first window is the arousal select menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipArousalManager : MonoBehaviour
{
    public static EquipArousalManager m_Instance;

    public int arousalMaxCount { get; private set; }
    public List<int> STONE_LEVEL_LIST { get; private set; } = new List<int>();
    public ItemEvolutionGroupDefList EvolutionGroupDefList { get; private set; }

    List<InventoryListResponsePacket.Bag> m_Bag = new List<InventoryListResponsePacket.Bag>();

    public static void Create()
    {
        new GameObject("EquipArousalManager").AddComponent<EquipArousalManager>();
    }

    void Awake()
    {
        m_Instance = this;
        ConstElement max = GlobalResources.GLOBAL_RESOURCES.constData.Find("AROUSAL_MAX_COUNT");
        int value;
        if (max != null && max.value != null && max.value.Length > 0 && int.TryParse(max.value[0], out value))
        {
            arousalMaxCount = value;
        }
        ConstElement levels = GlobalResources.GLOBAL_RESOURCES.constData.Find("STONE_LEVEL_LIST");
        if (levels != null && levels.value != null)
        {
            foreach (string level in levels.value)
            {
                if (int.TryParse(level, out value))
                {
                    STONE_LEVEL_LIST.Add(value);
                }
            }
            STONE_LEVEL_LIST.Sort((a, b) => b.CompareTo(a));
        }
        EvolutionGroupDefList = new ItemEvolutionGroupDefList();
        StartCoroutine(OpenTask());
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    IEnumerator OpenTask()
    {
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            m_Bag = bag != null ? new List<InventoryListResponsePacket.Bag>(bag) : new List<InventoryListResponsePacket.Bag>();
        });
        GameObject menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipArousalMenu/EquipArousalSelectMenu");
        while (menu != null)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>The bag entry of the item with unique id itemUid, or null.</summary>
    public InventoryListResponsePacket.Bag? FindBagItem(long itemUid)
    {
        int index = m_Bag.FindIndex(item => item.itemUniqueNo == itemUid);
        return index >= 0 ? m_Bag[index] : (InventoryListResponsePacket.Bag?)null;
    }

    /// <summary>Reads the unique values of item (weapon or clothing; the other is null).</summary>
    public IEnumerator GetItemInfo(Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag? item)
    {
        if (item == null)
        {
            dst(null, null);
            yield break;
        }
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);
        if (element != null && element.isWeapon)
        {
            ItemInfoWeaponResponsePacket weapon = null;
            yield return CreateWindowManager.weaponUniqueInfoGet(res => weapon = res, item.Value.itemUniqueNo);
            dst(weapon, null);
        }
        else
        {
            ItemInfoClothingResponsePacket cloth = null;
            yield return CreateWindowManager.armorUniqueInfoGet(res => cloth = res, item.Value.itemUniqueNo);
            dst(null, cloth);
        }
    }
}
