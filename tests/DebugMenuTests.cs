using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The debug menu of the main menu (a development server's only), its panels drawn on the GUI pass, and the
// debug commands their buttons send as chat, which the server stand-in applies.
public class DebugMenuTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    static void Settings(bool developServer)
    {
        string xml = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "AvabelSetting.xml"));
        // Replace matches only the exact false element of the shipped file; the text is reloaded
        // with true or false as asked.
        AvabelSetting.Load(xml.Replace("<isDevelopServer>false</isDevelopServer>", "<isDevelopServer>" + (developServer ? "true" : "false") + "</isDevelopServer>"));
    }

    static bool Drawn(string label)
    {
        // Elements drawn on the GUI pass appear in ListOpen with a "GUI:" prefix before their
        // label.
        return EngineLoop.ListOpen().Contains("GUI:" + label);
    }

    static void Tap(string label)
    {
        GameStart.Until(() => Drawn(label), 60, label + " drawn");
        Assert.True(Program.Tap("GUI:" + label), label);
        EngineLoop.Frames(2);
    }

    [Fact]
    public void DebugMenuOpensOnADevelopmentServerOnlyAndItsItemPanelPutsTheItemInTheBag()
    {
        GameStart.ToField("Doraly");
        GameStart.Tap(Menu + "OnDebugMenu");
        EngineLoop.Frames(5);
        // With the shipped setting, tapping the menu entry creates no SimpleDebugControl.
        Assert.Null(Object.FindObjectOfType<SimpleDebugControl>());

        try
        {
            Settings(true);
            GameStart.Tap(Menu + "OnDebugMenu");
            // The page label contains a line break, so it is matched with \n; opening the menu
            // also hides the main UI.
            GameStart.Until(() => Drawn("アイテム検索\n1/2"), 60, "the item search page");
            Assert.False(UIManager.MainUIVisible);
            Assert.Contains("GUI:TotalPointRanking", EngineLoop.ListOpen());

            // the item of the number typed, three of it
            Tap("field0");
            Assert.True(EngineLoop.TypeText("10002"));
            Tap("検索");
            Tap("field2");
            Assert.True(EngineLoop.TypeText("3"));
            Tap("獲得");
            var character = GameStart.Characters.Cast<object>().Single();
            // The bag is polled until it holds item 10002 with count 3, the number typed into
            // field2.
            GameStart.Until(() => ((IList)GameStart.Field(character, "bag")).Cast<InventoryListResponsePacket.Bag>().Any(b => b.itemNo == 10002 && b.itemCount == 3), 100, "Ether x3 in the bag");

            // another page keeps its own buttons; a line break of a label is typed as \n
            Tap("EquipSet");
            GameStart.Until(() => Drawn("装備セット\n保存通信\n(1)"), 60, "the equipment set page");
            // The item page's acquire button is no longer drawn once the equipment page is shown.
            Assert.False(Drawn("獲得"));

            Tap("Close");
            GameStart.Until(() => Object.FindObjectOfType<SimpleDebugControl>() == null, 30, "closed");
            Assert.True(UIManager.MainUIVisible);
        }
        finally
        {
            Settings(false);
        }
    }

    [Fact]
    public void ServerAppliesTheDebugCommandsWhoseResultShowsAndTellsTheRest()
    {
        using (var player = new OtherPlayer("Dirkje"))
        {
            // A command is sent as SYSTEM chat, and the reply's message text is returned.
            string Say(string text) => player.Exchange<SysMsgResponsePacket>(new ChatRequestPacket(" ", text, (sbyte)ChatType.SYSTEM, 0)).inMessage;
            Assert.Equal("/item: no such item or count", Say("/item 99999 1"));
            // A zero count is refused with the same message as an unknown item.
            Assert.Equal("/item: no such item or count", Say("/item 10002 0"));
            // With the count left out, one of the item is given.
            Assert.Equal("item 10002 x1 is in the bag", Say("/item 10002"));
            Assert.Equal(1, player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag.Single(b => b.itemNo == 10002).itemCount);
            Assert.Equal("PvPScore 0", Say("/getPvPScore"));
            Say("/setPvPScore 120");
            Assert.Equal("PvPScore 120", Say("/getPvPScore"));
            Assert.Equal("GvGScore 0", Say("/getGvGScore"));
            // An unrecognised command gets its own error reply.
            Assert.Equal("/defW: unknown command", Say("/defW 10"));
        }
    }
}
