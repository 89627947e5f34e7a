/*
 * The equipment arousal screen: it reads the bag once, finds the equipped item in it, reads an
 * item's unique weapon or clothing values, and holds the arousal limits from the constant table —
 * the most arousals an item takes (AROUSAL_MAX_COUNT) and the equipment levels of the arousal
 * stones (STONE_LEVEL_LIST, highest first). Its first window is the arousal select menu: its close
 * goes back to the Smith's upgrade select menu; the item it chooses is aroused after a yes, with the
 * bag's arousal stones (items whose equipment level is the stone level of the item, as the menu's
 * material info names it: 6 and one more for each arousal done).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

    IEnumerator ReadBag()
    {
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            m_Bag = bag != null ? new List<InventoryListResponsePacket.Bag>(bag) : new List<InventoryListResponsePacket.Bag>();
        });
    }

    IEnumerator OpenTask()
    {
        yield return ReadBag();
        EquipArousalSelectMenu menu = EquipArousalSelectMenu.Create();
        menu.m_Results = (item, wep, cloth) =>
        {
            if (item == null)
            {
                Destroy(menu.gameObject);
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
            }
            else
            {
                StartCoroutine(Arouse(menu.gameObject, item.Value));
            }
        };
        while (menu != null)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>Asks, arouses item with the bag's arousal stones of its stone level, shows the result and reads the bag again.</summary>
    IEnumerator Arouse(GameObject menu, InventoryListResponsePacket.Bag item)
    {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        string title = StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU);
        menu.SetActive(false);
        bool? yes = null;
        YesNoExec.Create(res => yes = res, title, element.jpName + "\n" + StringTable.GetStringTable(StringTable.TableData.CONFIRM_QUESTION));
        yield return new WaitWhile(() => yes == null);
        if (yes == true)
        {
            int level = STONE_LEVEL_LIST.Count > 0 ? STONE_LEVEL_LIST.Where(l => l >= element.equipLv).DefaultIfEmpty(STONE_LEVEL_LIST[0]).Last() : 0;
            int needs = 6 + (item.arousal_count ?? 0);
            List<AmountStackInfo> stones = new List<AmountStackInfo>();
            foreach (InventoryListResponsePacket.Bag bag in m_Bag)
            {
                ItemElement stone = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
                if (needs > 0 && stone != null && !stone.isEquipItem && stone.equipLv == level)
                {
                    stones.Add(new AmountStackInfo { item_uid = bag.itemUniqueNo, amount = Math.Min(needs, bag.itemCount) });
                    needs -= stones[stones.Count - 1].amount;
                }
            }
            bool aroused = false;
            CommonUtilBase.CreateConnectDialog();
            yield return CommonApi.BuildArosalStart((result, success) => aroused = success, item.itemUniqueNo, 0, new AmountStackInfo[0], stones.ToArray(), new AmountStackInfo[0]);
            CommonUtilBase.DeleteConnectDialog();
            bool closed = false;
            OkWindowExec.Create(res => closed = true, title, aroused
                ? element.jpName + "\n" + ItemBagUIManager.ItemStatusText(element, null, null, null, null, (item.arousal_count ?? 0) + 1)
                : StringTable.GetStringTable(StringTable.TableData.COMMON_RESULT_FAILED));
            yield return new WaitUntil(() => closed);
            yield return ReadBag();
        }
        menu.SetActive(true);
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
