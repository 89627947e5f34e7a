/*
 * Checks achievements and the inspection ranking, through the screens and through direct exchanges
 * with the server. Tests that depend on login achievements switch the login bonus campaign on
 * first and off again in finally. Bars<T> reads a value from each active bar of a type, so
 * assertions see what the lists show. The server-side test moves the server state's today field
 * forward by reflection to simulate logins on consecutive days, then puts it back. The ranking
 * test edits another character's records inside GameStart.Locked before its own character enters
 * the field.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The records — achievements (what the server reports cleared, their rewards, the Achieve menu icon), the
// collect book, the mob book and the rankings — and the rules they rest on.
public class RecordsTests
{
    const string Icons = "UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/";

    /// <summary>
    /// Cast&lt;object&gt;().Single() throws unless exactly one character exists.
    /// </summary>
    static object Character { get { return GameStart.Characters.Cast<object>().Single(); } }

    /// <summary>
    /// Keeps bars whose GameObject is active in the hierarchy and maps each through name. The order
    /// is the one FindObjectsOfType returns, which the sequence assertions compare directly.
    /// </summary>
    static string[] Bars<T>(System.Func<T, string> name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(b => b.gameObject.activeInHierarchy).Select(name).ToArray();
    }

    [Fact]
    public void ClearedAchievementIsToldShownInItsCategoryAndItsRewardTakenOnce()
    {
        // With the campaign on, the first login clears "First Login", which makes the Achieve icon
        // appear.
        GameStart.LoginBonusCampaign(true);
        try
        {
            GameStart.ToField("Rinka");
            // the first login clears "First Login": the server tells it, the book icon shows
            GameStart.Until(() => EngineLoop.FindActive(Icons + "Achieve") != null, 600, "the Achieve icon");
            Assert.Equal(new[] { "Adventure" }, AchievementManager.m_inst.newCategoryList);
            GameStart.Tap(Icons + "Achieve");
            // Waits for all three category bars before comparing their order.
            GameStart.Until(() => Bars<AchievementCategoryBar>(b => b.CategoryName).Length == 3, 300, "the categories");
            Assert.Equal(new[] { "Adventure", "Social", "Growth" }, Bars<AchievementCategoryBar>(b => b.CategoryName));

            GameStart.Tap("UI Root (2D)/AchievementCategoryMenu/m_ScrollBarPanel/m_BarRoot/AchievementCategoryBar");
            GameStart.Until(() => Bars<AchievementBar>(b => b.AchiveInfo.element.name).Length == 2, 300, "the category's achievements");
            // the reward waiting comes first; the tutorial's achievement stays hidden until it is cleared
            Assert.Equal(new[] { "First Login", "Three Days" }, Bars<AchievementBar>(b => b.AchiveInfo.element.name));
            // Selects the bar at that path, then takes its reward with the gain button.
            GameStart.Tap("UI Root (2D)/AchievementResult/m_ScrollBarPanel/m_BarRoot/AchievementBar");
            GameStart.Tap("AchievementCategory/m_GainButton");
            // Once First Login's reward is taken, Three Days moves to the top of the list.
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/AchievementResult") != null && Bars<AchievementBar>(b => b.AchiveInfo.element.name).FirstOrDefault() == "Three Days", 300, "the list again");
            // First Login's reward is 100 money.
            Assert.Equal(100, GameStart.Field(Character, "money"));
            // Only cleared achievements map to a name, so this checks that First Login is among
            // them.
            Assert.True(Bars<AchievementBar>(b => b.AchiveInfo.isClear ? b.AchiveInfo.element.name : null).Contains("First Login"));

            GameStart.Tap("UI Root (2D)/AchievementResult/BackButton");
            GameStart.Tap("UI Root (2D)/AchievementCategoryMenu/CloseButton");
            // Closing the menus with no news left removes the Achieve icon.
            Assert.Null(EngineLoop.FindActive(Icons + "Achieve"));
            Assert.True(UIManager.MainUIVisible);
        }
        finally
        {
            GameStart.LoginBonusCampaign(false);
        }
    }

    /// <summary>The Achieve icon clicked while a friend request's icon still tells of news: the panel's mark stays.</summary>
    [Fact]
    public void PanelMarkStaysWhileAnotherIconStillTellsOfNews()
    {
        GameStart.LoginBonusCampaign(true);
        try
        {
            GameStart.ToField("Torvik");
            GameStart.Until(() => EngineLoop.FindActive(Icons + "Achieve") != null && EngineLoop.FindActive(Icons + "LoginBonus") != null, 600, "the icons");
            // Steps through the login bonus windows in the order they open: notify, continue,
            // notify, total.
            GameStart.Tap(Icons + "LoginBonus");
            GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
            GameStart.Tap("UI Root (2D)/NotifyLoginContinueWindow/OKButton");
            GameStart.Tap("UI Root (2D)/OkWindowLoginBonusNotify/Button");
            GameStart.Tap("UI Root (2D)/NotifyLoginTotalWindow/OKButton");
            using (var sigvart = new OtherPlayer("Sigvart"))
            {
                // A friend request from the other player makes the Apply icon tell of news.
                sigvart.Send(new FrinedAskRequest(Social.Me, "hi"));
                GameStart.Until(() => EngineLoop.FindActive(Icons + "Apply") != null && EngineLoop.FindActive(Icons + "LoginBonus") == null, 300, "the Apply icon");
                // The mark is captured before tapping Achieve. activeSelf checks the mark's own
                // flag after the tap.
                var mark = EngineLoop.FindActive(Icons + "_normalNotify");
                GameStart.Tap(Icons + "Achieve");
                Assert.NotNull(EngineLoop.FindActive("UI Root (2D)/AchievementCategoryMenu"));
                Assert.True(mark.activeSelf);
            }
        }
        finally
        {
            GameStart.LoginBonusCampaign(false);
        }
    }

    /// <summary>The server clears what a character meets at its checks, tells it once, and gives each reward once.</summary>
    [Fact]
    public void ServerClearsAchievementsByTheirConditionsAndGivesEachRewardOnce()
    {
        var state = GameStart.State;
        var today = state.GetType().GetField("today");
        // The saved day is used both as the base for the later days and to restore the field in
        // finally.
        var day = (System.DateTime)today.GetValue(state);
        GameStart.LoginBonusCampaign(true);
        try
        {
            using (var player = new OtherPlayer("Remko"))
            {
                player.Exchange<LoginBonusGetResponsePacket>(new LoginBonusGetRequestPacket());
                Assert.Equal(1001, player.Receive<AchieveNotifyResponsePacket>().achive_no);
                var status = player.Exchange<AchieveStatusListResponsePacket>(new AchieveStatusListRequest()).dataS;
                // After one login day, achievement 1002's first progress value counts 1.
                Assert.Equal(1, status.Single(s => s.achive_no == 1002).value_a);
                var cleared = player.Exchange<AchieveClearListResponsePacket>(new AchieveClearListRequest()).clear_achieveS;
                Assert.Equal(new[] { 1001 }, cleared.Select(c => c.achive_no));
                // Cleared but its reward not yet taken.
                Assert.False(cleared[0].gained);

                // two more days of login clear "Three Days"; taking all gives both rewards, once
                foreach (int next in new[] { 1, 2 })
                {
                    // Each step sets today one and two days past the saved day, so each login
                    // counts as a new day.
                    today.SetValue(state, day.AddDays(next));
                    player.Exchange<LoginBonusGetResponsePacket>(new LoginBonusGetRequestPacket());
                }
                Assert.Equal(1002, player.Receive<AchieveNotifyResponsePacket>().achive_no);
                var all = player.Exchange<AchieveGainAllResponsePacket>(new AchieveGainAllRequest(false));
                Assert.Equal(ServerApiResult.SUCCESS, all.result);
                // The two rewards together come to 100 money and item 10001.
                Assert.Equal(100, all.gain_money);
                Assert.Equal(new[] { 10001 }, all.gain_itemS.Select(i => i.item_no));
                // With every reward already taken, a second take-all fails.
                Assert.Equal(ServerApiResult.FAILED, player.Exchange<AchieveGainAllResponsePacket>(new AchieveGainAllRequest(false)).result);
                Assert.All(player.Exchange<AchieveClearListResponsePacket>(new AchieveClearListRequest()).clear_achieveS, c => Assert.True(c.gained));
                // a reward already taken is not given again one by one either
                player.Exchange<AchieveGainResponsePacket>(new AchieveGainRequest(1001, false));
                // Money stays at 100 after retrying achievement 1001's reward on its own.
                Assert.Equal(100, player.Exchange<ChrStatResponsePacket>(new ChrStatRequestPacket()).inHaveMoney);
            }
        }
        finally
        {
            today.SetValue(state, day);
            GameStart.LoginBonusCampaign(false);
        }
    }

    [Fact]
    public void InspectionRankingListsThePlayersByInspectionAndOnesOwnRank()
    {
        using (var other = new OtherPlayer("Ranko"))
        {
            var state = GameStart.State;
            GameStart.Locked(() =>
            {
                // Looks up the other player's character and its records through the server state's
                // non-public methods, then sets its inspection to 50.
                var chara = state.GetType().GetMethod("FindCharacter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(state, new object[] { other.CharacterNo });
                var records = state.GetType().GetMethod("RecordsOf", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(state, new[] { chara });
                records.GetType().GetField("inspection").SetValue(records, 50);
            });
            GameStart.ToField("Inka");
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnInspectionRanking");
            // Reads the metadata of each active ranking bar that has any.
            InspectionRanking.InspectionRankingBar.InspectionBarMetaData[] Bars() => Object.FindObjectsOfType<InspectionRanking.InspectionRankingBar>()
                .Where(b => b.gameObject.activeInHierarchy && b.MetaData != null).Select(b => (InspectionRanking.InspectionRankingBar.InspectionBarMetaData)b.MetaData).ToArray();
            GameStart.Until(() => Bars().Any(b => b.name == "Inka"), 300, "the ranking");
            // the first has the most; the others, all at 0, share the next rank, one's own bar too
            var first = Bars().OrderBy(b => b.ranking).First();
            Assert.Equal(("Ranko", 1, 50), (first.name, first.ranking, first.inspection));
            // Every other character has 0 inspection, so they all share rank 2, including one's
            // own bar.
            Assert.All(Bars().Where(b => b.name != "Ranko"), b => Assert.Equal(2, b.ranking));
            EngineLoop.PressKey(KeyCode.Escape);
            GameStart.Until(() => Object.FindObjectOfType<InspectionRanking.InspectionRankingWindow>() == null, 100, "closed");
        }
    }
}
