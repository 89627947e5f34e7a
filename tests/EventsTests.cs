/*
 * Drives the client through the login bonus, the pickup events list and the unit campaigns window
 * by tapping UI object paths and waiting on conditions with GameStart.Until. Some tests set up
 * server state through reflection before logging in: they mark the tutorial cleared, move a
 * character's last login day back, or shift the server's today. Tests that turn the login bonus
 * campaign on turn it off again in finally, and the calendar test also restores today, so later
 * tests start from the usual server state. Count reads the bag of the one character the server
 * holds.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The events (the login bonus, pickup events, unit campaigns)
// and the rules they rest on.
public class EventsTests
{
    const string Icons = "UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/";

    /// <summary>
    /// Sums itemCount over every bag entry with that item number, so an item spread over several
    /// stacks counts in full; Single throws unless the server holds exactly one character.
    /// </summary>
    static int Count(int itemNo)
    {
        var character = GameStart.Characters.Cast<object>().Single();
        return ((IList)GameStart.Field(character, "bag")).Cast<InventoryListResponsePacket.Bag>().Where(b => b.itemNo == itemNo).Sum(b => b.itemCount);
    }

    [Fact]
    public void FirstLoginOfTheDayGivesTheLoginBonusShownByItsIcon()
    {
        // The campaign has to be on before ToField, because the login inside ToField is what hands
        // out the bonus.
        GameStart.LoginBonusCampaign(true);
        try
        {
            GameStart.ToField("Elvina");
            // Waits for the bonus response as well as the icon, because the bag checks that follow
            // read items the server gave at login, before the icon is tapped.
            GameStart.Until(() => EngineLoop.FindActive(Icons + "LoginBonus") != null && GameSystem.inst.loginBonusReceive.loginBonusResponse != null, 600, "the login bonus icon");
            // the day's bonus (the everyday one and the total calendar's first day) is already in the bag
            Assert.Equal(1, Count(3001));
            Assert.Equal(1, Count(10001));
            // The everyday bonus comes first and the total bonus second; each needs its notify OK
            // and its window OK before the next one shows.
            GameStart.Tap(Icons + "LoginBonus");
            GameStart.Until(() => GameStart.Screen().Contains("Login day 1 in a row"), 300, "the everyday bonus");
            Assert.Contains("Login bonus", GameStart.Screen());
            GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
            GameStart.Tap("UI Root (2D)/NotifyLoginContinueWindow/OKButton");
            GameStart.Until(() => GameStart.Screen().Contains("Login day 1 in all"), 300, "the total bonus");
            Assert.Contains("Total login bonus", GameStart.Screen());
            GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
            GameStart.Tap("UI Root (2D)/NotifyLoginTotalWindow/OKButton");
            // The icon is checked only after LoginBonusDispExec is gone, once both notices have
            // been shown.
            GameStart.Until(() => Object.FindObjectOfType<LoginBonusDispExec>() == null, 300, "the bonus shown");
            Assert.Null(EngineLoop.FindActive(Icons + "LoginBonus"));
            Assert.True(UIManager.MainUIVisible);
        }
        finally
        {
            GameStart.LoginBonusCampaign(false);
        }
    }

    /// <summary>A character back after a week away gets the login bonus icon, which shows the server's welcome.</summary>
    [Fact]
    public void CharacterBackAfterAWeekIsWelcomedByTheLoginBonusIcon()
    {
        GameStart.ToTitle("Wenna");
        var state = GameStart.State;
        var chara = GameStart.Characters.Cast<object>().Single();
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        // RecordsOf and LoginOf are non-public instance methods of the server state, reached by
        // reflection; tutorialCleared sends the login past the tutorial.
        var records = state.GetType().GetMethod("RecordsOf", flags).Invoke(state, new[] { chara });
        records.GetType().GetField("tutorialCleared").SetValue(records, true);
        var login = state.GetType().GetMethod("LoginOf", flags).Invoke(state, new[] { chara });
        // lastDay is set ten days before the server's today, which is why the welcome below says
        // 10 days.
        login.GetType().GetField("lastDay").SetValue(login, ((System.DateTime)state.GetType().GetField("today").GetValue(state)).AddDays(-10));
        // The title's web view window is closed before the start button is tapped.
        GameStart.Tap("UGUI(Clone)/_preNGUICanvas/WebView/PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/GameStartButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/CharacterSelectWindow/m_LoginButton") != null && GameStart.Screen().Contains("Wenna"), 1200, "Wenna to log in");
        GameStart.Tap("UI Root (2D)/CharacterSelectWindow/m_LoginButton");
        GameStart.Tap("UI Root (2D)/ChannelSelectWindow/OKButton");
        // Waits for comebacks to arrive as well as the icon, so the tap below has a welcome to
        // show.
        GameStart.Until(() => EngineLoop.FindActive(Icons + "LoginBonus") != null && GameSystem.inst.loginBonusReceive.comebacks != null, 3000, "the login bonus icon");
        GameStart.Tap(Icons + "LoginBonus");
        GameStart.Until(() => GameStart.Screen().Contains("Welcome back, Wenna! It has been 10 days."), 300, "the welcome");
        GameStart.Tap("OkDialog/_button");
        GameStart.Until(() => Object.FindObjectOfType<LoginBonusDispExec>() == null, 300, "the welcome shown");
        Assert.Null(EngineLoop.FindActive(Icons + "LoginBonus"));
    }

    /// <summary>The login bonus's mark on the menu icons stays while its icon does, though a normal icon that still
    /// tells of news goes.</summary>
    [Fact]
    public void LoginBonusMarkStaysWhileItsIconDoes()
    {
        GameStart.LoginBonusCampaign(true);
        try
        {
            GameStart.ToField("Ottilde");
            // Both icons must be up before the achievements are opened, so that the check
            // afterwards shows one going and the other staying.
            GameStart.Until(() => EngineLoop.FindActive(Icons + "LoginBonus") != null && EngineLoop.FindActive(Icons + "Achieve") != null, 600, "the login bonus and book icons");
            Assert.NotNull(EngineLoop.FindActive(Icons + "_loginBonusNotify"));
            // the achievements opened from the main menu: the book icon goes unclicked
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnAchievement");
            GameStart.Tap("UI Root (2D)/AchievementCategoryMenu/m_ScrollBarPanel/m_BarRoot/AchievementCategoryBar");
            GameStart.Tap("UI Root (2D)/AchievementResult/BackButton");
            GameStart.Tap("UI Root (2D)/AchievementCategoryMenu/CloseButton");
            Assert.Null(EngineLoop.FindActive(Icons + "Achieve"));
            Assert.NotNull(EngineLoop.FindActive(Icons + "_loginBonusNotify"));
        }
        finally
        {
            GameStart.LoginBonusCampaign(false);
        }
    }

    /// <summary>The server gives a day's bonus once, counts days in a row and in all, starts the total calendar again
    /// after its last day, and welcomes a character back once after a week away.</summary>
    [Fact]
    public void LoginBonusIsGivenOnceADayAndItsCalendarStartsAgainAfterItsLastDay()
    {
        // The server's today is saved first so that finally can put it back whatever the
        // assertions do.
        var state = GameStart.State;
        var today = state.GetType().GetField("today");
        var day = (System.DateTime)today.GetValue(state);
        GameStart.LoginBonusCampaign(true);
        try
        {
            // Disposing the other player at the end of the using block ends its session.
            using (var player = new OtherPlayer("Ezran"))
            {
                // Moves the server's today to the start day plus days, then asks for the bonus, so
                // each call acts as one day's login.
                LoginBonusGetResponsePacket Login(int days)
                {
                    today.SetValue(state, day.AddDays(days));
                    return player.Exchange<LoginBonusGetResponsePacket>(new LoginBonusGetRequestPacket());
                }
                // The first login gives the total bonus; asking again on the same day gives
                // neither bonus, and the total count stays at 1.
                Assert.True(Login(0).totalLoginBonusInfo.isGetBonus);
                var again = Login(0);
                Assert.False(again.dailyLoginBonusInfo.isGetBonus || again.totalLoginBonusInfo.isGetBonus);
                Assert.Equal(1, again.totalLoginBonusInfo.chainGainCount);
                // No absence has happened yet, so the welcome check fails.
                Assert.Equal(ServerApiResult.FAILED, player.Exchange<ComeBackCheckResponsePacket>(new ComeBackCheckRequestPacket()).result);

                // a day missed starts the days in a row again; the days in all go on
                var third = Login(2);
                // Day 1 is skipped: the days in a row start again at 1, while the days in all go
                // from 1 to 2.
                Assert.Equal(1, third.dailyLoginBonusInfo.chainGainCount);
                Assert.Equal(2, third.totalLoginBonusInfo.chainGainCount);

                // after ten days away: welcomed back once; the eleventh login day takes the calendar's first day again
                today.SetValue(state, day.AddDays(12));
                var welcome = player.Exchange<ComeBackCheckResponsePacket>(new ComeBackCheckRequestPacket());
                Assert.Equal(ServerApiResult.SERVER_CODE_SUCCESS, welcome.result);
                Assert.Contains("10 days", welcome.message);
                Assert.Equal(ServerApiResult.FAILED, player.Exchange<ComeBackCheckResponsePacket>(new ComeBackCheckRequestPacket()).result);
                // Logs days 12 through 18, seven more login days, which brings the total count
                // from 2 to 9.
                for (int next = 12; next < 19; next++) Login(next);
                var bag = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag;
                // Counts item 10001 after the ninth login day; days 19 and 20 are expected to
                // raise this count by exactly one.
                int potions = bag.Where(b => b.itemNo == 10001).Sum(b => b.itemCount);
                // Day 19 is the tenth login day in all and day 20 the eleventh.
                Assert.Equal(10, Login(19).totalLoginBonusInfo.chainGainCount);
                Assert.Equal(11, Login(20).totalLoginBonusInfo.chainGainCount);
                bag = player.Exchange<InventoryListResponsePacket>(new InventoryListRequestPacket()).inBag;
                Assert.Equal(potions + 1, bag.Where(b => b.itemNo == 10001).Sum(b => b.itemCount));
            }
        }
        finally
        {
            today.SetValue(state, day);
            GameStart.LoginBonusCampaign(false);
        }
    }

    /// <summary>After the tutorial's clear, which the server tells at the start, the town lists the pickup events
    /// of their time, newest first, and opens one.</summary>
    [Fact]
    public void PickupEventsOfTheirTimeAreListedOnceTheTutorialIsCleared()
    {
        GameStart.ToTitle("Pikka");
        var state = GameStart.State;
        var chara = GameStart.Characters.Cast<object>().Single();
        // Marks key 1015 true in the records' cleared dictionary before the login, alongside the
        // tutorial flag below.
        var records = state.GetType().GetMethod("RecordsOf", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(state, new[] { chara });
        ((System.Collections.Generic.Dictionary<int, bool>)records.GetType().GetField("cleared").GetValue(records))[1015] = true;
        records.GetType().GetField("tutorialCleared").SetValue(records, true); // its login goes to its field, past the tutorial
        GameStart.Tap("UGUI(Clone)/_preNGUICanvas/WebView/PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/GameStartButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/CharacterSelectWindow/m_LoginButton") != null && GameStart.Screen().Contains("Pikka"), 1200, "Pikka to log in");
        GameStart.Tap("UI Root (2D)/CharacterSelectWindow/m_LoginButton");
        GameStart.Tap("UI Root (2D)/ChannelSelectWindow/OKButton");
        // Takes the titles only of banners that are active in the hierarchy and have an element
        // set, in the order FindObjectsOfType returns them.
        string[] Banners() => Object.FindObjectsOfType<PickupEventListBanner>().Where(b => b.gameObject.activeInHierarchy && b.element != null).Select(b => b.element.title).ToArray();
        // Waits for exactly two banners, so the order check below sees the full list.
        GameStart.Until(() => Banners().Length == 2, 3000, "the pickup events");
        Assert.Equal(new[] { "Raid Week", "Spring Fair" }, Banners());
        Assert.True(PickupEventListExec.Instance.IsCraetedIcon());
        GameStart.Tap("UI Root (2D)/PickupEventListWindow/CloseButton");
        Assert.True(UIManager.MainUIVisible);
    }

    /// <summary>
    /// Path prefix of the unit campaign window's objects under the NGUI root.
    /// </summary>
    const string Campaigns = "UI Root (2D)/UnitCampaignWindow/";

    /// <summary>The main menu's unit campaigns list UnitCampaignData's campaigns; a bar shows its campaign.</summary>
    [Fact]
    public void UnitCampaignsAreListedAndTheChosenOneShown()
    {
        GameStart.ToField("Unita");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnUnitCampaign");
        Assert.False(UIManager.MainUIVisible);
        // There is no apply button until a bar has been chosen.
        Assert.Null(EngineLoop.FindActive(Campaigns + "_applyButton"));
        GameStart.Tap(Campaigns + "_barRoot/UnitCampaignBar(Clone)#2");
        Assert.Contains("Guild Gold Boost", GameStart.Screen());
        Assert.Contains("One member applies it for the guild", GameStart.Screen());
        Assert.NotNull(EngineLoop.FindActive(Campaigns + "_applyButton"));
        GameStart.Tap(Campaigns + "_closeButton");
        Assert.Null(Object.FindObjectOfType<UnitCampaignWindow>());
        Assert.True(UIManager.MainUIVisible);
    }

    /// <summary>A campaign that another player applied can't be applied (its button is off and says so); one's own
    /// stays on; with no campaigns one blank bar is left and the detail is cleared.</summary>
    [Fact]
    public void UnitCampaignAppliedByAnotherPlayerTurnsItsApplyButtonOff()
    {
        GameStart.ToField("Kampa");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnUnitCampaign");
        // The window's list is replaced directly with made-up bar data instead of server data,
        // using the first element of UnitCampaignData for both entries.
        var window = Object.FindObjectOfType<UnitCampaignWindow>();
        var element = GlobalResources.GLOBAL_RESOURCES.unitCampaignData.elements[0];
        int me = NetManager.inst.mainPlayer.playerNo;
        // One campaign was applied by the player number just above the main player's, which counts
        // as another player; the other was applied by the main player.
        var others = new UnitCampaignControl.UnitCampaignBarData { element = element, isApplied = true, appliedPlayerNo = me + 1 };
        var mine = new UnitCampaignControl.UnitCampaignBarData { element = element, isApplied = true, appliedPlayerNo = me };
        window.SetElements(new[] { others, mine });
        var collider = (BoxCollider)GameStart.Field(window, "_applyButtonCollider");
        var label = (UILabel)GameStart.Field(window, "_applyButtonLabel");
        // A campaign applied by another player disables the button's collider, so it takes no
        // taps, and its label reads Applied.
        window.SetDetailElement(others);
        Assert.False(collider.enabled);
        Assert.Equal("Applied", label.text);
        window.SetDetailElement(mine);
        Assert.True(collider.enabled);
        Assert.Equal("Apply", label.text);

        // An empty list still leaves one bar, with null data, and clears the detail label and the
        // apply button.
        window.SetElements(new UnitCampaignControl.UnitCampaignBarData[0]);
        var bars = window.GetComponentsInChildren<UnitCampaignBar>();
        Assert.Single(bars);
        Assert.Null(bars[0].data);
        Assert.Equal(string.Empty, ((UILabel)GameStart.Field(window, "_detailLabel")).text);
        Assert.Null(EngineLoop.FindActive(Campaigns + "_applyButton"));
    }
}
