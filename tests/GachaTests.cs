/*
 * Checks the copper coin gacha from two sides. The first test plays it through the game's UI with
 * GameStart: a cheat gives the character two coins, the dealer opens the gacha, one draw is made,
 * and then the three-coin gacha is tried, with coin counts read from the server's bag each time.
 * The second test sends the gacha requests straight to the server as another player through
 * OtherPlayer, with no UI involved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The copper coin gacha, opened by the tap of the coin dealer in the starting town; then the server's draws.
public class GachaTests
{
    const string Root = "UI Root (2D)/";
    const string Window = Root + "CopperCoinGashaManager/m_gasha_window/";
    /// <summary>
    /// Item number of the copper coin, which the cheat, BagCount and the server's bag lookup all go
    /// by.
    /// </summary>
    const int Coin = 10005;
    /// <summary>
    /// Gacha 1's lineup, compared element by element with the server's list, so its order matters.
    /// </summary>
    static readonly int[] Lineup = { 10001, 10006, 10007 };

    [Fact]
    public void CopperCoinGachaDrawsForACoinAndRefusesADrawWithoutEnoughCoins()
    {
        GameStart.ToField("Goro");
        CommonApi.CheatGetItem(Coin, 2);
        // Waits until the server's bag holds the coins, so the gacha window opens after the cheat
        // has landed.
        GameStart.Until(() => GameStart.BagCount(Coin) == 2, 100, "coins given");
        GameStart.TapNpc("Dealer");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "CopperCoinGashaOKWindow/OKButton"); // the notice of the first opening
        GameStart.Until(() => GameStart.Screen().Contains("Bronze Ring"), 300, "lineup");
        Assert.Contains("Lucky Gacha", GameStart.Screen());
        Assert.Contains("Copper Coin: 2 (a draw takes 1)", GameStart.Screen());

        GameStart.Tap(Window + "DrawButton");
        Assert.Contains("Draw the Copper Coin Gacha for 1 Copper Coin?", GameStart.Screen());
        GameStart.Tap(Root + "CopperCoinGashaYesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => EngineLoop.FindActive(Root + "CopperCoinGashaResultWindow") != null, 300, "result");
        // One of the two coins was taken: 2 − 1 = 1.
        Assert.Equal(1, GameStart.BagCount(Coin));
        // Exactly one lineup item must have reached the bag, because Single fails on none and on
        // two.
        Assert.Single(Lineup, no => GameStart.BagCount(no) == 1);
        var drawn = GlobalResources.GLOBAL_RESOURCES.itemData.find(Lineup.Single(no => GameStart.BagCount(no) == 1));
        Assert.Contains(drawn.jpName, GameStart.Screen());
        // the drawn item's bar shows its status
        GameStart.Tap(Root + "CopperCoinGashaResultWindow/m_scroll_bar_panel/m_BarRoot/CopperCoinGashaLineupBar");
        GameStart.Until(() => GameStart.Screen().Contains(drawn.jpDescription), 300, "the item's status");
        GameStart.Tap(Root + "CopperCoinGashaStatusWindow/m_close_button_label");
        GameStart.Tap(Root + "CopperCoinGashaResultWindow/OKButton");

        // the lucky gacha takes 3 coins: the draw is refused and nothing is taken
        GameStart.Tap(Window + "m_gasha_scroll/m_BarRoot/GashaBar:1");
        GameStart.Until(() => GameStart.Screen().Contains("a draw takes 3"), 300, "lucky gacha");
        GameStart.Tap(Window + "DrawButton");
        GameStart.Tap(Root + "CopperCoinGashaYesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("A draw takes 3 Copper Coin."), 100, "refusal");
        // Still 1: the refused draw took no coin.
        Assert.Equal(1, GameStart.BagCount(Coin));
        GameStart.Tap(Root + "CopperCoinGashaOKWindow/OKButton");
        GameStart.Tap(Window + "CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 300, "back in the field");
    }

    [Fact]
    public void ServerDrawsFromTheLineupOnlyForTheCoinsOfEveryDraw()
    {
        using (var player = new OtherPlayer("Gwen"))
        {
            Assert.Equal(Lineup, player.Exchange<GameGachaListLineupResponse>(new GameGachaListRequest(1)).dataS.Select(d => d.item_no));
            // The new player holds no coins, so the draw gives nothing.
            Assert.Empty(player.Exchange<GameGachaDoResponse>(new GameGachaDoRequest(1, false)).gain_item_infoS);
            player.Send(new CommandRequestPacket("cheatItem", Coin + " 9", true));
            Assert.Empty(player.Exchange<GameGachaDoResponse>(new GameGachaDoRequest(1, true)).gain_item_infoS); // a set of 10 takes 10
            var drawn = player.Exchange<GameGachaDoResponse>(new GameGachaDoRequest(2, false)).gain_item_infoS.Single();
            Assert.Contains(drawn.item_no, new[] { 10006, 10007 });
            var bag = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag;
            // Gwen got 9 coins. The refused set of 10 took none and one draw of gacha 2 took 3, so
            // 9 − 3 = 6 remain.
            Assert.Equal(6, bag.Single(b => b.itemNo == Coin).itemCount);
            Assert.Equal(1, bag.Single(b => b.itemNo == drawn.item_no).itemCount);
        }
    }
}
