using System.Linq;
using UnityEngine;
using Xunit;

// An official PvP battle of the tournament desk's qualifying, from the matching to its result and the way back.
public class OfficialPvTests
{
    static string FieldName { get { return PvpTests.FieldName; } }

    [Fact]
    public void TheBattleEndsInTheTeamsResultAndItsExitReturnsToTheReception()
    {
        GameStart.ToField("Silas");
        using (var saskia = new OtherPlayer("Saskia"))
        {
            // Saskia's team waits in a room of the tournament for a rival
            Assert.Equal(ServerApiResult.Success, saskia.Exchange<OffisialPvPMakeTeamResponse>(new OfficialPvPTeamEntryRequestPacket("Saskia's team", 50001)).result);
            Assert.Equal(ServerApiResult.Success, saskia.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, 8, 15, 600, "", "", FieldVsRule.WarAllAllPlayer, 0, PvpRoomMode.Official, 50001, 1, 99, true, 0, false, 0, -1, "", false, 0)).result);
            for (int visit = 0; visit < 2; visit++)
            {
                VisitTheDesk();
                if (visit == 1) break;
                GameStart.Until(() => GameStart.Screen().Contains("Rules"), 600, "the menu's texts");
                GameStart.Tap("OfficialPvMenu/EntryButton");
                GameStart.Tap("YesNoWindow/m_YesButtonLabel");
                GameStart.Tap("OkWindow/Button");
                GameStart.Until(() => OfficialPvMenuManager.inst == null, 300, "the desk closed");
            }
            GameStart.Until(() => GameStart.Screen().Contains("5 matches left"), 600, "the matches left");
            // a tournament of characters: the menu destroys its team details' button, and the team's details add its points
            Assert.DoesNotContain("Team details", GameStart.Screen());
            Assert.False(Program.Tap("OfficialPvPreliminaryMenuWindow/TeamDetailButton"));
            var menu = Object.FindObjectOfType<OfficialPvPreliminaryMenuWindow>();
            var details = OfficialPvTeamInfoWindow.Create(null, (OfficialPvpTeamdata)GameStart.Field(menu, "myTeamData"), (OfficialPvElement)GameStart.Field(menu, "PvInSessionEle"));
            Assert.Equal("0BP", ((UILabel)GameStart.Field(details, "m_ScoreLabel")).text);
            Object.Destroy(details.gameObject);
            // the ranking's first team lists its member, with the member's job
            GameStart.Tap("OfficialPvPreliminaryMenuWindow/RankingButton");
            GameStart.Until(() => Object.FindObjectOfType<OfficialPvRankingTeamInfoWindow>() is OfficialPvRankingTeamInfoWindow info
                && GameStart.Field(info, "m_MemberInfos") is OfficialPvPteamMemberData[] members && members.Length == 1, 600, "the team's member");
            GameStart.Until(() => GameStart.Screen().Contains("Nov"), 300, "the member's job");
            GameStart.Tap("OfficialPvRankingWindow/CloseButton");

            // Silas is matched with Saskia's room and enters it; she starts it and comes in
            GameStart.Tap("OfficialPvPreliminaryMenuWindow/MatchingButton");
            GameStart.Tap("OfficialPvMatchingWindow/MatchingButton");
            var window = Object.FindObjectOfType<OfficialPvMatchingWindow>();
            GameStart.Until(() => GameStart.Field(window, "matchingState").ToString() == "Complete", 600, "matched");
            GameStart.Tap("OfficialPvMatchingWindow/OkButton");
            GameStart.Until(() => OfficialPvController.m_inst != null && FieldName == "Arena", 1200, "the battle's map");
            Assert.True(OfficialPvMenuManager.inst == null, "the menu closed");
            Assert.Equal(ServerApiResult.Success, saskia.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            // the room's start starts his battle: the count panel counts its play time (looked for at once: the
            // frames that her moving in runs count it down); his rank and score come with the room's next info,
            // which the controller asks for every ten seconds
            GameStart.Until(() => System.Text.RegularExpressions.Regex.IsMatch(GameStart.Screen(), "00:1[0-5]"), 600, "the battle's count");
            GameStart.Until(() => GameStart.Screen().Contains("1/2") && GameStart.Screen().Contains("0BP"), 600, "his rank and score");
            saskia.Receive<MobfieldChangeResponsePacket>();
            saskia.Exchange<MobfieldInResponse>(new MobfieldInRequest());
            var at = PlayerController.inst.transform.position;
            saskia.Send(new MoveDetailRequestPacket(at.x, at.y, at.z, 0, 0, 0));
            saskia.Receive<MoveDetailResponsePacket>();

            // he hits her until she falls: his team scores
            FieldPlayerController rival = null;
            GameStart.Until(() => (rival = OPCManager.inst.FirstOrDefault(o => o.fieldPlayer.playerNo == saskia.CharacterNo)) != null, 600, "Saskia seen");
            GameStart.Tap(rival.name);
            for (int i = 0; i < 20 && rival.stHpRate > 0; i++)
            {
                EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frame());
                EngineLoop.Frames(30);
            }
            Assert.Equal(0, rival.stHpRate);

            // its time ends in the result: the teams by their names and scores, and the way back to the reception
            string[] bars = null;
            GameStart.Until(() =>
            {
                saskia.Send(new PvpRoomDetailRequest(0));
                var result = Object.FindObjectOfType<OfficialPvResultWindow>();
                bars = result == null ? null : ((System.Collections.Generic.List<GameObject>)GameStart.Field(result, "barList"))
                    .Select(b => string.Join(" ", b.GetComponentsInChildren<UILabel>().Select(l => l.text))).ToArray();
                return bars != null && bars.Length == 2 && bars.All(b => !b.StartsWith(" ")) && EngineLoop.FindActive("OfficialPvResultDetailWindow") != null;
            }, 3000, "the result");
            Assert.Equal(new[] { "Silas 1", "Saskia's team 0" }, bars);
            Assert.Contains("Result", GameStart.Screen());
            GameStart.Tap("OfficialPvResultWindow/ExitButton");
            GameStart.Until(() => OfficialPvController.m_inst == null && FieldName == "Starting Town", 1200, "back at the reception");
            Assert.Null(EngineLoop.FindActive("OfficialPvResultWindow"));
            // his team kept the battle points of its win, and one match of the day is played
            VisitTheDesk();
            GameStart.Until(() => GameStart.Screen().Contains("1BP") && GameStart.Screen().Contains("4 matches left"), 600, "the points kept");
        }
    }

    static void VisitTheDesk()
    {
        GameStart.TapNpc("TournamentDesk");
        GameStart.Until(() => EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null, 600, "the desk's message");
        while (EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null) GameStart.Tap("PagedMessageWindow/_nextButton");
    }
}
