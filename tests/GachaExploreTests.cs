using System.Linq;
using UnityEngine;
using Xunit;

public class GachaExploreTests
{
    [Fact]
    public void Explore()
    {
        GameStart.ToField("Gus");
        CommonApi.CheatGetItem(10005, 2);
        EngineLoop.Frames(10);
        GameStart.TapNpc("Dealer");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        EngineLoop.Frames(30);
        Dump("NOTICE");
        GameStart.Tap("UI Root (2D)/CopperCoinGashaOKWindow/OKButton");
        EngineLoop.Frames(30);
        Dump("GACHA");
        GameStart.Tap("UI Root (2D)/CopperCoinGashaManager/m_gasha_window/DrawButton");
        EngineLoop.Frames(30);
        Dump("ASK");
        GameStart.Tap("UI Root (2D)/CopperCoinGashaYesNoWindow/m_YesButtonLabel");
        EngineLoop.Frames(60);
        Dump("RESULT");
        GameStart.Tap("UI Root (2D)/CopperCoinGashaResultWindow/OKButton");
        EngineLoop.Frames(30);
        GameStart.Tap("UI Root (2D)/CopperCoinGashaManager/m_gasha_window/m_gasha_scroll/m_BarRoot/GashaBar:1");
        EngineLoop.Frames(30);
        GameStart.Tap("UI Root (2D)/CopperCoinGashaManager/m_gasha_window/DrawButton");
        GameStart.Tap("UI Root (2D)/CopperCoinGashaYesNoWindow/m_YesButtonLabel");
        EngineLoop.Frames(30);
        Dump("REFUSED");
    }

    static void Dump(string what)
    {
        System.Console.WriteLine("=== " + what + "\n" + string.Join("\n", EngineLoop.ListOpen().Where(p => (p.StartsWith("UI Root")) && p.Split('/').Length < 6 && !p.Contains("mFont") && !p.Contains("mAtlas"))));
        System.Console.WriteLine("SCREEN:\n" + GameStart.Screen());
    }
}
