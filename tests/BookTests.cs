/*
 * Drives the client to open the collect book and the mob book from the main menu, and checks their
 * lists against the items given and a mob defeated in the field. Names and Rows read the visible
 * list labels, and Give adds items through the state's non-public AddItem. The tests then read the
 * server's records through GameStart.Field to check what the client's actions stored.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The collect book and the mob book, opened from the main menu.
public class BookTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    static string[] Names()
    {
        // Only bars active in the hierarchy count, so bars under inactive objects are left out.
        return Object.FindObjectsOfType<NameBar>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.NameText).ToArray();
    }

    static void Give(int itemNo)
    {
        var character = GameStart.Characters[0];
        // Adds one of the item to the first character by reflection on GameStart.State's
        // non-public instance AddItem, run inside GameStart.Locked.
        GameStart.Locked(() => GameStart.State.GetType().GetMethod("AddItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameStart.State, new object[] { character, itemNo, 1 }));
    }

    /// <summary>The book lists its categories with what the character has held, a category its sub-categories;
    /// a category with nothing registered does not open; the book's setting is kept by the server; the bookmark opens its item's page.</summary>
    [Fact]
    public void CollectBookListsRegisteredItemsByCategoryAndKeepsItsSetting()
    {
        GameStart.ToField("Kotone");
        Give(1001);
        Give(10004);
        Give(20002);
        GameStart.Tap(Menu + "OnCollectBook");
        GameStart.Until(() => Names().Length == 3, 600, "the book's categories");
        // Each label counts registered items: of the three items given, one falls under Weapon and
        // two under Armor.
        Assert.Equal(new[] { "Weapon (1)", "Armor (2)", "Consumable (0)" }, Names());

        // The third bar, Consumable, has nothing registered, so tapping it leaves the main menu
        // where it is.
        GameStart.Tap("CollectBookMainMenu/m_ScrollBarPanel/m_BarRoot/NameBar#3");
        Assert.NotNull(EngineLoop.FindActive("CollectBookMainMenu"));
        GameStart.Tap("CollectBookMainMenu/m_ScrollBarPanel/m_BarRoot/NameBar#2");
        // Waiting for both the window and two bars keeps the assert from reading the main menu's
        // three bars.
        GameStart.Until(() => EngineLoop.FindActive("CollectBookCatSelectMenu") != null && Names().Length == 2, 300, "Armor's sub-categories");
        Assert.Equal(new[] { "Body (0)", "Head (2)" }, Names());

        GameStart.Tap("CollectBookCatSelectMenu/BackButton");
        GameStart.Until(() => EngineLoop.FindActive("CollectBookMainMenu") != null && Names().Length == 3, 300, "the categories again");
        // The setting button is tapped twice before the book closes, after which the server's
        // record for the character must hold CLOSE.
        GameStart.Tap("CollectBookMainMenu/OpenSettingButton");
        GameStart.Tap("CollectBookMainMenu/OpenSettingButton");
        GameStart.Tap("CollectBookMainMenu/CloseButton");
        GameStart.Until(() => CollectBookMenuManager.Inst == null, 300, "the book closed");
        // collectBooks is keyed by the character's no field.
        var books = (System.Collections.IDictionary)GameStart.Field(GameStart.State, "collectBooks");
        Assert.Equal(CollectBookPermissionGetResponse.AccessPermission.CLOSE, GameStart.Field(books[GameStart.Field(GameStart.Characters[0], "no")], "permission"));

        // the bookmark opens its item's list at the item: the eleventh of a list is the first of page 2
        PlayerPrefs.SetInt(CollectBookMainMenu.BOOKMARK_OPEN_FLAG_KEY, 1);
        PlayerPrefs.SetInt("CollectBookBookMarkItemNo", 1001);
        GameStart.Tap(Menu + "OnCollectBook");
        GameStart.Until(() => EngineLoop.FindActive("CollectBookMainMenu/m_BookMarkButton") != null, 600, "the bookmark");
        // Ten empty entries at the head of the Sword list push the bookmarked item to index 10.
        // Pages count from 1 and indexes from 0, so that is page 2, index 0.
        CollectBookMenuManager.Inst.AssortItemDic["Weapon"]["Sword"].InsertRange(0, Enumerable.Range(0, 10).Select(n => new CollectBookUI.CollectBookItemInfo()));
        GameStart.Tap("CollectBookMainMenu/BookMarkButton");
        Assert.Equal((2, 0), (CollectBookMenuManager.Inst.RegistListPage, CollectBookMenuManager.Inst.RegistListPageIndex));
    }

    /// <summary>The labels of the rows that a mob book window lists.</summary>
    static string[] Rows(string window)
    {
        GameStart.Until(() => EngineLoop.FindActive(window) != null, 300, window);
        EngineLoop.Frames(3);
        // Only labels under a BarBase count, so labels in the list outside any row are left out.
        return EngineLoop.FindActive(window + "/m_bar_list").GetComponentsInChildren<UILabel>().Where(l => l.GetComponentInParent<BarBase>() != null).Select(l => l.text).ToArray();
    }

    /// <summary>The mob book lists the book's mobs by field, race and element; a mob is named once defeated.</summary>
    [Fact]
    public void MobBookListsTheMobsByFieldRaceAndElementNamingTheDefeatedOnes()
    {
        GameStart.ToField("Wakaba");
        FieldPlayerController slime = null;
        // The assignment inside the predicate keeps the found slime for the strikes below.
        GameStart.Until(() => (slime = SceneManager.mobManager.FirstOrDefault(m => m.monster.monster_jname == "Slime")) != null, 300, "the slime stands");
        // The stick is held upward for 30 frames to move the character, and Hold must report
        // success.
        Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => GameStart.Frames(1)));
        // At most 40 skill strikes, stopping once the slime's HP rate reaches zero. Its death is
        // then awaited separately.
        for (int i = 0; i < 40 && slime.stHpRate > 0; i++)
        {
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => GameStart.Frames(1));
            GameStart.Frames(30);
        }
        GameStart.Until(() => slime.IsDead, 600, "the slime fallen");

        GameStart.Tap(Menu + "OnMobBook");
        GameStart.Tap("MenuWindow/m_field_button");
        // "1/2" means one of the field's two mobs is defeated.
        Assert.Equal(new[] { "Starting Town 1/2" }, Rows("FieldSelectWindow"));
        GameStart.Tap("FieldSelectWindow/m_bar_list/Bar0");
        // The undefeated mob is listed as ???.
        Assert.Equal(new[] { "Slime", "???" }, Rows("MobListWindow"));
        Assert.Equal("Starting Town", EngineLoop.FindActive("MobListWindow/m_left_title_label").GetComponentInChildren<UILabel>().text);
        GameStart.Tap("MobListWindow/m_back_button");
        GameStart.Tap("FieldSelectWindow/m_back_button");

        GameStart.Tap("MenuWindow/m_race_button");
        Assert.Equal(new[] { "Beast", "Amorphous" }, Rows("RaceSelectWindow"));
        // The second race bar, Amorphous, lists only the slime.
        GameStart.Tap("RaceSelectWindow/m_bar_list/Bar1");
        Assert.Equal(new[] { "Slime" }, Rows("MobListWindow"));
        GameStart.Tap("MobListWindow/m_back_button");
        GameStart.Tap("RaceSelectWindow/m_back_button");

        GameStart.Tap("MenuWindow/m_element_button");
        Assert.Equal(new[] { "NORMAL" }, Rows("ElementSelectWindow"));
        GameStart.Tap("ElementSelectWindow/m_bar_list/Bar0");
        Assert.Equal(new[] { "Slime", "???" }, Rows("MobListWindow"));
        GameStart.Tap("MobListWindow/m_back_button");
        GameStart.Tap("ElementSelectWindow/m_back_button");
        GameStart.Tap("MenuWindow/m_close_button");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "the main UI again");

        // a longer list comes in pages of 300, which the client gathers whole
        var books = (System.Collections.IDictionary)GameStart.Field(GameStart.State, "collectBooks");
        var defeated = (System.Collections.Generic.SortedSet<int>)GameStart.Field(books[GameStart.Field(GameStart.Characters[0], "no")], "defeatedMobs");
        // The 400 added ids plus the slime's existing entry make 401, more than one page of 300.
        GameStart.Locked(() => { for (int no = 1; no <= 400; no++) defeated.Add(no); });
        MobBookListGetResponse.MobInfo[] all = null;
        GameStart.Run(NetManager.inst, CommonApi.MobBookListGetAll((result, list) => all = list));
        Assert.Equal(401, all.Length);
        // The existing entry's id is above 400, so it sorts last and shows the second page
        // arrived.
        Assert.Equal(80001, all.Last().monster_id);
    }
}
