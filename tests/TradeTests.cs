/*
 * Drives three two-player trades at the stall's trade board. A nearby second player sends his
 * requests straight to the server, while the game's own character works the UI by taps. In each
 * test the second player's packets create offers, answers or agreements, and the character reaches
 * the trade menu through the Stall Keeper. Between taps the test waits on screen text, active
 * windows, or bag and money counts, then asserts what each side ends up holding. The list requests
 * tell an offer apart by display_no and the answer attached to it by exchange_display_no. Every
 * test ends by closing the stall.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Trade. Another player puts potions up on the trade board; the game's character answers the offer with
// ribbons and gold from the stall's trade menu, the other player agrees and takes the ribbons, and the game's character
// agrees too and gets the potions.
public class TradeTests
{
    /// <summary>
    /// Prefix of every UI path tapped or looked up below.
    /// </summary>
    const string Root = "UI Root (2D)/";
    /// <summary>
    /// Ribbon and GoldRibbon are what the character puts up and Potion is what the other player
    /// offers. Ticket is the item a premium answer needs, and it goes to the partner along with the
    /// gold ribbon.
    /// </summary>
    const int Ribbon = 90001, Potion = 3001, GoldRibbon = 90002, Ticket = 90010;

    [Fact]
    public void AnOfferOnTheTradeBoardIsAnsweredAgreedAndExchangedBetweenTwoPlayers()
    {
        GameStart.ToField("Tessa");
        using (var oskar = Social.Nearby("Oskar"))
        {
            // The test expects 100 gold on hand, so that 40 put up in the answer leaves the 60
            // checked later.
            CommonApi.CheatGetItem(Ribbon, 3);
            CommonApi.CheatChangeMoney(100);
            GameStart.Until(() => GameStart.BagCount(Ribbon) == 3, 300, "ribbons in the bag");
            // The other player's potions come by a cheat command. The wait for his bag to hold one
            // entry is needed before that entry's unique number can be read for the offer.
            oskar.Send(new CommandRequestPacket("cheatItem", Potion + " 2", true));
            GameStart.Until(() => Bag(oskar).Length == 1, 300, "potions in the other bag");
            var potions = Bag(oskar).Single();
            // The offer carries the bag entry's unique number beside the item number and count.
            var offer = new MinimumItemInfo(Potion, 2) { item_uid = potions.itemUniqueNo };
            // A first argument of 0 puts up a new offer; the third test passes an offer's
            // display_no there to answer it instead. The fourth argument is the gold, 0 here.
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeUploadResponse>(new TradeUploadRequest(0, 0, false, 0, new[] { offer }, null)).result);

            GameStart.TapNpc("Stall Keeper");
            // The keeper's greeting must show before its OK window can be dismissed and the stall
            // selection reached.
            GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "StStallSelectWindow/TradeButton");
            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            // The list opens on the reply window for the open offer. Waiting for the potions to
            // show ensures the offer itself has reached the menu.
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeReplyWindow") != null && GameStart.Screen().Contains("Potion"), 300, "the offer");
            GameStart.Tap(Root + "TradeReplyWindow/StartButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            // The item picker must list Gift Ribbon before the attach button can take it.
            GameStart.Tap(Root + "TradeMenuWindow/m_ItemButton");
            GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon"), 300, "the bag");
            GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
            GameStart.Tap(Root + "TradeMenuWindow/m_MoneyInput");
            Assert.True(EngineLoop.TypeText("40"));
            GameStart.Tap(Root + "TradeMenuWindow/m_ExhibitButton");
            GameStart.Tap(Root + "TradeExhibitTypeSelectWindow/NormalButton");
            // Worked example: 100 gold less the 40 typed leaves 60, and all 3 ribbons leave the
            // bag once the answer is on the board.
            GameStart.Until(() => GameStart.BagCount(Ribbon) == 0 && EquipmentTests.Money == 60, 300, "the ribbons and 40 gold put up");

            // With an empty number array the list returns only the other player's own offer; the
            // second test passes answer numbers there to look an answer up.
            var own = oskar.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, new long[0])).infoS.Single();
            // A nonzero exchange_display_no shows that an answer is attached to the offer.
            Assert.NotEqual(0, own.exchange_display_no);
            // The other player agrees with the exchange request, then takes the ribbons with the
            // download request; both requests name the offer and its answer.
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeExchangeResponse>(new TradeExchangeRequest(own.display_no, own.exchange_display_no)).result);
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeDownloadResponse>(new TradeDownloadRequest(own.display_no, own.exchange_display_no, false)).result);

            // Reopening the list now shows the established trade, which the character enters and
            // confirms.
            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeEstablishedWindow") != null, 300, "the agreed trade");
            GameStart.Tap(Root + "TradeEstablishedWindow/EnterButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeResultWindow") != null, 300, "the result");
            Assert.Contains("Potion x 2", GameStart.Screen());
            GameStart.Tap(Root + "TradeResultWindow/OkButton");
            GameStart.Until(() => GameStart.BagCount(Potion) == 2, 300, "the potions in the bag");
            // The other player ends with the 3 ribbons and 40 gold, read straight from his
            // character's bag and money fields.
            Assert.Equal(3, Bag(oskar).Single(b => b.itemNo == Ribbon).itemCount);
            Assert.Equal(40, Social.Read(() => GameStart.Field(Social.Character(oskar.CharacterNo), "money")));
            StallTests.Close();
        }
    }

    [Fact]
    public void AnOfferNamesItsOwnerAndAPremiumAnswerPaysATicketThatGoesToThePartner()
    {
        GameStart.ToField("Tilda");
        using (var tomke = Social.Nearby("Tomke"))
        {
            // Only a gold ribbon at first and no ticket, so the first premium answer has to be
            // refused.
            CommonApi.CheatGetItem(GoldRibbon, 1);
            tomke.Send(new CommandRequestPacket("cheatItem", Potion + " 2", true));
            GameStart.Until(() => GameStart.BagCount(GoldRibbon) == 1 && Bag(tomke).Length == 1, 300, "the gold ribbon and the potions");
            var offer = new MinimumItemInfo(Potion, 2) { item_uid = Bag(tomke).Single().itemUniqueNo };
            Assert.Equal(ServerApiResult.SUCCESS, tomke.Exchange<TradeUploadResponse>(new TradeUploadRequest(0, 0, false, 0, new[] { offer }, null)).result);

            // Tomke's offer names him; a premium answer without a ticket is refused and keeps the gold ribbon
            GameStart.TapNpc("Stall Keeper");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "StStallSelectWindow/TradeButton");
            OpenOffer();
            Assert.Contains("An offer from Tomke", GameStart.Screen());
            // The reply window names the offer's owner both by name and by player number.
            Assert.Contains("Player No. " + tomke.CharacterNo, GameStart.Screen());
            AnswerWithPremium();
            GameStart.Until(() => GameStart.Screen().Contains("Not traded"), 300, "the refusal");
            // The refused answer leaves the gold ribbon in the bag.
            Assert.Equal(1, GameStart.BagCount(GoldRibbon));
            GameStart.Tap(Root + "OkWindow/Button");

            // with a ticket (read again as the stall menu shows) it goes up and takes the ticket
            CommonApi.CheatGetItem(Ticket, 1);
            GameStart.Until(() => GameStart.BagCount(Ticket) == 1, 300, "the ticket");
            // Going back and into the trade menu again lets the menu see the ticket given
            // meanwhile, so the second premium answer goes through.
            GameStart.Tap(Root + "TradeMenuWindow/m_BackButton");
            GameStart.Tap(Root + "StStallSelectWindow/TradeButton");
            OpenOffer();
            AnswerWithPremium();
            // An accepted premium answer takes both the gold ribbon and the ticket from the bag.
            GameStart.Until(() => GameStart.BagCount(GoldRibbon) == 0 && GameStart.BagCount(Ticket) == 0, 300, "the premium answer up");

            // Tomke agrees and gets the gold ribbon with its ticket
            var own = tomke.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, new long[0])).infoS.Single();
            // Passing the offer's exchange_display_no in the number array returns the answer
            // itself, whose owner is the character.
            var answer = tomke.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, new[] { own.exchange_display_no })).infoS.Single();
            Assert.Equal(("Tilda", Social.Me), (answer.owner_name, answer.owner_player_no));
            // One flag per answer item, true for the premium gold ribbon.
            Assert.Equal(new[] { true }, answer.used_premium_flgS);
            Assert.Equal(ServerApiResult.SUCCESS, tomke.Exchange<TradeExchangeResponse>(new TradeExchangeRequest(own.display_no, own.exchange_display_no)).result);
            Assert.Equal(ServerApiResult.SUCCESS, tomke.Exchange<TradeDownloadResponse>(new TradeDownloadRequest(own.display_no, own.exchange_display_no, false)).result);
            // (GoldRibbon, 1) sorts before (Ticket, 1), matching the expected order. The bag holds
            // exactly these two entries, so the potions have left it.
            Assert.Equal(new[] { (GoldRibbon, 1), (Ticket, 1) }, Bag(tomke).Select(b => (b.itemNo, b.itemCount)).OrderBy(b => b));
            StallTests.Close();
        }
    }

    [Fact]
    public void TheOwnerReachesTheAnsweredOfferPastAnOpenOneAndTakesARefusedOneBack()
    {
        GameStart.ToField("Kiri");
        using (var tovo = Social.Nearby("Tovo"))
        {
            // 4 ribbons and 100 gold feed the two offers below; the sums are traced at the end.
            CommonApi.CheatGetItem(Ribbon, 4);
            CommonApi.CheatChangeMoney(100);
            tovo.Send(new CommandRequestPacket("cheatItem", Potion + " 2", true));
            GameStart.Until(() => GameStart.BagCount(Ribbon) == 4 && Bag(tovo).Length == 1, 300, "the ribbons and the potions");
            // Both offers draw on this one ribbon stack by its unique number.
            long ribbons = EquipmentTests.Bag.Single(b => b.itemNo == Ribbon).itemUniqueNo;
            // Worked example: 1 ribbon with 10 gold, then 3 ribbons with 40 gold, leave 0 ribbons
            // and 50 gold.
            foreach (var (count, gold) in new[] { (1, 10), (3, 40) })
                Assert.Equal(ServerApiResult.SUCCESS, EquipmentTests.Exchange(new TradeUploadRequest(0, 0, false, gold, new[] { new MinimumItemInfo(Ribbon, count) { item_uid = ribbons } }, null)).result);
            // Tovo answers the second offer with his potions and agrees; the first stays open
            var offers = tovo.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, null)).infoS;
            var potions = new MinimumItemInfo(Potion, 2) { item_uid = Bag(tovo).Single().itemUniqueNo };
            // offers[1] is taken as the second upload. Its display_no as the first argument makes
            // this an answer rather than a new offer.
            Assert.Equal(ServerApiResult.SUCCESS, tovo.Exchange<TradeUploadResponse>(new TradeUploadRequest(offers[1].display_no, 0, false, 0, new[] { potions }, null)).result);
            // With an empty number array Tovo's list holds just his answer, whose two numbers the
            // agreement needs.
            var answer = tovo.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, new long[0])).infoS.Single();
            Assert.Equal(ServerApiResult.SUCCESS, tovo.Exchange<TradeExchangeResponse>(new TradeExchangeRequest(answer.display_no, answer.exchange_display_no)).result);

            GameStart.TapNpc("Stall Keeper");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "StStallSelectWindow/TradeButton");
            // an offer of more gold than is left is refused as such
            GameStart.Tap(Root + "TradeMenuWindow/m_MoneyInput");
            // 999 is over the 50 gold left after the two offers, so the exhibit is refused.
            Assert.True(EngineLoop.TypeText("999"));
            GameStart.Tap(Root + "TradeMenuWindow/m_ExhibitButton");
            GameStart.Tap(Root + "TradeExhibitTypeSelectWindow/NormalButton");
            GameStart.Until(() => GameStart.Screen().Contains("Not enough money."), 300, "the money refusal");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            // The list passes the still open first offer and shows the answered one, recognised by
            // its potions.
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeEstablishedWindow") != null && GameStart.Screen().Contains("Potion"), 300, "the answered offer");
            GameStart.Tap(Root + "TradeEstablishedWindow/EnterButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeResultWindow") != null && GameStart.Screen().Contains("Potion x 2"), 300, "the potions traded");
            GameStart.Tap(Root + "TradeResultWindow/OkButton");

            // Tovo refuses the first offer: it goes back to Kiri's list, and Stop takes its ribbon and gold back
            Assert.Equal(ServerApiResult.SUCCESS, tovo.Exchange<TradeExchangeResponse>(new TradeExchangeRequest(offers[0].display_no, offers[0].display_no)).result);
            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeEstablishedWindow") != null, 300, "the refused offer");
            // The interruption button stops the refused offer and returns what it held.
            GameStart.Tap(Root + "TradeEstablishedWindow/InterruptionButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("Stop trade") && GameStart.Screen().Contains("Gift Ribbon x 1"), 300, "the offer taken back");
            GameStart.Tap(Root + "TradeResultWindow/OkButton");
            // Worked example: 50 gold plus the first offer's 10 back gives 60, and 0 ribbons plus
            // its 1 back gives 1. The 40 gold and 3 ribbons of the second offer were traded away.
            GameStart.Until(() => GameStart.BagCount(Potion) == 2 && GameStart.BagCount(Ribbon) == 1 && EquipmentTests.Money == 60, 300, "the potions, the ribbon and the gold");
            StallTests.Close();
        }
    }

    /// <summary>From the trade menu: the first offer open to the player.</summary>
    static void OpenOffer()
    {
        // The potions on screen show that the offer these tests set up has been reached.
        GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "TradeReplyWindow") != null && GameStart.Screen().Contains("Potion"), 300, "the offer");
    }

    /// <summary>The open offer answered with a premium offer of the bag's premium item.</summary>
    static void AnswerWithPremium()
    {
        // Starts the answer, confirms it and picks the premium exhibition. The premium list must
        // show Gold Ribbon before it can be attached, and no gold goes with it.
        GameStart.Tap(Root + "TradeReplyWindow/StartButton");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Tap(Root + "TradeMenuWindow/m_ExhibitButton");
        GameStart.Tap(Root + "TradeExhibitTypeSelectWindow/PremiumButton");
        GameStart.Until(() => GameStart.Screen().Contains("Gold Ribbon"), 300, "the premium item");
        GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
    }

    /// <summary>
    /// Reads another player's bag field from his character object through Social.Read and copies it
    /// into an array of bag entries.
    /// </summary>
    static InventoryListResponsePacket.Bag[] Bag(OtherPlayer other)
    {
        return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(other.CharacterNo), "bag")).Cast<InventoryListResponsePacket.Bag>().ToArray());
    }
}
