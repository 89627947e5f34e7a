using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 30: trade. Another player puts potions up on the trade board; the game's character answers the offer with
// ribbons and gold from the stall's trade menu, the other player agrees and takes the ribbons, and the game's character
// agrees too and gets the potions.
public class TradeTests
{
    const string Root = "UI Root (2D)/";
    const int Ribbon = 90001, Potion = 3001;

    [Fact]
    public void AnOfferOnTheTradeBoardIsAnsweredAgreedAndExchangedBetweenTwoPlayers()
    {
        GameStart.ToField("Tessa");
        using (var oskar = Social.Nearby("Oskar"))
        {
            CommonApi.CheatGetItem(Ribbon, 3);
            CommonApi.CheatChangeMoney(100);
            GameStart.Until(() => GameStart.BagCount(Ribbon) == 3, 300, "ribbons in the bag");
            oskar.Send(new CommandRequestPacket("cheatItem", Potion + " 2", true));
            GameStart.Until(() => Bag(oskar).Length == 1, 300, "potions in the other bag");
            var potions = Bag(oskar).Single();
            var offer = new MinimumItemInfo(Potion, 2) { item_uid = potions.itemUniqueNo };
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeUploadResponse>(new TradeUploadRequest(0, 0, false, 0, new[] { offer }, null)).result);

            GameStart.TapNpc("Stall Keeper");
            GameStart.Until(() => GameStart.Screen().Contains("Buy and sell at the stalls."), 60, "the keeper's message");
            GameStart.Tap(Root + "OkWindow/Button");
            GameStart.Tap(Root + "StStallSelectWindow/TradeButton");
            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeReplyWindow") != null && GameStart.Screen().Contains("Potion"), 300, "the offer");
            GameStart.Tap(Root + "TradeReplyWindow/StartButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Tap(Root + "TradeMenuWindow/m_ItemButton");
            GameStart.Until(() => GameStart.Screen().Contains("Gift Ribbon"), 300, "the bag");
            GameStart.Tap(Root + "AttachItemSelectDetailWindow/AttachButton");
            GameStart.Tap(Root + "TradeMenuWindow/m_MoneyInput");
            Assert.True(EngineLoop.TypeText("40"));
            GameStart.Tap(Root + "TradeMenuWindow/m_ExhibitButton");
            GameStart.Tap(Root + "TradeExhibitTypeSelectWindow/NormalButton");
            GameStart.Until(() => GameStart.BagCount(Ribbon) == 0 && EquipmentTests.Money == 60, 300, "the ribbons and 40 gold put up");

            var own = oskar.Exchange<TradeListResponse>(new TradeListRequest(0, 100, null, new long[0])).infoS.Single();
            Assert.NotEqual(0, own.exchange_display_no);
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeExchangeResponse>(new TradeExchangeRequest(own.display_no, own.exchange_display_no)).result);
            Assert.Equal(ServerApiResult.SUCCESS, oskar.Exchange<TradeDownloadResponse>(new TradeDownloadRequest(own.display_no, own.exchange_display_no, false)).result);

            GameStart.Tap(Root + "TradeMenuWindow/m_ListButton");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeEstablishedWindow") != null, 300, "the agreed trade");
            GameStart.Tap(Root + "TradeEstablishedWindow/EnterButton");
            GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => EngineLoop.FindActive(Root + "TradeResultWindow") != null, 300, "the result");
            Assert.Contains("Potion x 2", GameStart.Screen());
            GameStart.Tap(Root + "TradeResultWindow/OkButton");
            GameStart.Until(() => GameStart.BagCount(Potion) == 2, 300, "the potions in the bag");
            Assert.Equal(3, Bag(oskar).Single(b => b.itemNo == Ribbon).itemCount);
            Assert.Equal(40, Social.Read(() => GameStart.Field(Social.Character(oskar.CharacterNo), "money")));
            StallTests.Close();
        }
    }

    static InventoryListResponsePacket.Bag[] Bag(OtherPlayer other)
    {
        return Social.Read(() => ((IEnumerable)GameStart.Field(Social.Character(other.CharacterNo), "bag")).Cast<InventoryListResponsePacket.Bag>().ToArray());
    }
}
