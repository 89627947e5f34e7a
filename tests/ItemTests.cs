/*
 * Tests items from the main menu's use, destroy and recycle point windows, from the smith's
 * upgrade with its valuable item confirmation, and from the Recycler's avatar and coin recycling.
 * Each test enters the field with a named character, fills the bag with EquipmentTests.Give, and
 * taps UI paths under Root. It then waits on screen text or bag counts. Most tests end by sending
 * a raw request through EquipmentTests.Exchange, to show that the server refuses what the windows
 * would not allow. ToRecyclingPage and Bars are shared by the tests that need them, and Stone
 * names the upgrade stone used in several tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Items, from the main menu's item use and item destroy bag and the item finder of the equipment upgrade, through
// the game's windows against the server stand-in.
public class ItemTests
{
    const string Root = "UI Root (2D)/";
    const int Stone = 20003;

    [Fact]
    public void ThreeOfFiveStonesAreThrownAwayFromTheBag()
    {
        GameStart.ToField("Dumpy");
        EquipmentTests.Give(Stone, 5);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemDestroy");
        GameStart.Until(() => GameStart.Screen().Contains("Gives equipment upgrade experience."), 300, "the stone's details");
        // the count starts at the whole stack and goes down to three
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/DestroyButton");
        GameStart.Until(() => GameStart.Screen().Contains("Throw away Upgrade Stone x 3?"), 300, "the confirmation");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        // Of the five stones, three are thrown away and two remain.
        GameStart.Until(() => GameStart.BagCount(Stone) == 2, 300, "two stones left");
        // thrown away below the bag's limits, the window closes back to the field (its result is the choice window's)
        GameStart.Until(() => EngineLoop.FindActive(Root + "IndividualItemDestroyBagWindow") == null && UIManager.MainUIVisible, 300, "back in the field");
    }

    [Fact]
    public void ARareStoneIsFoundValuableAndAskedForBeforeTheUpgradeUsesIt()
    {
        GameStart.ToField("Starry");
        EquipmentTests.Give(20001, 1, 5000);
        EquipmentTests.Give(20004, 1);
        var sword = EquipmentTests.Bag.Single(b => b.itemNo == 20001);
        // The equip result is compared as an int, because inResult holds the numeric code.
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, EquipmentTests.Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        EquipmentTests.TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/UpgradeButton");
        // The first bar of each list is taken: the sword to upgrade, then the star stone as
        // material, as the confirmation below shows.
        EquipmentTests.TapWhenShown(Root + "EQUpgradeSelectWindow/m_ItemList/m_BarRoot/ItemBarBase");
        EquipmentTests.TapWhenShown(Root + "EQUpgradeItemSelectWindow/m_BagBarScrollPanel/m_BarRoot/EQUpgradeItemBar");
        GameStart.Tap(Root + "EQUpgradeCountWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        // the item finder's rarity rule (3 and up) finds the star stone; cancelled, nothing is spent
        GameStart.Until(() => GameStart.Screen().Contains("Star Stone x1"), 300, "the valuable item confirmation");
        GameStart.Tap("ValuableItemConfirmationWindow/CancelButton");
        // After Cancel the material list is still set up, so OK and Yes are tapped again below
        // without choosing the stone again.
        GameStart.Until(() => EngineLoop.FindActive(Root + "EQUpgradeItemSelectWindow") != null, 300, "back to the materials");
        Assert.Equal(1, GameStart.BagCount(20004));
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        GameStart.Tap("ValuableItemConfirmationWindow/OKButton");
        EquipmentTests.TapWhenShown(Root + "EQUpgradeResultWindow/m_OkButton");
        // 300 experience carries the sword from +1 to +3
        GameStart.Until(() => GameStart.BagCount(20004) == 0, 300, "the stone used");
        // The sword is found again by its unique number, and its upgrade count shows the two
        // levels gained.
        Assert.Equal(3, EquipmentTests.Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo).upgrade_count);
    }

    [Fact]
    public void ThreeOfFivePotionsAreUsedAtOnceFromTheMainMenu()
    {
        GameStart.ToField("Quaffer");
        EquipmentTests.Give(10001, 5);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemUse");
        GameStart.Until(() => GameStart.Screen().Contains("How many will you use?") && GameStart.Screen().Contains("Potion"), 300, "the use window");
        // The use count starts at the five potions held, and two down taps make it three.
        GameStart.Tap(Root + "ItemMultiUseWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "ItemMultiUseWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "ItemMultiUseWindow/UseButton");
        GameStart.Until(() => GameStart.Screen().Contains("Use 「Potion × 3」?"), 300, "the confirmation");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        // Five potions less the three used leaves two.
        GameStart.Until(() => GameStart.BagCount(10001) == 2, 300, "two potions left");
        GameStart.Until(() => EngineLoop.FindActive(Root + "ItemMultiUseWindow") == null && UIManager.MainUIVisible, 300, "back in the field");
        // a stack not in the bag is not found
        Assert.Equal(InventoryUseResponsePacket.Result.TargetNotFound, EquipmentTests.Exchange(new InventoryUseRequestPacket(12345)).inResult);
    }

    /// <summary>The Recycler's event categories, once read (the recipes of its shop, then the avatar recycling), and the
    /// recycling's first page.</summary>
    static void ToRecyclingPage()
    {
        EquipmentTests.TalkTo("Recycler");
        // The wait needs the manager, its load flag and both category bars, because the next tap
        // picks the second bar by its position.
        GameStart.Until(() => CreateWindowManager.m_inst != null && CreateWindowManager.m_inst.LoadEndFlag
            && Object.FindObjectsOfType<CreateItemBar>().Length == 2, 300, "the categories");
        GameStart.Tap(Root + "CreateCategoryWindow/Grid/CreateItemBar#2");
        GameStart.Tap(Root + "CreateCategoryWindow/EnterButton");
    }

    [Fact]
    public void TwoOfThreePartyHatsAreRecycledIntoATicketAtTheRecycler()
    {
        GameStart.ToField("Recyla");
        // Three separate gives make three hats, one more than a single recycling takes.
        for (int i = 0; i < 3; i++) EquipmentTests.Give(20040, 1);
        ToRecyclingPage();
        GameStart.Tap("AvatarRecycleTopWindow/m_SelectButton");
        GameStart.Until(() => GameStart.Screen().Contains("Choose 2 avatar items to recycle."), 300, "the avatar items");
        const string Bars = "AvatarRecycleSelectWindow/m_AvatarScrollBarPanel/m_BarRoot/AvatarRecycleItemBar#1";
        GameStart.Tap(Bars);
        // one of the two chosen: the recycling is refused
        GameStart.Tap("AvatarRecycleSelectWindow/ExchangeButton");
        // The refused exchange opens no confirmation window.
        Assert.Null(EngineLoop.FindActive(Root + "AvatarRecycleEnterWindow"));
        // The same path is tapped again to choose a second hat, and after that the exchange goes
        // through.
        GameStart.Tap(Bars);
        GameStart.Tap("AvatarRecycleSelectWindow/ExchangeButton");
        GameStart.Until(() => GameStart.Screen().Contains("Recycle these avatar items? They will be gone."), 300, "the confirmation");
        GameStart.Tap("AvatarRecycleEnterWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("The avatar items were recycled.") && GameStart.Screen().Contains("Recycle Ticket x1"), 300, "the ticket");
        // Two of the three hats were spent, which leaves one, and one ticket came back.
        Assert.Equal(1, GameStart.BagCount(20040));
        Assert.Equal(1, GameStart.BagCount(20041));
        GameStart.Tap(Root + "CreateSuccessWindow/m_OkButton");
        // the list is read again: one hat is left, too few for another recycling, which the server refuses too
        GameStart.Until(() => EngineLoop.FindActive(Root + "AvatarRecycleSelectWindow") != null, 300, "the list again");
        // Single requires exactly one hat to be left in the bag.
        var hat = EquipmentTests.Bag.Single(b => b.itemNo == 20040);
        // The last hat's unique number is sent twice to make up two items, although only one hat
        // exists.
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new CreatinRequest(CreatinRequest.CreationMode.RECYCLE, 20041, new[] { hat.itemUniqueNo, hat.itemUniqueNo }, new MinimumItemInfo[0], false, new int[0])).result);
    }

    [Fact]
    public void ThreeOfFourRecycleCoinsBuyThreeTicketsOnTheRecyclingPage()
    {
        GameStart.ToField("Coiny");
        EquipmentTests.Give(20042, 4);
        ToRecyclingPage();
        GameStart.Tap("AvatarRecycleTopWindow/m_CoinButton");
        // the count runs from 1 to the 4 coins held
        GameStart.Tap("AvatarRecycleCoinWindow/m_CountInput/m_UpArrow");
        GameStart.Tap("AvatarRecycleCoinWindow/m_CountInput/m_UpArrow");
        GameStart.Tap("AvatarRecycleCoinWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Spend 3 Recycle Coins?"), 300, "the question");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The coins were turned into tickets."), 300, "the tickets");
        // Four coins less the three spent leaves one, and the three coins became three tickets.
        Assert.Equal(1, GameStart.BagCount(20042));
        Assert.Equal(3, GameStart.BagCount(20041));
        // more coins than the bag holds are refused
        var coin = EquipmentTests.Bag.Single(b => b.itemNo == 20042);
        // Two coins are asked for, but the stack holds only the one coin left.
        var two = new MinimumItemInfo { item_no = 20042, item_uid = coin.itemUniqueNo, item_amount = 2 };
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new CreatinRequest(CreatinRequest.CreationMode.RECYCLE, 20041, new long[0], new[] { two }, false, new int[0])).result);
    }

    [Fact]
    public void RecyclingByCoinsThatTheBagNoLongerHoldsIsRefusedAsCoinsShort()
    {
        GameStart.ToField("Osric");
        EquipmentTests.Give(20042, 1);
        ToRecyclingPage();
        GameStart.Tap("AvatarRecycleTopWindow/m_CoinButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "AvatarRecycleCoinWindow") != null, 300, "the coin window");
        // the coin leaves the bag meanwhile: the server refuses, and the window says why
        GameStart.Locked(() => ((System.Collections.Generic.List<InventoryListResponsePacket.Bag>)GameStart.Field(GameStart.Characters[0], "bag")).RemoveAll(b => b.itemNo == 20042));
        GameStart.Tap("AvatarRecycleCoinWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Spend 1 Recycle Coins?"), 300, "the question");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The Recycle Coins are short."), 300, "the refusal");
        // The refusal appears under a notice, and no ticket was made.
        Assert.Contains("Notice", GameStart.Screen());
        Assert.Equal(0, GameStart.BagCount(20041));
    }

    /// <summary>What the open list's bars say (rows share one name, which Screen reads once).</summary>
    static string Bars()
    {
        // Each line joins a bar's name and its parameter text with a space, as in the "Star Stone
        // 150 points" wait below.
        return string.Join("\n", Object.FindObjectsOfType<ItemBarBase>().Select(bar => bar.NameLabel.text + " " + bar.ParamLabel.text));
    }

    [Fact]
    public void ASwordAndStonesBecomePointsThatTradeForAPotionButNotForAStarStone()
    {
        GameStart.ToField("Cora");
        EquipmentTests.Give(20001, 1);
        EquipmentTests.Give(Stone, 3);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnRecyclePoint");
        GameStart.Tap(Root + "RecyclePointTopMenu/ConvertButton");
        // The point total and the bag's bars must both be on screen before the bars are tapped.
        GameStart.Until(() => GameStart.Screen().Contains("Points: 0") && Bars().Contains("Upgrade Stone"), 300, "the bag's items");
        const string Items = Root + "RecyclePointConvertMenu/m_ItemList/m_BarRoot/ItemBarBase";
        // The first two bars are the sword and the stone stack, and converting them empties both,
        // as the bag check below shows.
        GameStart.Tap(Items + "#1");
        GameStart.Tap(Items + "#2");
        GameStart.Tap(Root + "RecyclePointConvertMenu/m_ExecButton");
        // the sword's sell price 100 and the stones' 10 each
        GameStart.Until(() => GameStart.Screen().Contains("Points: 130"), 300, "the points");
        Assert.Equal(0, GameStart.BagCount(20001) + GameStart.BagCount(Stone));
        GameStart.Tap(Root + "RecyclePointConvertMenu/m_BackButton");
        GameStart.Tap(Root + "RecyclePointTopMenu/TradeButton");
        GameStart.Until(() => Bars().Contains("Star Stone 150 points") && GameStart.Screen().Contains("Points: 130"), 300, "the trades");
        const string Trades = Root + "RecyclePointTradeMenu/m_ItemList/m_BarRoot/ItemBarBase";
        // the star stone costs more than the points: refused, the points kept
        GameStart.Tap(Trades + "#2");
        GameStart.Tap(Root + "RecyclePointTradeMenu/m_ExecButton");
        GameStart.Until(() => GameStart.Screen().Contains("Not enough points."), 300, "the refusal");
        GameStart.Tap(Root + "OkWindow/Button");
        Assert.Equal(0, GameStart.BagCount(20004));
        GameStart.Tap(Trades + "#1");
        GameStart.Tap(Root + "RecyclePointTradeMenu/m_ExecButton");
        // The potion trade lowers the points from 130 to 110, so a potion costs 20.
        GameStart.Until(() => GameStart.Screen().Contains("Points: 110") && GameStart.BagCount(10001) == 1, 300, "the potion");
        // more than the stack holds is not converted, and the points stay
        var potion = EquipmentTests.Bag.Single(b => b.itemNo == 10001);
        // Two potions are asked for from a stack of one. The reply still carries the point total,
        // which stays at 110.
        var over = EquipmentTests.Exchange(new Recycle.RecycleExchageItemForPointRequestPacket(new[] { new Recycle.ExchangeItemInfo { item_uid = potion.itemUniqueNo, item_amount = 2 } }));
        Assert.Equal(ServerApiResult.FAILED, over.result);
        Assert.Equal(110, over.point);
    }

    [Fact]
    public void AWholeWeightlessStackThrownAwayLeavesTheDetailsToTheNextItem()
    {
        GameStart.ToField("Tosser");
        EquipmentTests.Give(10006, 2);
        EquipmentTests.Give(Stone, 5);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemDestroy");
        // The details window opens on the charm first.
        GameStart.Until(() => GameStart.Screen().Contains("A charm said to bring luck."), 300, "the charm's details");
        // The count is not changed, so the whole stack of two charms is thrown away.
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/DestroyButton");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        // weighing nothing, the charms free no room: the bag is listed again, and the details go to the stones
        GameStart.Until(() => GameStart.BagCount(10006) == 0 && GameStart.Screen().Contains("Gives equipment upgrade experience."), 300, "the stone's details");
        // The charm's text is gone from the whole screen, not only from the details.
        Assert.DoesNotContain("A charm said to bring luck.", GameStart.Screen());
    }
}
