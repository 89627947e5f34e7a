using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10 and 11: the guild and its guardian, from the guild NPC and the main menu.
public class GuildTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    [Fact]
    public void GuildIsFoundedAtTheGuildNpc()
    {
        GameStart.ToField("Ginny");
        GameStart.TapNpc("GuildMaster");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/CreateButton");
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/CreateButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "empty name refused");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/Input");
        Assert.True(EngineLoop.TypeText("Lions"));
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/CreateButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "founded");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildNpcMenu") == null && UIManager.MainUIVisible, 100, "menu closed");
        GameStart.Tap(Menu + "OnGuild");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildInfoWindow") != null, 300, "guild info");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/MemberButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar") != null, 300, "member list");
        Console.WriteLine(GameStart.Screen());
        GameStart.Tap("UI Root (2D)/GuildMemberInfoWindow/OkButton");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/StatusButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/LvUpInfoButton");
        EngineLoop.Frames(30);
        Console.WriteLine(string.Join("\n", EngineLoop.ListOpen().Where(x => x.StartsWith("UI Root"))) + "\n" + GameStart.Screen());
    }

    [Fact]
    public void OtherPlayersGuildIsFoundInTheBoardAndJoined()
    {
        GameStart.ToField("Hugh");
        using (var leader = new OtherPlayer("Wanda"))
        {
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildCreateRespons>(new GuildCreateRequest("Wolves", 0)).result);
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildRecruitSetRespons>(new GuildRecruitSetRequest(null, 9, 1, 99, "join us", 0)).result);
            GameStart.Tap(Menu + "OnGuildBoard");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildBoardMenu") != null, 300, "board");
            GameStart.Tap("UI Root (2D)/GuildBoardMenu/m_grid/m_guildBar");
            GameStart.Tap("UI Root (2D)/GuildDetailWindow/ApplyButton");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "applied");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            var applicant = leader.Exchange<GuildApplicationListRespons>(new GuildApplicationListRequest(null)).infoS.Single();
            Assert.Equal("Hugh", applicant.name);
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildMemberAddRespons>(new GuildMemberAddRequest(null, applicant.charactor_no)).result);
            GameStart.Tap(Menu + "OnGuild");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/MemberButton");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar") != null, 300, "member list");
            EngineLoop.Frames(30);
            Console.WriteLine(string.Join("\n", EngineLoop.ListOpen().Where(x => x.StartsWith("UI Root"))) + "\n" + GameStart.Screen());
        }
    }
}
