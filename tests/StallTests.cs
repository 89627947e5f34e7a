/*
 * Drives the stall keeper's windows end to end with GameStart taps and waits, then checks the bag
 * and the stall listings read back from shared state. Each test reaches the field as a new
 * character and cheats in ribbons. It then puts items up either through CommonApi coroutines run
 * on NetManager.inst or through the sell and buy windows. Two tests age a listing by writing its
 * ends field to an hour ago, so that opening the sell side hands it back. Every test finishes with
 * Close so the main UI is showing again.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Stalls. The stall keeper opens the stall menu; selling first takes back what stayed unsold past its
// time, each item shown as it comes back to the bag.
public class StallTests
{
    /// <summary>
    /// Windows are found by full hierarchy path, so every stall window path starts with this
    /// prefix.
    /// </summary>
    const string Root = "UI Root (2D)/";
    /// <summary>
    /// The item number used by every test; the stall screens show it as Gift Ribbon.
    /// </summary>
    const int Ribbon = 90001;

    [Fact]
    public void StallKeeperOpensTheStallMenuAndSellingTakesBackWhatStayedUnsoldPastItsTime()
    {
        GameStart.ToField("Ylva");
        CommonApi.CheatGetItem(Ribbon, 5);
        // The bag holds untyped entries, so the item number is read by reflection while polling
        // for the cheated stack.
        GameStart.Until(() => Bag().Any(b => (int)GameStart.Field(b, "itemNo") == Ribbon), 300, "ribbons");
        // Single assumes the five ribbons form one stack and the new character's bag holds nothing
        // else.
        long uid = (long)GameStart.Field(Bag().Single(), "itemUniqueNo");
        ServerApiResult up1 = ServerApiResult.NONE, up2 = ServerApiResult.NONE;
        GameStart.Run(NetManager.inst, Upload(r => up1 = r, uid, 2));
        GameStart.Run(NetManager.inst, Upload(r => up2 = r, uid, 1));
        // Comparing both results as one tuple makes a failure show both values.
        Assert.Equal((ServerApiResult.SUCCESS, ServerApiResult.SUCCESS), (up1, up2));
        Assert.Equal(2, (int)GameStart.Field(Bag().Single(), "itemCount"));
        // the first stall item's time runs out
        var listing = Listings().First(l => (int)GameStart.Field(l, "ownerNo") == Social.Me);
        // The listing object is written in place by reflection; an end an hour in the past makes
        // it count as unsold past its time.
        listing.GetType().GetField("ends").SetValue(listing, DateTime.Now.AddHours(-1));

        GameStart.TapNpc("Stall Keeper");
        GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
        // The keeper's message sits in an OK window that must be dismissed before the select
        // window takes taps.
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "StStallSelectWindow/SellButton");
        // The wait needs both the return window and the item name, because the window can appear
        // before its item bar is filled.
        GameStart.Until(() => EngineLoop.FindActive(Root + "StStallReturnItem") != null && GameStart.Screen().Contains("Gift Ribbon"), 300, "the item back");
        // The 2 left in the bag plus the 2 taken back from the expired listing give 4, and the
        // 1-ribbon listing stays up.
        Assert.Equal(4, (int)GameStart.Field(Bag().Single(), "itemCount"));
        Assert.Single(Listings(), l => (int)GameStart.Field(l, "ownerNo") == Social.Me);
        GameStart.Tap(Root + "StStallReturnItem/OKButton");
        // The return window must be gone before the sell window is looked for, since that window
        // only replaces the menu after OK.
        GameStart.Until(() => EngineLoop.FindActive(Root + "StStallReturnItem") == null, 300, "back taken");
        // then the sell window takes the menu's place, and closing the stall closes it and brings the main UI back
        GameStart.Until(() => EngineLoop.FindActive(Root + "StStallSellCheckItemWindow") != null, 300, "the sell window");
        Assert.Null(EngineLoop.FindActive(Root + "StStallSelectWindow"));
        Close();
        Assert.Null(EngineLoop.FindActive(Root + "StStallSellCheckItemWindow"));
    }

    [Fact]
    public void TheSellWindowPutsAChosenItemUpAtItsPriceAndAsksForAPriceFirst()
    {
        GameStart.ToField("Solveig");
        CommonApi.CheatGetItem(Ribbon, 3);
        // BagCount reads the stack size directly, unlike the reflection-based Bag helper.
        GameStart.Until(() => GameStart.BagCount(Ribbon) == 3, 300, "ribbons");
        GameStart.TapNpc("Stall Keeper");
        GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "StStallSelectWindow/SellButton");
        GameStart.Tap(Root + "StStallSellCheckItemWindow/m_ItemButton");
        GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon"), 300, "the bag");
        GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
        // Selling with an item attached but no price typed must raise the price prompt instead of
        // a listing.
        GameStart.Tap(Root + "StStallSellCheckItemWindow/m_SellButton");
        GameStart.Until(() => GameStart.Screen().Contains("Choose an item and type its price."), 300, "the price asked");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "StStallSellCheckItemWindow/m_PriceInput");
        // The typing itself is asserted, so a price that does not reach the input fails here and
        // not at the sell step.
        Assert.True(EngineLoop.TypeText("25"));
        GameStart.Tap(Root + "StStallSellCheckItemWindow/m_SellButton");
        GameStart.Until(() => GameStart.Screen().Contains("The item is up for sale."), 300, "put up");
        // The whole stack of 3 goes up, so nothing is left in the bag.
        Assert.Equal(0, GameStart.BagCount(Ribbon));
        var listing = Assert.Single(Listings(), l => (int)GameStart.Field(l, "ownerNo") == Social.Me);
        Assert.Equal((3, 25), ((int)GameStart.Field(listing, "count"), (int)GameStart.Field(listing, "unitPrice")));
        Close();
    }

    [Fact]
    public void TheBuyWindowListsTheOthersItemsAndBuysOneAskingAPasswordStallsPass()
    {
        GameStart.ToField("Ingrid");
        // The nearby player is disposed when the block ends, taking his listing's owner out of the
        // later tests.
        using (var torvald = Social.Nearby("Torvald"))
        {
            // The other player cheats in through a raw command packet whose argument text is the
            // item number followed by the count 2.
            torvald.Send(new CommandRequestPacket("cheatItem", Ribbon + " 2", true));
            GameStart.Until(() => OthersBag(torvald).Length == 1, 300, "ribbons in the other bag");
            // Put up directly with the password pw: 2 ribbons at 10 each, in the same argument
            // order the Upload helper uses.
            var up = torvald.Exchange<AuctionUploadRespons>(new AuctionUploadRequest(false, OthersBag(torvald)[0].itemUniqueNo, 2, 10, null, null, "pw", null));
            Assert.Equal(ServerApiResult.SUCCESS, up.result);
            // Gives the buyer money to pay for one ribbon.
            CommonApi.CheatChangeMoney(100);

            GameStart.TapNpc("Stall Keeper");
            GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "StStallSelectWindow/BuyButton");
            GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon x2"), 300, "the stall's item");
            // the others' items of the whole run are listed: the row of this stall's
            var grid = EngineLoop.FindActive(Root + "StStallBuySearchSelectWindow/m_ItemGrid").transform;
            // Row is recomputed on each call because the list is shown again after a refusal. It
            // returns the name of the grid child whose own label reads Gift Ribbon x2.
            string Row() => Enumerable.Range(0, grid.childCount).Select(grid.GetChild).First(t => t.GetComponent<UILabel>() is UILabel l && l.text == "Gift Ribbon x2").name;
            // a wrong pass is refused, the right one buys
            foreach (var pass in new[] { "no", "pw" })
            {
                GameStart.Tap(Root + "StStallBuySearchSelectWindow/m_ItemGrid/" + Row());
                GameStart.Tap(Root + "StStallPassInputWindow/m_PassInput");
                Assert.True(EngineLoop.TypeText(pass));
                GameStart.Tap(Root + "StStallPassInputWindow/OKButton");
                // The right password leaves the loop before the refusal checks; its result is
                // checked after the loop.
                if (pass == "pw") break;
                GameStart.Until(() => GameStart.Screen().Contains("The item was not bought."), 300, "refused");
                Assert.Equal(0, GameStart.BagCount(Ribbon));
                GameStart.Tap(Root + "OkWindow/Button");
                // Both the OK window closing and the list coming back are awaited before the next
                // row tap.
                GameStart.Until(() => EngineLoop.FindActive(Root + "OkWindow") == null && GameStart.Screen().Contains("Gift Ribbon x2"), 300, "the list again");
            }
            GameStart.Until(() => GameStart.Screen().Contains("Bought one."), 300, "bought");
            Assert.Equal(1, GameStart.BagCount(Ribbon));
            GameStart.Tap(Root + "OkWindow/Button");
            // After one ribbon is bought, the same listing reads x1.
            GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon x1"), 300, "one left");
            Close();
        }
    }

    /// <summary>Closes the stall, which brings the main UI back for the tests after.</summary>
    public static void Close()
    {
        // AllClose closes every stall window at once, including the sell window left open by the
        // first test.
        StreetStallManager.inst.AllClose();
        // Later tests rely on the main UI being visible, so this waits for it rather than just
        // returning.
        GameStart.Until(() => UIManager.MainUIVisible, 60, "the main UI back");
    }

    static InventoryListResponsePacket.Bag[] OthersBag(OtherPlayer other)
    {
        // The other player's bag is read inside Social.Read and copied to a typed array, so
        // callers can index it outside the read.
        return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(other.CharacterNo), "bag")).Cast<InventoryListResponsePacket.Bag>().ToArray());
    }

    static IEnumerator Upload(Action<ServerApiResult> dst, long uid, int amount)
    {
        // Wraps the CommonApi upload so GameStart.Run can drive it. It uses an empty password and
        // a price of 10, and the result comes back through dst.
        yield return CommonApi.AuctionUploadStart(dst, false, uid, amount, 10, null, null, string.Empty, null);
    }

    /// <summary>
    /// Both helpers copy into arrays inside Social.Read; the elements are the stored objects, so
    /// writing their fields changes the game state.
    /// </summary>
    static object[] Bag() { return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(Social.Me), "bag")).Cast<object>().ToArray()); }

    static object[] Listings() { return Social.Read(() => ((IEnumerable)GameStart.Field(GameStart.State, "listings")).Cast<object>().ToArray()); }

    [Fact]
    public void WhatStayedUnsoldOfAPartlySoldItemComesBackAndIsShownAsSuch()
    {
        GameStart.ToField("Hedda");
        CommonApi.CheatGetItem(Ribbon, 3);
        GameStart.Until(() => GameStart.BagCount(Ribbon) == 3, 300, "ribbons");
        ServerApiResult up = ServerApiResult.NONE;
        // All 3 ribbons go up as one listing.
        GameStart.Run(NetManager.inst, Upload(r => up = r, (long)GameStart.Field(Bag().Single(), "itemUniqueNo"), 3));
        Assert.Equal(ServerApiResult.SUCCESS, up);
        // two of the three are sold, then the item's time runs out
        var listing = Listings().Single(l => (int)GameStart.Field(l, "ownerNo") == Social.Me);
        // A count of 1 stands for two of the three having sold.
        listing.GetType().GetField("count").SetValue(listing, 1);
        listing.GetType().GetField("ends").SetValue(listing, DateTime.Now.AddHours(-1));

        GameStart.TapNpc("Stall Keeper");
        GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "StStallSelectWindow/SellButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "StStallReturnItem") != null, 300, "the item back");
        // Only the unsold ribbon comes back, so the bag holds 1 and not 3.
        Assert.Equal(1, GameStart.BagCount(Ribbon));
        // The return window's item bar is read by its field m_DispItemBar, to check the count it
        // shows.
        var shown = (DispItemBarBase)GameStart.Field(UnityEngine.Object.FindObjectOfType<StStallReturnItemWindow>(), "m_DispItemBar");
        Assert.Equal("1", shown.ItemCountLabel.text);
        GameStart.Tap(Root + "StStallReturnItem/OKButton");
        Close();
    }
}
