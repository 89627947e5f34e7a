/*
 * Lets the player pick a recovery item from their inventory and hands the choice back to whichever
 * menu manager is active. Init builds one row per owned item type listed in the recovery-item
 * constants, merging stacks of the same item number, and then refreshes the focus list so that it
 * includes the new rows. Clicking a row moves the selection and refreshes the detail pane. Back
 * and OK clear the rows and call the same manager with either no item or the chosen one. A locked
 * item needs a yes/no confirmation first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EvolutionDungeonItemSelectMenu : UiPanelControl {

    private bool m_isBackKey = false;
    /// <summary>
    /// Set by Init and passed unchanged to every manager call on Back or OK.
    /// </summary>
    private bool m_isMsg;
    /// <summary>
    /// Rows created by CreateBar; GetFocusObjList reads them, and Back and OK clear them.
    /// </summary>
    private List<EvolutionDungeonItemBar> m_ItemBarList;
    /// <summary>
    /// The highlighted row; CreateBar sets it to the first row, and ClickRepairItemBar and
    /// ClickOKButton read it, so at least one row must exist before either runs.
    /// </summary>
    EvolutionDungeonItemBar m_NowSelectBar;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPannel;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_SelectButtonLabel;
    [SerializeField]
    private UILabel m_ItemNameLabel;
    [SerializeField]
    private UISprite m_IconSprite;
    [SerializeField]
    private UISprite m_IconWaku;

    private UIFocusableComponent m_FocusCom = null;

    protected override void Awake() {
        base.Awake();
        m_isBackKey = true;
        // Created before SetFocus, which calls GetFocusObjList and enumerates it; at that point
        // the list is still empty.
        m_ItemBarList = new List<EvolutionDungeonItemBar>();
        SetText();

        SetFocus();
    }

    private void SetText() {
        m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Select);
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_RepairItemTitle);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_Cancel);
    }

    public void Init(bool isMsg)
    {
        m_isMsg = isMsg;
        m_NowSelectBar = null;
        // Selection is reset first so CreateBar highlights its first new row.
        CreateBar();

        // The focus parts are rebuilt after CreateBar, because the list from Awake held no item
        // rows.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void CreateBar()
    {
        List<int> itemNoList = new List<int>();

        // 使用するアイテムを取得
        List<ConstElement> keyItemElementList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);

        // With no constant entries the number list stays empty and no rows are created.
        if (keyItemElementList != null)
        {
            for (int i = 0; i < keyItemElementList.Count; ++i)
            {
                // Entries whose first value is null are skipped; the rest must parse as integers.
                if (keyItemElementList[i].value[0] == null)
                {
                    continue;
                }

                itemNoList.Add(Int32.Parse(keyItemElementList[i].value[0]));
            }
        }

        CompactDictionary<int, InventoryListResponsePacket.Bag> itemDic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> tmpItemList = null;
        // The bag list comes from the first of these managers that exists, checked in this order.
        if (EvolutionDungeonMenuManager.Instance != null)
        {
            tmpItemList = EvolutionDungeonMenuManager.Instance.BagItemList;
        }
        else if (QuestDetailMenu.instance != null)
        {
            tmpItemList = QuestDetailMenu.instance.BagItemList;
        }
        else if (ChallengeDungeonMenuManager.inst != null)
        {
            tmpItemList = ChallengeDungeonMenuManager.inst.BagItemList;
        }
        else if (TechBattleManager.Inst != null)
        {
            tmpItemList = TechBattleManager.Inst.BagItem;
        }
        foreach (InventoryListResponsePacket.Bag bag in tmpItemList)
        {
            //ディクショナリを生成
            foreach (int itemNo in itemNoList)
            {
                // Only bags whose item number is in the recovery list are kept.
                if (itemNo != bag.itemNo)
                {
                    continue;
                }
                //既にあればリストに移す
                if (itemDic.ContainsKey(bag.itemNo))
                {
                    //数量を増やす
                    InventoryListResponsePacket.Bag plusBag = itemDic[bag.itemNo];
                    // Stacks with the same item number merge into one entry; for example, bags of
                    // 3 and 2 give one entry with count 5.
                    plusBag.itemCount += bag.itemCount;
                    // The summed bag is written back into the dictionary, so the stored entry
                    // holds the new count.
                    itemDic[bag.itemNo] = plusBag;
                }
                //なければ追加
                else
                {
                    itemDic.Add(bag.itemNo, bag);
                }
            }
        }

        // Old rows are removed before new ones are added, so calling Init again does not duplicate
        // rows.
        m_ItemBarList.Clear();
        m_ScrollBarPannel.AllBarDestroy();
        foreach (InventoryListResponsePacket.Bag bag in itemDic.Values)
        {
            //バーを生成
            foreach (int itemNo in itemNoList)
            {
                if (itemNo != bag.itemNo)
                {
                    continue;
                }
                EvolutionDungeonItemBar itemBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar", true).GetComponent<EvolutionDungeonItemBar>();
                m_ScrollBarPannel.AddBar(itemBar.gameObject, this);
                // Assigning Item fills the row's icon, name and count.
                itemBar.Item = bag;
                m_ItemBarList.Add(itemBar);
                // Only the first row created is selected and fills the right-hand pane.
                if (m_NowSelectBar == null)
                {
                    m_NowSelectBar = itemBar;
                    itemBar.Select();

                    ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
                    AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);

                    string itemName = itemData.jpName;
                    m_ItemNameLabel.text = itemName;
                    m_RightTitleLabel.text = itemName;

                    // The description is set asynchronously when the coroutine's callback runs.
                    StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (ItemDescription.ItemDescInfo descInfo) =>
                    {
                        m_DescLabel.text = descInfo.desc;
                    }));
                }
            }
        }
        // The scroll position is reset after all rows are added.
        m_ScrollBarPannel.ScrollReset(false);
    }

    /// <summary>
    /// 子オブジェクトクリック時
    /// </summary>
    /// <param name="component">オブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatches on the clicked object's name; rows share the name EvolutionDungeonItemBar.
        switch (component.name)
        {
            case "EvolutionDungeonItemBar":
                ClickRepairItemBar(component);
                break;
            case "BackButton":
                ClickBackButton();
                break;
            case "OKButton":
                StartCoroutine(ClickOKButton());
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            ClickBackButton();
        }
    }

    /// <summary>
    /// 修理アイテムバークリック時
    /// </summary>
    /// <param name="barObject">アイテムバー</param>
    private void ClickRepairItemBar(GameObject barObject)
    {
        // The previous row is cleared before the clicked row is highlighted, so only one row looks
        // selected.
        m_NowSelectBar.NonSelect();
        m_NowSelectBar = barObject.GetComponent<EvolutionDungeonItemBar>();
        m_NowSelectBar.Select();

        ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);

        string itemName = itemData.jpName;
        m_ItemNameLabel.text = itemName;
        m_RightTitleLabel.text = itemName;

        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (ItemDescription.ItemDescInfo descInfo) =>
        {
            m_DescLabel.text = descInfo.desc;
        }));
    }

    /// <summary>
    /// 戻るボタンクリック時
    /// </summary>
    private void ClickBackButton()
    {
        m_ItemBarList.Clear();
        m_ScrollBarPannel.AllBarDestroy();
        // Managers are checked in the same order as in CreateBar.
        if (EvolutionDungeonMenuManager.Instance)
        {
            // Passing null reports that no item was chosen.
            EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, m_isMsg);
        }
        else if (QuestDetailMenu.instance != null)
        {
            QuestDetailMenu.instance.ChangeDpRecoverWindow(null, m_isMsg);
        }
        else if (ChallengeDungeonMenuManager.inst != null)
        {
            // These managers take a bag, so the default bag means no item was chosen.
            ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
        }
        else if (TechBattleManager.Inst != null)
        {
            TechBattleManager.Inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
        }
    }

    /// <summary>
    /// OKボタンクリック時
    /// </summary>
    private IEnumerator ClickOKButton()
    {
        // A locked item needs the player's confirmation before it is used.
        if (m_NowSelectBar.Item.locked)
        {
            // Stays true unless the dialog's callback reports no.
            bool isSelect = true;
            YesNoExec window = YesNoExec.Create((bool res) => { isSelect = res; },
                StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_DPRecover),
                string.Format(StringTable.GetStringTable(StringTable.TableData.EvolutionDungeon_LockedItemConfirm), m_NowSelectBar.Item.itemElement.jpName));
            // Waits until the dialog object is destroyed, which makes the Unity object test false.
            while (window)
            {
                yield return null;
            }
            if (!isSelect)
            {
                yield break;
            }
        }
        // Rows are cleared before handing off, just as on Back.
        m_ItemBarList.Clear();
        m_ScrollBarPannel.AllBarDestroy();
        if (EvolutionDungeonMenuManager.Instance)
        {
            // The first two managers receive the selected row; the last two receive its bag.
            EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(m_NowSelectBar, gameObject, m_isMsg);
        }
        else if (QuestDetailMenu.instance != null)
        {
            QuestDetailMenu.instance.ChangeDpRecoverWindow(m_NowSelectBar, m_isMsg);
        }
        else if (ChallengeDungeonMenuManager.inst != null)
        {
            ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
        }
        else if (TechBattleManager.Inst != null)
        {
            TechBattleManager.Inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
        }
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.FOCUS_AND_SELECT, this.gameObject);

        // Links the back button's object to the select button's object through the fourth link
        // slot.
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_BackButtonLabel.transform.parent.gameObject,
                null,
                null,
                m_SelectButtonLabel.transform.parent.gameObject,
                null
                )
            );

        // Links the select button's object back to the back button's object through the fifth
        // slot, so focus can move either way between them.
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_SelectButtonLabel.transform.parent.gameObject,
                null,
                null,
                null,
                m_BackButtonLabel.transform.parent.gameObject
                )
            );
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> res = new List<GameObject>();

        // Item rows come first in focus order, followed by the back button, the drag object and
        // the select button.
        foreach (var itemBar in m_ItemBarList)
        {
            res.Add(itemBar.gameObject);
        }

        res.Add(m_BackButtonLabel.transform.parent.gameObject);
        // A child object found by this path under the panel is added to the focus list.
        res.Add(this.transform.Find("Deteil/DragObj").gameObject);
        res.Add(m_SelectButtonLabel.transform.parent.gameObject);

        return res;
    }
}
