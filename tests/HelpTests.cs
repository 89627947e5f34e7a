/*
 * Checks the help book and the information window by driving the running game with GameStart,
 * which taps UI paths and waits for conditions. Both tests use Topics to read the names on the
 * visible help bars. The first test goes from the menu to a topic page and back, then opens the
 * notices. The second calls HelpBookManager directly, then builds a new manager to check how the
 * saved "HelpBook" string is read back and extended.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The help book and the information window of the main menu, and the release states the help book keeps.
public class HelpTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    static string[] Topics()
    {
        // Only bars active in the hierarchy count, so bars that exist but are hidden stay out of
        // the topic list.
        return Object.FindObjectsOfType<HelpItemBar>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.Element.helpItemName).ToArray();
    }

    [Fact]
    public void HelpBookListsItsReleasedTopicsAndOpensOneAndInformationShowsTheNotices()
    {
        GameStart.ToField("Hanja");
        GameStart.Tap(Menu + "OnHelp");
        // The bars appear some time after the tap, so the test waits for the count instead of
        // reading it at once.
        GameStart.Until(() => Topics().Length == 3, 300, "the released topics");
        Assert.Equal(new[] { "Controls", "Equipment", "Skills" }, Topics());
        GameStart.Tap("HelpBookMenu/m_ScrollBarPanel/m_BarRoot/HelpItemBar");
        var page = Object.FindObjectOfType<PaidShop.PaidShopWebViewWindow>();
        Assert.EndsWith("/help/5", page.URL);
        // Each topic:state pair ends in a comma. Topic 4, at state 0, is the one not listed above.
        // Topic 5, whose page was just opened, reads 2.
        Assert.Equal("1:1,2:1,4:0,5:2,", PlayerPrefs.GetString("HelpBook"));
        // The help book stays out of view while the page is open, and it is closed only after the
        // page is closed.
        Assert.Null(EngineLoop.FindActive("UI Root (2D)/HelpBookMenu"));
        GameStart.Tap("PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("UI Root (2D)/HelpBookMenu/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");
        GameStart.Tap(Menu + "OnInformation");
        GameStart.Until(() => GameStart.Screen().Contains("Server notices:\n- The starting town is open.\n- No maintenance is planned."), 100, "the notices");
        Assert.False(UIManager.MainUIVisible);
        GameStart.Tap("UI Root (2D)/InformationWindow/CloseButton");
        Assert.Null(EngineLoop.FindActive("UI Root (2D)/InformationWindow"));
        Assert.True(UIManager.MainUIVisible);
    }

    [Fact]
    public void ATopicReleasedInPlayIsMarkedNewOnceAndKeptOnTheDevice()
    {
        GameStart.ToField("Hisako");
        var help = HelpBookManager.m_inst;
        help.HelpUpdateMessage(4);
        help.HelpUpdateMessage(99);   // no such topic: nothing changes
        // Topic 4 moved from 0 to 1, and the next line shows it as NEW, so NEW is written as 1.
        Assert.Equal("1:1,2:1,4:1,5:1,", PlayerPrefs.GetString("HelpBook"));
        Assert.Equal(HelpBookManager.ReleaseState.NEW, help.HelpFlagDict[4]);
        help.HelpFlagSave(4, HelpBookManager.ReleaseState.RELEASE);
        help.HelpUpdateMessage(4);   // once released it is not new again
        Assert.Equal(HelpBookManager.ReleaseState.RELEASE, help.HelpFlagDict[4]);

        // the next start reads the states back, and a topic added to the data since is added to them
        PlayerPrefs.SetString("HelpBook", "1:2,4:2,");
        var again = new GameObject("HelpBookManager").AddComponent<HelpBookManager>();
        // The keys are sorted before comparing. Topics 2 and 5 were not in the seeded string.
        Assert.Equal(new byte[] { 1, 2, 4, 5 }, again.HelpFlagDict.GetEnumerable().Select(p => p.Key).OrderBy(n => n));
        Assert.Equal(HelpBookManager.ReleaseState.NEW, again.HelpFlagDict[2]);
        // The pairs read back keep their order, and the added topics follow, each written as 1.
        Assert.Equal("1:2,4:2,2:1,5:1,", PlayerPrefs.GetString("HelpBook"));
        GameStart.Tap(Menu + "OnHelp");
        GameStart.Until(() => Topics().Length == 4, 300, "the topics released since");
    }
}
