/*
 * What the dungeon menu screens (challenge dungeons, evolution dungeons, tech battle) share: the
 * player's dungeon points and their restore time (DPControler), the bag, the try count for the
 * day, the current time, and the DP repair windows ("ui/DungeonMenu/DPRepairItemMenu" to restore
 * points with an item, "ui/DungeonMenu/<fail window>" when a try lacks points).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonMenuManagerCore
{
    public readonly DPControler dp = new DPControler();
    public List<InventoryListResponsePacket.Bag> bagItems = new List<InventoryListResponsePacket.Bag>();
    public DateTime nowTime = DateTime.Now;
    GameObject m_RepairWindow;

    public IEnumerator GetBagItem()
    {
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            bagItems = bag != null ? new List<InventoryListResponsePacket.Bag>(bag) : new List<InventoryListResponsePacket.Bag>();
        });
        yield return dp.UpdateItem();
    }

    public IEnumerator GetNowTryState()
    {
        yield return dp.UpdateDP();
        nowTime = SceneManager.serverTimeManager != null ? SceneManager.serverTimeManager.SeverTime : DateTime.Now;
    }

    /// <summary>True when the bag holds the key item keyItemNo (0: no key needed); otherwise tells the player when showMessage is set.</summary>
    public IEnumerator CheckHaveKeyItem(Action<bool> dst, int keyItemNo, bool showMessage)
    {
        if (keyItemNo == 0)
        {
            dst(true);
            yield break;
        }
        yield return GetBagItem();
        bool has = bagItems.Exists(item => item.itemNo == keyItemNo);
        if (!has && showMessage)
        {
            ItemElement key = GlobalResources.GLOBAL_RESOURCES.itemData.find(keyItemNo);
            UGUI.InformTextWindow.ShowText(key != null ? key.jpName : keyItemNo.ToString(), true);
        }
        dst(has);
    }

    public void TimeUpdate(ref string dpText, ref string repairTimeText)
    {
        dpText = dp.GetDPString();
        repairTimeText = dp.GetRepairTimeString();
    }

    /// <summary>Opens the DP repair window over parent (which is hidden meanwhile); onClose runs when it closes.</summary>
    public IEnumerator CreateRepairWindow(GameObject parent, bool isMessage, Action onClose)
    {
        DeleteRepairWindow();
        m_RepairWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/DungeonMenu/DPRepairItemMenu");
        // the window closes itself after telling whether an item was used
        m_RepairWindow.GetComponent<DPRepairItemMenu>().SetBackAction(used => { });
        while (m_RepairWindow != null)
        {
            yield return null;
        }
        if (parent != null)
        {
            parent.SetActive(true);
        }
        yield return dp.UpdateDP();
        if (onClose != null)
        {
            onClose();
        }
    }

    public void DeleteRepairWindow()
    {
        if (m_RepairWindow != null)
        {
            UnityEngine.Object.Destroy(m_RepairWindow);
            m_RepairWindow = null;
        }
    }

    /// <summary>Opens the window that restores points with item (or the item choice when item is empty): the prefab
    /// prefabName of the window class of that name, where there is one.</summary>
    public void OpenFailWindow(string prefabName, InventoryListResponsePacket.Bag item, bool isFailInDp, GameObject preWindow)
    {
        DeleteRepairWindow();
        m_RepairWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/DungeonMenu/" + prefabName);
        FailInDungeonPointWindow window = m_RepairWindow != null ? m_RepairWindow.GetComponent(Type.GetType(prefabName) ?? typeof(FailInDungeonPointWindow)) as FailInDungeonPointWindow : null;
        if (window != null)
        {
            window.PreWindow = preWindow;
            window.Init(item, isFailInDp);
        }
    }

    /// <summary>Opens the choice of repair items.</summary>
    public void OpenItemSelect()
    {
        DeleteRepairWindow();
        m_RepairWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/DungeonMenu/DPRepairItemSelectMenu");
        DPRepairItemSelectMenu menu = m_RepairWindow != null ? m_RepairWindow.GetComponent<DPRepairItemSelectMenu>() : null;
        if (menu != null)
        {
            menu.Init(dp.RepairItemList);
        }
    }
}
