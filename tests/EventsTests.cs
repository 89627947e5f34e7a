using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 29: the events (the login bonus so far)
// and the rules they rest on.
public class EventsTests
{
    const string Icons = "UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/";

    static int Count(int itemNo)
    {
        var character = GameStart.Characters.Cast<object>().Single();
        return ((IList)GameStart.Field(character, "bag")).Cast<InventoryListResponsePacket.Bag>().Where(b => b.itemNo == itemNo).Sum(b => b.itemCount);
    }

    [Fact]
    public void FirstLoginOfTheDayGivesTheLoginBonusShownByItsIcon()
    {
        GameStart.ToField("Eve");
        GameStart.Until(() => EngineLoop.FindActive(Icons + "LoginBonus") != null && GameSystem.inst.loginBonusReceive.loginBonusResponse != null, 600, "the login bonus icon");
        // the day's bonus (the everyday one and the total calendar's first day) is already in the bag
        Assert.Equal(1, Count(3001));
        Assert.Equal(1, Count(10001));
        GameStart.Tap(Icons + "LoginBonus");
        GameStart.Until(() => GameStart.Screen().Contains("Login day 1 in a row"), 300, "the everyday bonus");
        Assert.Contains("Login bonus", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
        GameStart.Tap("UI Root (2D)/NotifyLoginContinueWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Login day 1 in all"), 300, "the total bonus");
        Assert.Contains("Total login bonus", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
        GameStart.Tap("UI Root (2D)/NotifyLoginTotalWindow/OKButton");
        GameStart.Until(() => Object.FindObjectOfType<LoginBonusDispExec>() == null, 300, "the bonus shown");
        Assert.Null(EngineLoop.FindActive(Icons + "LoginBonus"));
        Assert.True(UIManager.MainUIVisible);
    }
}
