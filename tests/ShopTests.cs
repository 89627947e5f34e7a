/*
 * These tests play a game client through its screens, covering merchant shops, an item preview,
 * the shop box, server-side buying and selling, and the title screen's paid shop. They tap UI
 * object paths through GameStart and EngineLoop, and poll with Until, up to a frame limit, for a
 * screen text or state to appear. Each UI test first enters the field or the title as a named
 * character. The tests then check the results by reading the character's fields through
 * GameStart.Field. The server test skips the UI and trades packets through an OtherPlayer.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// A merchant NPC's shop (its categories and lineup, selling from the bag), the shop box, the server's sales;
// the paid shop of the Android build, opened from the title, where the store (the billing stand-in) sells nothing.
public class ShopTests
{
    /// <summary>
    /// Prefix of every window path on the 2D UI root; the lineup bars and title buttons use paths
    /// outside it.
    /// </summary>
    const string Root = "UI Root (2D)/";
    /// <summary>
    /// These item numbers go to the cheat grants, to BagCount and to the server's buy packets
    /// alike.
    /// </summary>
    const int Potion = 10001, Ether = 10002, CopperCoin = 10005;

    /// <summary>
    /// Counts stacks, not items: 5 potions, 3 ethers and 3 coins give Count 3.
    /// </summary>
    static IList Bag() { return (IList)GameStart.Field(GameStart.Characters[0], "bag"); }

    static string[] Lineup()
    {
        // FindObjectsOfType returns the bars in no fixed order, so callers sort the names or only
        // test membership.
        return UnityEngine.Object.FindObjectsOfType<ShopLineup.ShopLineupItemBar>().Select(b => b.ItemNameText.text).ToArray();
    }

    [Fact]
    public void MerchantListsWhatItsShopSellsAndBuysTheBagsItemsForTheirSellPrice()
    {
        GameStart.ToField("Sam");
        CommonApi.CheatGetItem(Potion, 5);
        CommonApi.CheatGetItem(Ether, 3);
        CommonApi.CheatGetItem(CopperCoin, 3);
        CommonApi.CheatChangeMoney(1000);
        // Waits until all three grants show as stacks, so the later counts and money sums start
        // from known values.
        GameStart.Until(() => Bag().Count == 3, 100, "items given");
        GameStart.TapNpc("Merchant");
        GameStart.Tap(Root + "OkWindow/Button");
        Assert.Contains("Item shop", GameStart.Screen());
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonBuy");
        GameStart.Until(() => GameStart.Screen().Contains("Items"), 100, "the shop's category");
        GameStart.Tap(Root + "ShopCategorySelectWindow/OKButton");
        GameStart.Until(() => Lineup().Length == 2, 300, "lineup");
        // Sorting makes the comparison hold whatever order the bars were found in.
        Assert.Equal(new[] { "Ether 100G", "Potion 50G" }, Lineup().OrderBy(n => n));
        // Escape leaves the lineup; the category window's close button then returns to the
        // buy/sell choice.
        EngineLoop.PressKey(KeyCode.Escape);
        GameStart.Tap(Root + "ShopCategorySelectWindow/CloseButton");

        // selling: a tap queues the whole stack, the confirmation sells it
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonSell");
        // nothing chosen: the OK button, the one tapped, is switched off and opens no confirmation
        GameStart.Tap(Root + "ShopSellSelectWindow/OKButton");
        // Selected is the object just tapped; its collider is disabled, so the tap did nothing.
        Assert.False(EngineLoop.Selected.GetComponent<BoxCollider>().enabled);
        // Thirty frames pass first, so a confirmation that opened late would still be caught.
        EngineLoop.Frames(30);
        Assert.Null(EngineLoop.FindActive(Root + "ShopSellConfirmWindow/m_OkButton"));
        // Bar 0 is the potion stack here; after those are sold, bar 0 at the next sale is the
        // ether.
        GameStart.Tap(Root + "ShopSellSelectWindow/m_BagBar/m_BarRoot/BagItemBar:0");
        GameStart.Tap(Root + "ShopSellSelectWindow/OKButton");
        Assert.Contains("Potion x5", GameStart.Screen());
        GameStart.Tap(Root + "ShopSellConfirmWindow/m_OkButton");
        // Five potions raise 1000 to 1050, so a potion sells for 10 while the lineup buys it at
        // 50.
        GameStart.Until(() => GameStart.Screen().Contains("1050G"), 300, "the money shown");
        Assert.Equal(1050, (int)GameStart.Field(GameStart.Characters[0], "money"));
        Assert.Equal(0, GameStart.BagCount(Potion));
        Assert.Equal(3, GameStart.BagCount(Ether));
        GameStart.Tap(Root + "ShopSellSelectWindow/BackButton");

        // with the count check a tap asks the count: 2 of the 3 ethers
        GameStart.Tap(Root + "ShopBuySellSelectWindow/m_CntCheck");
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonSell");
        GameStart.Tap(Root + "ShopSellSelectWindow/m_BagBar/m_BarRoot/BagItemBar:0");
        // the copper coin (a collected item) in the bag is not asked for as equipment: the count window names the item
        GameStart.Until(() => EngineLoop.FindActive(Root + "ShopSellItemCountWindow/m_DispItemBar/m_NameLabel/m_NameLabel")?.GetComponent<UILabel>().text == "Ether", 300, "the count window's item");
        // The count starts at the whole stack of 3; one step down sells 2.
        GameStart.Tap(Root + "ShopSellItemCountWindow/DownButton");
        GameStart.Tap(Root + "ShopSellItemCountWindow/OKButton");
        // the window shows its parts again, and the kind filter's list stays closed until its button is tapped
        GameStart.Until(() => EngineLoop.FindActive(Root + "ShopSellSelectWindow/m_PullDownButton/m_ButtonLabel") != null, 300, "the sell window again");
        Assert.Null(EngineLoop.FindActive(Root + "ShopSellSelectWindow/m_PullDownButton/m_ListRoot"));
        GameStart.Tap(Root + "ShopSellSelectWindow/OKButton");
        Assert.Contains("Ether x2", GameStart.Screen());
        GameStart.Tap(Root + "ShopSellConfirmWindow/m_OkButton");
        // Two ethers raise 1050 to 1090, 20 each, leaving 1 of the 3.
        GameStart.Until(() => GameStart.Screen().Contains("1090G"), 300, "the money shown");
        Assert.Equal(1, GameStart.BagCount(Ether));
        GameStart.Tap(Root + "ShopSellSelectWindow/BackButton");
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonClose");
        // Only once the main UI shows and gameplay is valid again is the character back in the
        // field.
        GameStart.Until(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 300, "back in the field");
    }

    [Fact]
    public void LineupPreviewDressesTheAvatarInTheChosenItem()
    {
        GameStart.ToField("Piet");
        GameStart.TapNpc("Armorer");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonBuy");
        GameStart.Tap(Root + "ShopCategorySelectWindow/OKButton");
        GameStart.Until(() => Lineup().Contains("Iron Sword 300G"), 300, "lineup");
        // the first item is chosen; an item of the data's isPrev shows the preview button
        GameStart.Tap("ShopLineupCanvas/iconButton");
        // Each poll looks again, because the preview's avatar can appear after the tap. The first
        // non-null avatar found is the one checked.
        Func<AvatarDisplay> dressed = () => UnityEngine.Object.FindObjectsOfType<AvatarPreviewPlayer>().Select(p => p.GetAvatar).FirstOrDefault(a => a != null);
        GameStart.Until(() => dressed() != null, 300, "the preview");
        Assert.Equal(10003, dressed().rightweapon_id_org);
        EngineLoop.PressKey(KeyCode.Escape);
    }

    [Fact]
    public void ShopBoxListsWhatWaitsInItAndGivesItToTheBag()
    {
        GameStart.ToField("Bea");
        // what the box keeps is the character's gift mail
        var character = GameStart.Characters[0];
        // The Mail type is nested in the state's type and has no public constructor call here, so
        // it is built and filled by reflection, field by field.
        var mail = Activator.CreateInstance(GameStart.State.GetType().GetNestedType("Mail"));
        // The names must match the mail's fields exactly, or GetField returns null and SetValue
        // throws.
        foreach (var (field, value) in new (string, object)[] { ("no", 900L), ("group", MailGroup.GIFT), ("itemNo", Ether), ("itemCount", 2), ("created", DateTime.Now) })
            mail.GetType().GetField(field).SetValue(mail, value);
        ((IList)GameStart.Field(character, "mails")).Add(mail);
        GameStart.TapNpc("Courier");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("Ether"), 300, "the box's item");
        GameStart.Tap(Root + "ShopBoxDetailWindow/ReceiptButton");
        GameStart.Until(() => GameStart.Screen().Contains("Received Etherx2."), 300, "received");
        Assert.Equal(2, GameStart.BagCount(Ether));
        GameStart.Tap(Root + "OkWindow/Button");
        // the box reloads after the receipt and takes no close until it has
        GameStart.Until(() => !UnityEngine.Object.FindObjectOfType<ShopBoxWindow>().isUpdatingInfo, 300, "the box reloaded");
        GameStart.Tap(Root + "ShopBoxWindow/CloseButton");
        GameStart.Until(() => !SceneManager.invalidGamePlay, 300, "back in the field");
    }

    [Fact]
    public void ServerSellsForTheCostAndRefusesWhatTheGoldDoesNotPayFor()
    {
        // Disposing the extra player at the end of the block ends its session.
        using (var player = new OtherPlayer("Bram"))
        {
            player.Send(new CommandRequestPacket("cheatMoney", "250", true));
            // Two potions at 50 cost 100 of the 250, leaving 150.
            Assert.Equal(ServerApiResult.SUCCESS, player.Exchange<BuyResponsePacket>(new BuyRequestPacket(Potion, 2)).result);
            // Two ethers at 100 would cost 200, more than the 150 left, so the money stays put.
            Assert.Equal(ServerApiResult.not_enough_money, player.Exchange<BuyResponsePacket>(new BuyRequestPacket(Ether, 2)).result);
            // Single holds because the refused ether buy added no stack.
            var stack = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag.Single();
            Assert.Equal((Potion, 2), (stack.itemNo, stack.itemCount));
            player.Exchange<SellSomeItemsResponsePacket>(new SellSomeItemsRequestPacket(new[] { stack.itemUniqueNo }, new[] { 3 }));
            // The response is not checked; the unchanged money shows the sale of 3 from a stack of
            // 2 had no effect.
            Assert.Equal(150, player.Exchange<ChrStatResponsePacket>(new ChrStatRequestPacket()).inHaveMoney); // 3 of 2 is refused
            Assert.Equal(ServerApiResult.SUCCESS, player.Exchange<SelResponsePacket>(new SelRequestPacket(stack.itemUniqueNo, 2)).result);
            // Two potions at 10 each bring 150 to 170, the same sell price the merchant test sees.
            Assert.Equal(170, player.Exchange<ChrStatResponsePacket>(new ChrStatRequestPacket()).inHaveMoney);
        }
    }

    /// <summary>
    /// The index of a bar is appended after the trailing character.
    /// </summary>
    const string LineupBar = "UGUI(Clone)/_preNGUICanvas/SHOP_LINEUP/ShopLineupWindow/itemBarParent/protoItemBar(Clone)#";

    /// <summary>
    /// Taps from the NPC to the lineup without waiting for its bars; callers tap a bar path next.
    /// </summary>
    static void ToLineup(string npc)
    {
        GameStart.TapNpc(npc);
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "ShopBuySellSelectWindow/ButtonBuy");
        GameStart.Tap(Root + "ShopCategorySelectWindow/OKButton");
    }

    [Fact]
    public void LineupsTappedItemIsBoughtInTheCountChosenAndStacksInTheBag()
    {
        GameStart.ToField("Shona");
        CommonApi.CheatGetItem(Potion, 2);
        CommonApi.CheatChangeMoney(300);
        GameStart.Until(() => Bag().Count == 1, 100, "potions given");
        ToLineup("Merchant");
        // the count window offers what the money pays for (6 potions); 3 are bought
        GameStart.Tap(LineupBar + "1");
        string count = Root + "ShopSellItemCountWindow/m_ItemCountLabel/m_ItemCountLabel";
        GameStart.Until(() => EngineLoop.FindActive(count)?.GetComponent<UILabel>().text == "6", 300, "the count window");
        // Three steps down from 6 leave 3 to buy.
        for (int i = 0; i < 3; i++) GameStart.Tap(Root + "ShopSellItemCountWindow/DownButton");
        GameStart.Tap(Root + "ShopSellItemCountWindow/OKButton");
        // The 2 granted potions plus 3 bought make 5, in one stack.
        GameStart.Until(() => GameStart.BagCount(Potion) == 5, 300, "bought");
        // 300 less 3 × 50 leaves 150.
        Assert.Equal(150, (int)GameStart.Field(GameStart.Characters[0], "money"));
        Assert.Equal(1, Bag().Count);
    }

    [Fact]
    public void BuyTheGoldDoesNotCoverIsRefusedOnTheScreen()
    {
        GameStart.ToField("Shira");
        ToLineup("Armorer");
        // an item that does not stack is asked yes or no
        GameStart.Tap(LineupBar + "1");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Not enough money."), 300, "the refusal");
        Assert.Empty(Bag());
        // The character was given no money, so the refused buy must leave it at 0.
        Assert.Equal(0, (int)GameStart.Field(GameStart.Characters[0], "money"));
    }

    const string Shop = "UI Root (2D)/PaidShopWindow";

    [Fact]
    public void ShopListsTheStorePacksAndAPackTheStoreDoesNotSellEndsInAPurchaseError()
    {
        GameStart.ToTitle("Gina");
        // The shop's notices open with the title; the title's buttons wait for them.
        GameStart.Tap("PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/ShopButton");
        // The last pack is awaited, so the list below is read whole.
        GameStart.Until(() => EngineLoop.FindActive(Shop + "/stone10000") != null, 300, "store packs");
        // Compared in order, so the shop must open its packs in this order; only open paths under
        // the shop window count.
        Assert.Equal(new[] { "stone100", "stone500", "stone1000", "stone2000", "stone5000", "stone10000" },
            EngineLoop.ListOpen().Where(p => p.StartsWith(Shop + "/")).Select(p => p.Substring(Shop.Length + 1)));
        Assert.DoesNotContain("Purchase error", GameStart.Screen());

        GameStart.Tap(Shop + "/stone500");
        // The error shows as an OK window, whose button is awaited before its text is read.
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow/Button") != null, 300, "purchase error");
        Assert.Contains("Purchase error", GameStart.Screen());
        Assert.Contains("not completed", GameStart.Screen());
        // Nothing was bought: no purchase reported, no receipt kept to register with the server.
        Assert.DoesNotContain("Purchase", Avabel.Services.alvotoPushService.Sent);
        Assert.False(BillingUtil.ExistUnpaidReceipt());

        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        EngineLoop.PressKey(KeyCode.Escape);
        // The manager object goes away with the shop, so its absence marks the close.
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType<PaidShop.PaidShopManager>() == null, 100, "shop closed");
        Assert.Null(EngineLoop.FindActive(Shop));
        // Closing returns to the title scene, not to the field.
        Assert.Equal("SceneTitle", EngineLoop.ActiveScene);
    }
}
