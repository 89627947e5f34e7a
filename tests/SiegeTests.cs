using UnityEngine;
using Xunit;

// The siege of a fort (tower attack), entered through the meadow's gate to the fort.
public class SiegeTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    [Fact]
    public void FortsSiegeCountsDownItsTimeIsLeftByItsExitAndEndsBackAtTheReception()
    {
        GameStart.ToField("Sigrun");
        GameStart.Locked(() => GameStart.State.GetType().GetField("SiegeSeconds").SetValue(GameStart.State, 45));
        // back through the town's gate to the meadow, then right to the meadow's gate to the fort
        FieldTests.WalkTo(new Vector2(0, -100), 80, "Meadow");
        FieldTests.WalkTo(new Vector2(100, 0), 90, "Northern Fort");
        // entering starts the fort's siege: the tower attack counts down the time the server gives
        GameStart.Until(() => TowerAttackController.m_inst != null && TowerAttackController.m_inst.IsGamePlaying(), 600, "tower attack");
        GameStart.Until(() => System.Text.RegularExpressions.Regex.IsMatch(GameStart.Screen(), "00:[0-4][0-9]"), 600, "siege's time");
        Assert.Equal(1, TowerAttackController.m_inst.FortNo);
        // the exit button asks, and leaves for the siege's reception; the siege runs on for those who go back in
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_exitButton");
        GameStart.Until(() => GameStart.Screen().Contains("Leave the siege and go back to the reception?"), 300, "exit asked");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => TowerAttackController.m_inst == null && NetManager.inst.channelFieldNo == 80, 1200, "left for the reception");
        FieldTests.WalkTo(new Vector2(100, 0), 90, "Northern Fort");
        // when it ends, the server's notice ends the tower attack and sends the player to the siege's reception
        GameStart.Until(() => GameStart.Screen().Contains("The siege of Northern Fort is over."), 3000, "siege over");
        GameStart.Until(() => TowerAttackController.m_inst == null && GameStart.Screen().Contains("Meadow"), 1200, "back at the reception");
        Assert.Equal(80, NetManager.inst.channelFieldNo);
    }

    [Fact]
    public void AllianceTakesOneApplyingGuildRefusesAnotherAndIsLeft()
    {
        GameStart.ToField("Ylvi");
        var made = ServerApiResult.FAILED;
        GameStart.Run(NetManager.inst, Await(() => CommonApi.MakeGuildStart(r => made = r, "Herons", 0)));
        // the client holds the requests that make an alliance and apply to it, but no screen sends them
        GameStart.Run(NetManager.inst, Await(() => CommonApi.SiegeMakeAlliance(r => made = r)));
        Assert.Equal(ServerApiResult.SUCCESS, made);
        var alliance = default(AllianceData);
        GameStart.Run(NetManager.inst, Await(() => CommonApi.SiegeGetAllianceInfo(r => alliance = r)));
        using (var other = new OtherPlayer("Vigdis"))
        using (var third = new OtherPlayer("Odile"))
        {
            Assert.Equal(ServerApiResult.SUCCESS, other.Exchange<GuildCreateRespons>(new GuildCreateRequest("Falcons", 0)).result);
            Assert.Equal(ServerApiResult.NOT_FOUND, other.Exchange<SiegeSendAppResponse>(new SiegeSendAppRequest(alliance.alli_no + 1)).result);
            Assert.Equal(ServerApiResult.SUCCESS, other.Exchange<SiegeSendAppResponse>(new SiegeSendAppRequest(alliance.alli_no)).result);
            Assert.Equal(ServerApiResult.SUCCESS, third.Exchange<GuildCreateRespons>(new GuildCreateRequest("Cranes", 0)).result);
            Assert.Equal(ServerApiResult.SUCCESS, third.Exchange<SiegeSendAppResponse>(new SiegeSendAppRequest(alliance.alli_no)).result);
            GameStart.Tap(Menu + "OnSiegeAllianceApply");
            GameStart.Until(() => GameStart.Screen().Contains("Falcons"), 300, "the applying guild and its members");
            GameStart.Tap("UI Root (2D)/SiegeAllianceGuildApplyWindow/EnterButton");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The guild Falcons joined the alliance."), 300, "accepted");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            Assert.Equal(2, other.Exchange<SiegeGetAllianceInfoResponse>(new SiegeGetAllianceInfoRequest(0)).info.alliance_cnt);
            // the other applicant is refused: its guild stays out and may apply again
            GameStart.Tap(Menu + "OnSiegeAllianceApply");
            GameStart.Until(() => GameStart.Screen().Contains("Cranes") && !GameStart.Screen().Contains("Falcons"), 300, "the other applicant");
            GameStart.Tap("UI Root (2D)/SiegeAllianceGuildApplyWindow/EnterButton");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_NoButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The application of the guild Cranes is refused."), 300, "refused");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            Assert.Equal(0, third.Exchange<SiegeGetAllianceInfoResponse>(new SiegeGetAllianceInfoRequest(0)).info.alli_no);
            Assert.Equal(ServerApiResult.SUCCESS, third.Exchange<SiegeSendAppResponse>(new SiegeSendAppRequest(alliance.alli_no)).result);
        }
        GameStart.Tap(Menu + "OnSiegeAllianceInfo");
        GameStart.Until(() => GameStart.Screen().Contains("Herons") && GameStart.Screen().Contains("Ylvi"), 300, "the guild's members");
        GameStart.Tap("UI Root (2D)/SiegeAllianceGuildInfoWindow/AllianceReleaseButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The guild left the alliance."), 300, "left");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // out of the alliance, leaving again is refused
        GameStart.Tap(Menu + "OnSiegeAllianceInfo");
        GameStart.Tap("UI Root (2D)/SiegeAllianceGuildInfoWindow/AllianceReleaseButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The guild Herons is in no alliance."), 300, "in none");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "main UI back");
    }

    [Fact]
    public void AllianceInfoOfACharacterWithNoGuildSaysSo()
    {
        GameStart.ToField("Runhild");
        GameStart.Tap(Menu + "OnSiegeAllianceInfo");
        GameStart.Until(() => GameStart.Screen().Contains("You belong to no guild."), 300, "told");
        Assert.Null(Object.FindObjectOfType<SiegeAllianceGuildInfoWindow>());
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "main UI back");
    }

    static System.Collections.IEnumerator Await(System.Func<Coroutine> request)
    {
        yield return request();
    }
}
