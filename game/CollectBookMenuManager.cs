/*
 * The collection book screen: it owns the book's item list sorted into categories and
 * sub-categories (AssortItemDic), counts the registered items, and switches between the main menu,
 * a category's menu and the list of registered items. Inst is the open screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectBookMenuManager : MonoBehaviour
{
    public static CollectBookMenuManager Inst;

    /// <summary>Category, sub-category, and the book's items in it.</summary>
    public Dictionary<string, Dictionary<string, List<CollectBookUI.CollectBookItemInfo>>> AssortItemDic =
        new Dictionary<string, Dictionary<string, List<CollectBookUI.CollectBookItemInfo>>>();

    /// <summary>Item numbers registered in the book.</summary>
    public readonly HashSet<int> RegistItemNos = new HashSet<int>();

    public int TotalCompItemNum;
    /// <summary>Character whose book is shown.</summary>
    public int OpenCharaNo;
    /// <summary>The book shown is the player's own.</summary>
    public bool IsOwn = true;
    public bool IsUsePaperMode;

    public bool IsHaveRegistItem
    {
        get { return RegistItemNos.Count > 0; }
    }

    /// <summary>The list the registered item list menu shows, its heading, the menu to go back to and the page.</summary>
    public List<CollectBookUI.CollectBookItemInfo> RegistList;
    public string RegistListTitle;
    public GameObject RegistListBack;
    public int RegistListPage;
    public int RegistListPageIndex;

    GameObject m_Menu;

    void Awake()
    {
        Inst = this;
    }

    void OnDestroy()
    {
        if (Inst == this)
        {
            Inst = null;
        }
    }

    /// <summary>Opens the book of a character: its categories are the book's table, its registered items the server's list.</summary>
    public static void Open(int charaNo)
    {
        CollectBookMenuManager mane = new GameObject("CollectBookMenuManager").AddComponent<CollectBookMenuManager>();
        mane.OpenCharaNo = charaNo;
        mane.IsOwn = charaNo == NetManager.inst.mainPlayer.playerNo;
        foreach (CollectBookItemElement element in GlobalResources.GLOBAL_RESOURCES.collectBookItemData.elements)
        {
            if (!mane.AssortItemDic.ContainsKey(element.cat1_name))
            {
                mane.AssortItemDic.Add(element.cat1_name, new Dictionary<string, List<CollectBookUI.CollectBookItemInfo>>());
            }
            Dictionary<string, List<CollectBookUI.CollectBookItemInfo>> subs = mane.AssortItemDic[element.cat1_name];
            if (!subs.ContainsKey(element.cat2_name))
            {
                subs.Add(element.cat2_name, new List<CollectBookUI.CollectBookItemInfo>());
            }
            subs[element.cat2_name].Add(new CollectBookUI.CollectBookItemInfo { itemNo = element.item_no });
        }
        mane.StartCoroutine(mane.OpenMainMenu());
    }

    IEnumerator OpenMainMenu()
    {
        yield return GetRegistItems();
        yield return ChangeMainMenu();
    }

    public bool IsRegistItem(int itemNo)
    {
        return RegistItemNos.Contains(itemNo);
    }

    /// <summary>Registered items of a category (all of its sub-categories).</summary>
    public int GetRegistItemNum(string category)
    {
        return GetRegistItemNum(category, string.Empty);
    }

    /// <summary>Registered items of a sub-category; an empty sub-category counts the whole category.</summary>
    public int GetRegistItemNum(string category, string subCategory)
    {
        Dictionary<string, List<CollectBookUI.CollectBookItemInfo>> subs;
        if (!AssortItemDic.TryGetValue(category, out subs))
        {
            return 0;
        }
        int count = 0;
        foreach (KeyValuePair<string, List<CollectBookUI.CollectBookItemInfo>> pair in subs)
        {
            if (!string.IsNullOrEmpty(subCategory) && pair.Key != subCategory)
            {
                continue;
            }
            foreach (CollectBookUI.CollectBookItemInfo info in pair.Value)
            {
                if (IsRegistItem(info.itemNo))
                {
                    count++;
                }
            }
        }
        return count;
    }

    void ReplaceMenu(GameObject next)
    {
        if (m_Menu != null && m_Menu != next)
        {
            Destroy(m_Menu);
        }
        m_Menu = next;
    }

    public IEnumerator ChangeMainMenu()
    {
        yield return null;
        CollectBookMainMenu menu = CollectBookMainMenu.Create();
        ReplaceMenu(menu.gameObject);
        StartCoroutine(menu.Init());
    }

    public void ChangeCatSelectMenu(string category)
    {
        CollectBookCatSelectMenu menu = CollectBookCatSelectMenu.Create();
        menu.Init(category);
        ReplaceMenu(menu.gameObject);
    }

    /// <summary>Shows a list of book items; back is the menu to return to, title the list's heading.</summary>
    public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject back, string title)
    {
        ChangeRegistListMenu(list, back, title, 0, 0);
    }

    public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject back, string title, int page, int pageIndex)
    {
        if (back != null)
        {
            back.SetActive(false);
        }
        RegistList = list;
        RegistListBack = back;
        RegistListTitle = title;
        RegistListPage = page;
        RegistListPageIndex = pageIndex;
        CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookRegistListMenu");
    }

    public void ChangeSearchMenu()
    {
        ReplaceMenu(CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookSearchMenu"));
    }

    /// <summary>Keeps the registered items up to date while the screen is open.</summary>
    public IEnumerator ItemRegistTaskLoop()
    {
        while (this != null)
        {
            yield return GetRegistItems();
            yield return new WaitForSeconds(5f);
        }
    }

    Coroutine GetRegistItems()
    {
        return CommonApi.CollectBookGetDisplayList(items =>
        {
            if (items == null)
            {
                return;
            }
            RegistItemNos.Clear();
            foreach (CollectBookDisplayListResponse.CollectBookItemInfo item in items)
            {
                RegistItemNos.Add(item.item_no);
            }
            TotalCompItemNum = RegistItemNos.Count;
        }, OpenCharaNo, 0, byte.MaxValue);
    }

    public void Close()
    {
        if (m_Menu != null)
        {
            Destroy(m_Menu);
        }
        Destroy(gameObject);
    }
}
