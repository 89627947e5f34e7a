using System.Linq;
using UnityEngine;
using Xunit;

// Job 18: the item warehouse, the gold warehouse and the SyvoDex, each opened by the tap of its NPC in the starting town.
public class WarehouseTests
{
    [Fact]
    public void Explore()
    {
        GameStart.ToField("Wendy");
        CommonApi.CheatGetItem(10001, 5);
        CommonApi.CheatGetItem(10002, 3);
        CommonApi.CheatChangeMoney(1000);
        EngineLoop.Frames(10);
        GameStart.TapNpc("Agent");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("UI Root (2D)/SyvoDexSelectWindow/DepositButton");
        EngineLoop.Frames(60);
        Dump("DEPOSIT");
        GameStart.Tap("UI Root (2D)/SyvoDexDepositWindow/m_ScrollBarPanel/m_BarRoot/ItemBar");
        GameStart.Tap("UI Root (2D)/SyvoDexDepositWindow/SendButton");
        EngineLoop.Frames(30);
        Dump("YESNO");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        EngineLoop.Frames(30);
        Dump("DONE");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("UI Root (2D)/SyvoDexDepositWindow/CloseButton");
        GameStart.Tap("UI Root (2D)/SyvoDexSelectWindow/RetrieveButton");
        EngineLoop.Frames(30);
        Dump("RETRIEVE");
    }

    const string Deposit = "UI Root (2D)/WarehouseDepositWindow/m_ItemList/m_BarRoot";
    static void Dump(string what)
    {
        System.Console.WriteLine("=== " + what + "\n" + string.Join("\n", EngineLoop.ListOpen().Where(p => p.StartsWith("UI Root") && p.Split('/').Length < 6 && !p.Contains("PullDown"))));
        System.Console.WriteLine("SCREEN:\n" + GameStart.Screen());
    }
}
