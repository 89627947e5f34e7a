using System.Linq;
using UnityEngine;
using Xunit;

public class ShopExploreTests
{
    [Fact]
    public void Explore()
    {
        GameStart.ToField("Sam");
        CommonApi.CheatGetItem(10001, 5);
        CommonApi.CheatGetItem(10002, 3);
        CommonApi.CheatChangeMoney(1000);
        EngineLoop.Frames(10);
        GameStart.TapNpc("Merchant");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        EngineLoop.Frames(30);
        Dump("SELECT");
        GameStart.Tap("UI Root (2D)/ShopBuySellSelectWindow/ButtonSell");
        EngineLoop.Frames(60);
        Dump("SELL");
        var m = Object.FindObjectOfType<ShopWindowManager>();
        System.Console.WriteLine("MYITEMS " + m.m_MyItemList.Count + " " + string.Join(",", m.m_MyItemList.Select(b => b.itemNo + "x" + b.itemCount)));
        var w = Object.FindObjectOfType<ShopSellSelectWindow>();
        var il = (System.Collections.IList)typeof(ShopSellSelectWindow).GetField("m_ItemList", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(w);
        System.Console.WriteLine("ITEMLIST " + (il == null ? -1 : il.Count));
        GameStart.Tap("UI Root (2D)/ShopSellSelectWindow/m_BagBar/m_BarRoot/BagItemBar:0");
        EngineLoop.Frames(30);
        Dump("CLICKED");
        GameStart.Tap("UI Root (2D)/ShopSellSelectWindow/OKButton");
        EngineLoop.Frames(30);
        Dump("CONFIRM");
        GameStart.Tap("UI Root (2D)/ShopSellConfirmWindow/m_OkButton");
        EngineLoop.Frames(60);
        Dump("SOLD");
    }

    static void Dump(string what)
    {
        System.Console.WriteLine("=== " + what + "\n" + string.Join("\n", EngineLoop.ListOpen().Where(p => (p.StartsWith("UI Root") || p.StartsWith("UGUI(Clone)/_")) && !p.Contains("MainUI") && !p.Contains("LifeBar") && p.Split('/').Length < 6)));
        System.Console.WriteLine("SCREEN:\n" + GameStart.Screen());
    }
}
