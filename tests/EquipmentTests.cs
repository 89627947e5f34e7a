using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 19: raising equipment at the smith (the NPC of type EQUIP_UPGRADE) through the game's windows against the
// server stand-in, and the rules of the stand-in's upgrade that the windows rest on.
public class EquipmentTests
{
    const string Root = "UI Root (2D)/";

    /// <summary>Gives the character items and money as the debug menu does (the server's debug commands).</summary>
    internal static void Give(int itemNo, int count, int money = 0)
    {
        NetManager.inst.SendPacket(new CommandRequestPacket("cheatItem", itemNo + " " + count, true), true);
        if (money > 0) NetManager.inst.SendPacket(new CommandRequestPacket("cheatMoney", money.ToString(), true), true);
        EngineLoop.Frames(5);
    }

    /// <summary>The server's bag of the character.</summary>
    internal static InventoryListResponsePacket.Bag[] Bag
    {
        get { return ((IList)GameStart.Field(GameStart.Characters[0], "bag")).Cast<InventoryListResponsePacket.Bag>().ToArray(); }
    }

    internal static int Money { get { return (int)GameStart.Field(GameStart.Characters[0], "money"); } }

    /// <summary>Sends a request as the game does and waits for its answer.</summary>
    internal static T Exchange<T>(RequestPacket<T> request) where T : ResponsePacket
    {
        T answer = null;
        GameStart.Run(NetManager.inst, Wait(NetManager.inst.ExchangePacket<T>(r => answer = r, request)));
        return answer;
    }

    static IEnumerator Wait(Coroutine c) { yield return c; }

    /// <summary>Taps path once it is there.</summary>
    internal static void TapWhenShown(string path)
    {
        GameStart.Until(() => EngineLoop.FindActive(path) != null, 600, path);
        GameStart.Tap(path);
    }

    /// <summary>Taps the field's NPC of that name and closes its message.</summary>
    internal static void TalkTo(string npc)
    {
        GameStart.TapNpc(npc);
        GameStart.Tap(Root + "OkWindow/Button");
    }

    [Fact]
    public void WornSwordIsUpgradedWithStonesAtTheSmith()
    {
        GameStart.ToField("Smith");
        Give(20001, 1, 5000);
        Give(20003, 5);
        var sword = Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);

        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/UpgradeButton");
        TapWhenShown(Root + "EQUpgradeSelectWindow/m_ItemList/m_BarRoot/ItemBarBase");
        var choice = Object.FindObjectOfType<EQUpgradeItemSelectWindow>();
        var ok = (BoxCollider)GameStart.Field(choice, "m_OKButtonColider");
        // nothing chosen yet: the decision is refused (its button takes no touch)
        Assert.False(ok.enabled);
        TapWhenShown(Root + "EQUpgradeItemSelectWindow/m_BagBarScrollPanel/m_BarRoot/EQUpgradeItemBar");
        GameStart.Tap(Root + "EQUpgradeCountWindow/OKButton");
        Assert.True(ok.enabled);
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Upgrade Stone x5"), 300, "confirmation lists the stones");
        Assert.Contains("500 G", GameStart.Screen());
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        TapWhenShown(Root + "EQUpgradeResultWindow/m_OkButton");

        // 500 experience carries the sword from +1 through the level table (100, 150, 200) to +4
        GameStart.Until(() => GameStart.Screen().Contains("Iron Sword+4"), 300, "the list shows the upgraded sword");
        var upgraded = Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo);
        Assert.Equal(4, upgraded.upgrade_count);
        Assert.Equal(50, upgraded.exp);
        Assert.DoesNotContain(Bag, b => b.itemNo == 20003);
        Assert.Equal(4500, Money);
    }
}
