/*
 * Opens three storage NPCs in the starting town with a freshly stocked character and moves items
 * or gold through their windows, waiting on bag counts and screen text between taps. ToNpc gives
 * the stock and taps the NPC. Listed and BackInTheField are the waits that gate the next tap, and
 * Bag reads the character's bag field directly. Two SyvoDex tests check which page shows after the
 * last page's only entry leaves. The last test sends garage, bank and SyvoDex requests as a
 * separate player and checks the result codes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The item warehouse, the gold warehouse and the SyvoDex, each opened by the tap of its NPC in the starting
// town; then the refusals of the server stand-in that their windows show.
public class WarehouseTests
{
    const string Root = "UI Root (2D)/";
    /// <summary>
    /// Bar paths in the deposit window's bag list and the drawer window's kept list.
    /// </summary>
    const string BagList = Root + "WarehouseDepositWindow/m_ItemList/m_BarRoot/ItemBarBase";
    const string KeptList = Root + "WarehouseDrawerWindow/m_ItemList/m_BarRoot/ItemBarBase";

    /// <summary>Reaches the field with potions and ethers in the bag and 1000 gold, and taps the NPC (its message first).</summary>
    static void ToNpc(string player, string npc)
    {
        GameStart.ToField(player);
        CommonApi.CheatGetItem(Potion, 5);
        CommonApi.CheatGetItem(Ether, 3);
        CommonApi.CheatChangeMoney(1000);
        // Potions and ethers each form one stack, so the bag holds 2 entries once both arrive.
        GameStart.Until(() => Bag().Count == 2, 100, "items given");
        GameStart.TapNpc(npc);
        GameStart.Tap(Root + "OkWindow/Button");
    }

    const int Potion = 10001, Ether = 10002;

    /// <summary>
    /// Count on this list is the number of bag entries, not of items.
    /// </summary>
    static IList Bag() { return (IList)GameStart.Field(GameStart.Characters[0], "bag"); }

    /// <summary>The warehouse lists are loaded again after a move and take taps.</summary>
    static bool Listed()
    {
        var manager = Object.FindObjectOfType<WarehouseWindowManager>();
        // isClickBarTask set means a bar tap is still being handled, so another tap must wait.
        return manager != null && !manager.isClickBarTask && EngineLoop.FindActive(Root + "WarehouseDepositWindow") != null;
    }

    [Fact]
    public void ItemWarehouseTakesTwoItemsFromTheBagAndGivesOneBack()
    {
        ToNpc("Wendy", "Keeper");
        // the first bar is the potions, the last the ethers: each goes in whole; a count above the 5 held is taken as 5
        GameStart.Tap(BagList);
        GameStart.Tap(Root + "WarehouseCountInputWindow/m_CountInput/m_Input");
        // 9 is typed for a stack of 5, and the whole stack still leaves the bag.
        Assert.True(EngineLoop.TypeText("9"));
        GameStart.Tap(Root + "WarehouseCountInputWindow/OKButton");
        GameStart.Until(() => Listed() && GameStart.BagCount(Potion) == 0, 300, "potions deposited");
        // With the potions gone the ethers come first, and the default count takes all 3.
        GameStart.Tap(BagList);
        GameStart.Tap(Root + "WarehouseCountInputWindow/OKButton");
        GameStart.Until(() => Listed() && Bag().Count == 0, 300, "both in the warehouse");
        Assert.Contains("Ether", GameStart.Screen());

        // The kept list's first bar is the potions: all 5 come back as one bag entry.
        GameStart.Tap(KeptList);
        GameStart.Tap(Root + "WarehouseDrawerCountInputWindow/OKButton");
        GameStart.Until(() => Bag().Count == 1, 300, "one back in the bag");
        Assert.Equal(5, GameStart.BagCount(Potion));
        GameStart.Until(() => Listed(), 100, "lists again");
        // Escape closes the warehouse windows.
        EngineLoop.PressKey(KeyCode.Escape);
        BackInTheField();
    }

    /// <summary>The NPC's screen is closed: the main UI is back and play goes on.</summary>
    static void BackInTheField()
    {
        GameStart.Until(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 300, "back in the field");
    }

    [Fact]
    public void GoldWarehouseKeepsTheDepositLessItsFeeAndRefusesMoreThanIsCarried()
    {
        ToNpc("Gold", "Banker");
        GameStart.Tap(Root + "OkWindow/Button"); // the fee, told the first time
        GameStart.Tap(Root + "GoldWarehouseInputWindow/moneyInput");
        Assert.True(EngineLoop.TypeText("2000"));
        // Two frames let the window check the typed amount.
        EngineLoop.Frames(2);
        // more than the 1000 carried: the amount is kept but the enter button stays off
        Assert.False(EngineLoop.FindActive(Root + "GoldWarehouseInputWindow/enterButton").GetComponent<Collider>().enabled);
        GameStart.Tap(Root + "GoldWarehouseInputWindow/moneyInput");
        Assert.True(EngineLoop.TypeText("400"));
        EngineLoop.Frames(2);
        GameStart.Tap(Root + "GoldWarehouseInputWindow/enterButton");
        Assert.Contains("Deposit this amount? Fee: 20G", GameStart.Screen());
        GameStart.Tap(Root + "GoldWarehouseConfirmWindow/YesButton");
        GameStart.Until(() => GameStart.Screen().Contains("The gold is in the warehouse."), 300, "deposited");
        // Worked example: a 400 deposit with its 20G fee keeps 380 and leaves 1000 − 400 = 600
        // carried.
        Assert.Contains("380G", GameStart.Screen());
        Assert.Contains("600G", GameStart.Screen());
        Assert.Equal(600, (int)GameStart.Field(GameStart.Characters[0], "money"));
        GameStart.Tap(Root + "GoldWarehouseResultWindow/okButton");
        BackInTheField();
    }

    [Fact]
    public void SyvoDexTakesOneItemAndGivesItBack()
    {
        ToNpc("Sylvia", "Agent");
        GameStart.Tap(Root + "SyvoDexSelectWindow/DepositButton");
        // Sending the first bar puts up one potion of the 5.
        GameStart.Tap(Root + "SyvoDexDepositWindow/m_ScrollBarPanel/m_BarRoot/ItemBar");
        GameStart.Tap(Root + "SyvoDexDepositWindow/SendButton");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The item is in the SyvoDex."), 300, "deposited");
        Assert.Equal(4, GameStart.BagCount(Potion));

        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "SyvoDexDepositWindow/CloseButton");
        GameStart.Tap(Root + "SyvoDexSelectWindow/RetrieveButton");
        GameStart.Until(() => GameStart.Screen().Contains("Potion"), 300, "kept item listed");
        // The one active bar holding an element shows a count of 1 kept.
        Assert.Equal(1, Object.FindObjectsOfType<SyvoDexInfoBar>().Single(b => b.gameObject.activeInHierarchy && b.Element != null).Bag.itemCount);
        GameStart.Tap(Root + "SyvoDexRetrieveWindow/RetrieveButton");
        GameStart.Until(() => GameStart.Screen().Contains("The item is back in your bag."), 300, "retrieved");
        Assert.Equal(5, GameStart.BagCount(Potion));
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "SyvoDexRetrieveWindow/CloseButton");
        GameStart.Tap(Root + "SyvoDexSelectWindow/CloseButton");
        BackInTheField();
    }

    /// <summary>The only item of the last page deposited, the list turns back to the page that holds the rest.</summary>
    [Fact]
    public void SyvoDexDepositOfTheLastPagesOnlyItemShowsTheFormerPage()
    {
        GameStart.ToField("Ultimo");
        // Each sword takes its own bag entry, so the 11 entries run onto a further page.
        CommonApi.CheatGetItem(IronSword, 11);
        GameStart.Until(() => Bag().Count == 11, 100, "swords given");
        GameStart.TapNpc("Agent");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "SyvoDexSelectWindow/DepositButton");
        GameStart.Tap(Root + "SyvoDexDepositWindow/m_BarPageCtrl/m_right_arrow");
        GameStart.Tap(Root + "SyvoDexDepositWindow/m_ScrollBarPanel/m_BarRoot/ItemBar");
        GameStart.Tap(Root + "SyvoDexDepositWindow/SendButton");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The item is in the SyvoDex."), 300, "deposited");
        // An ItemBar still active means the list turned back to a page with items instead of an
        // empty one.
        Assert.NotNull(EngineLoop.FindActive(Root + "SyvoDexDepositWindow/m_ScrollBarPanel/m_BarRoot/ItemBar"));
    }

    const int IronSword = 10003;

    /// <summary>The only kept item of the last page retrieved, the list turns back to the page that holds the rest.</summary>
    [Fact]
    public void SyvoDexRetrievalOfTheLastPagesOnlyItemShowsTheFormerPage()
    {
        GameStart.ToField("Ultima");
        CommonApi.CheatGetItem(Potion, 11);
        GameStart.Until(() => GameStart.BagCount(Potion) == 11, 100, "potions given");
        // The unique number of the one potion stack, which every deposit below draws on.
        long potions = (long)GameStart.Field(Bag()[0], "itemUniqueNo");
        // Eleven deposits of one potion each, run as coroutines on NetManager, leave 11 kept
        // entries spread over pages.
        for (int i = 0; i < 11; i++) GameStart.Run(NetManager.inst, Keep(potions));
        GameStart.TapNpc("Agent");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "SyvoDexSelectWindow/RetrieveButton");
        GameStart.Tap(Root + "SyvoDexRetrieveWindow/barPageCtrl/m_right_arrow");
        GameStart.Tap(Root + "SyvoDexRetrieveWindow/scrollBarPanel/m_BarRoot/ItemBar");
        GameStart.Tap(Root + "SyvoDexRetrieveWindow/RetrieveButton");
        GameStart.Until(() => GameStart.Screen().Contains("The item is back in your bag."), 300, "retrieved");
        Assert.NotNull(EngineLoop.FindActive(Root + "SyvoDexRetrieveWindow/scrollBarPanel/m_BarRoot/ItemBar"));
    }

    static IEnumerator Keep(long bagItem)
    {
        // The callback asserts an OK result for each deposit.
        yield return NetManager.inst.ExchangePacket<SyvodexDepositResponsePacket>(r => Assert.Equal(ServerApiResult.OK, r.result), new SyvodexDepositRequestPacket(bagItem));
    }

    /// <summary>The refusals the windows tell apart, from the server stand-in's state.</summary>
    [Fact]
    public void ServerRefusesWhatTheWarehousesCannotDo()
    {
        using (var player = new OtherPlayer("Wally"))
        {
            player.Send(new CommandRequestPacket("cheatItem", "1001 1", true)); // a sword, which no warehouse takes
            player.Send(new CommandRequestPacket("cheatItem", Potion + " 99", true));
            var bag = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag;
            long sword = bag.Single(b => b.itemNo == 1001).itemUniqueNo, potions = bag.Single(b => b.itemNo == Potion).itemUniqueNo;
            // Negative amounts move items from the bag into the garage and positive ones move them
            // back, as the results below show.
            ServerApiResult Move(long uid, int amount) => player.Exchange<GarageMovetoBagRespons>(new GarageMovetoBagRequest(InventoryType.GUILD_GARAGE, uid, amount, InventoryType.COMMON)).result;

            Assert.Equal(ServerApiResult.NOT_EXSIST, Move(sword, -1));
            // 100 asked of a stack of 99.
            Assert.Equal(ServerApiResult.STACK_IS_ZERO, Move(potions, -100));
            Assert.Equal(ServerApiResult.OK, Move(potions, -99));
            player.Send(new CommandRequestPacket("cheatItem", Potion + " 90", true));
            // The new 90-potion stack is read again by its own unique number.
            potions = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag.Single(b => b.itemNo == Potion).itemUniqueNo;
            // Page 0 with a size of 3 holds just the one kept stack of 99.
            var kept = player.Exchange<GarageListByPageResponsePacket>(new GarageListByPageRequest(InventoryType.GUILD_GARAGE, 0, 3)).dataS.Single();
            // 100 asked of the 99 kept.
            Assert.Equal(ServerApiResult.GARAGE_NOT_ENOUGH, Move(kept.itemUniqueNo, 100));
            Assert.Equal(ServerApiResult.STACK_NOT_ENOUTH, Move(kept.itemUniqueNo, 10)); // 90 + 10 over a stack of 99
            Assert.Equal(ServerApiResult.OK, Move(kept.itemUniqueNo, 9));

            // Wally was given no gold.
            Assert.Equal(ServerApiResult.NO_MONEY, player.Exchange<BankDepositResponse>(new BankDepositRequest(100)).result);
            Assert.Equal(ServerApiResult.NO_SUCH_KEY, player.Exchange<SyvodexRetrieveResponsePacket>(new SyvodexRetrieveRequestPacket("SD0")).result);
            Assert.Equal(ServerApiResult.OK, player.Exchange<SyvodexDepositResponsePacket>(new SyvodexDepositRequestPacket(potions)).result);
            var entry = player.Exchange<SyvodexItemListResponsePacket>(new SyvodexItemListRequestPacket()).retrieveItems.Single();
            Assert.Equal(Potion, entry.itemNo);
        }
    }
}
