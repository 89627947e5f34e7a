using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The guild and its guardian, from the guild NPC and the main menu.
public class GuildTests
{
    /// <summary>
    /// Path prefix of the main UI's menu buttons; each test appends the button's name to it.
    /// </summary>
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    [Fact]
    public void GuildIsFoundedAtTheGuildNpc()
    {
        GameStart.ToField("Ginny");
        GameStart.TapNpc("GuildMaster");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/CreateButton");
        // Tapped before any name is typed, so the empty name must bring up an OkWindow, which is
        // closed before typing.
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/CreateButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "empty name refused");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/Input");
        Assert.True(EngineLoop.TypeText("Lions"));
        GameStart.Tap("UI Root (2D)/GuildCreateWindow/CreateButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "founded");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // The main menu's guild button is tapped next, so the NPC menu has to be gone and the main
        // UI shown first.
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildNpcMenu") == null && UIManager.MainUIVisible, 100, "menu closed");
        GameStart.Tap(Menu + "OnGuild");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildInfoWindow") != null, 300, "guild info");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/MemberButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar") != null, 300, "member list");
        GameStart.Tap("UI Root (2D)/GuildMemberInfoWindow/OkButton");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/StatusButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/LvUpInfoButton");
        GameStart.Until(() => GameStart.Screen().Contains("The guild can take 5 more members."), 300, "what the next level brings");
        GameStart.Tap("UI Root (2D)/GuildLevelUpInfoWindow/CloseButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/BackButton");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/NoticeButton");
        // The notice button's tap is followed straight by typing, with no tap on an input, and
        // TypeText has to report true.
        Assert.True(EngineLoop.TypeText("Meet at noon"));
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/BulletinBoardWindow");
        GameStart.Tap("UI Root (2D)/GuildBulletinBoardWindow/CommentButton");
        Assert.True(EngineLoop.TypeText("Hello all"));
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "posted");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("UI Root (2D)/GuildBulletinBoardWindow/CloseButton");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/CloseButton");
        // Gives the items that the guild master's point window takes below.
        CommonApi.CheatGetItem(30001, 5);
        CommonApi.CheatGetItem(30002, 3);
        GameStart.TapNpc("GuildMaster");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/PointGetButton");
        GameStart.Tap("UI Root (2D)/GuildPointGetSelectWindow/OKButton");
        GameStart.Tap("UI Root (2D)/ShopSellSelectWindow/m_BagBar/m_BarRoot/BagItemBar:1");
        GameStart.Tap("UI Root (2D)/ShopSellSelectWindow/OKButton");
        GameStart.Tap("UI Root (2D)/ShopSellConfirmWindow/m_OkButton");
        // The confirm window's OK has to close before the list's back button is tapped.
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/ShopSellConfirmWindow/m_OkButton") == null, 300, "handed in");
        GameStart.Tap("UI Root (2D)/ShopSellSelectWindow/BackButton");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/CloseButton");
        GameStart.Tap(Menu + "OnGuild");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/StatusButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/LvUpInfoButton");
        GameStart.Tap("UI Root (2D)/GuildLevelUpInfoWindow/LvUpButton");
        GameStart.Until(() => GameStart.Screen().Contains("The guild rose to Lv2."), 300, "the level-up text (its own number, not the notice mail's)");
        Assert.Contains("The guild can take more members.", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/GuildLevelUpWindow/OKButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/StyleButton");
        GameStart.Tap("UI Root (2D)/GuildStyleListDetailWindow/CloseButton");
        GameStart.Tap("UI Root (2D)/GuildStatusWindow/BackButton");
        GameStart.Tap("UI Root (2D)/GuildInfoWindow/CloseButton");
        GameStart.TapNpc("GuildMaster");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/StyleSelectButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildStyleMenuWindow/m_styleBarGrid/GuildStyleBar") != null, 300, "the style bars");
        // A literal {0}% on screen would mean a style's percentage was shown without its number
        // filled in.
        Assert.DoesNotContain("{0}%", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/GuildStyleMenuWindow/m_styleBarGrid/GuildStyleBar");
        GameStart.Until(() => GameStart.Screen().Contains("Merchant style: members sell items for 5% more."), 300, "styles");
        GameStart.Tap("UI Root (2D)/GuildStyleMenuWindow/CloseButton");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/CloseButton");
        // Leaves the game 60 frames after the last close before the test ends.
        EngineLoop.Frames(60);
    }

    [Fact]
    public void OtherPlayersGuildIsFoundInTheBoardAndJoined()
    {
        GameStart.ToField("Hugh");
        using (var leader = new OtherPlayer("Wanda"))
        {
            // Wanda founds the guild and opens its recruiting by packets, so Hugh's search lists
            // it.
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildCreateRespons>(new GuildCreateRequest("Wolves", 0)).result);
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildRecruitSetRespons>(new GuildRecruitSetRequest(null, 9, 1, 99, "join us", 0)).result);
            GameStart.Tap(Menu + "OnGuildBoard");
            GameStart.Tap("UI Root (2D)/GuildBoardMenu/SearchButton");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildListWindow/m_Grid/GuildBar") != null, 300, "guild list");
            // the bar's tap opens the detail and hides the list, and reaches no other handler of the hidden list
            Assert.DoesNotContain(ErrorsOfTap("UI Root (2D)/GuildListWindow/m_Grid/GuildBar"), e => e.Contains("GuildListWindow"));
            GameStart.Tap("UI Root (2D)/GuildDetailWindow/ApplyButton");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 100, "applied");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            // The leader's application list must hold exactly one application, Hugh's; its
            // charactor_no is then used to add him.
            var applicant = leader.Exchange<GuildApplicationListRespons>(new GuildApplicationListRequest(null)).infoS.Single();
            Assert.Equal("Hugh", applicant.name);
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildMemberAddRespons>(new GuildMemberAddRequest(null, applicant.charactor_no)).result);
            GameStart.Tap(Menu + "OnGuild");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/MemberButton");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar") != null, 300, "member list");
            GameStart.Tap("UI Root (2D)/GuildMemberInfoWindow/OkButton");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/CloseButton");
            CommonApi.CheatGetItem(30001, 4);
            // The keeper's window lists the bag for deposit, where item 30001 shows as Old Guild
            // Coin.
            GameStart.TapNpc("GuildKeeper");
            GameStart.Until(() => GameStart.Screen().Contains("Old Guild Coin"), 300, "bag listed");
            GameStart.Tap("UI Root (2D)/GuildGarageManager/Deposit/GuildGarageBar");
            GameStart.Tap("UI Root (2D)/GuildGarageInputWindow/OKButton");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildGarageInputWindow") == null, 300, "deposited");
            // OK with the input left as it opened put all 4 coins in the garage, as the leader's
            // single entry shows.
            var stored = leader.Exchange<GuildGarageListResponsePacket>(new GuildGarageListRequest()).dataS.Single();
            Assert.Equal(4, stored.itemCount);
            // The leader takes 1 back to the bag, so the garage holds 4 − 1 = 3, which Hugh's
            // drawer then shows as x3.
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildGarageMovetoBagRespons>(new GuildGarageMovetoBagRequest(stored.itemUniqueNo, 1)).result);
            GameStart.Tap("UI Root (2D)/GuildGarageManager/Deposit/CloseButton");
            GameStart.TapNpc("GuildKeeper");
            GameStart.Until(() => GameStart.Screen().Contains("x3"), 300, "garage listed");
            GameStart.Tap("UI Root (2D)/GuildGarageManager/Drawer/GuildGarageBar");
            GameStart.Tap("UI Root (2D)/GuildGarageInputWindow/OKButton");
            // Each waiting frame asks the server for the leader's garage list again; the wait ends
            // once the drawer's OK has taken all 3.
            GameStart.Until(() => leader.Exchange<GuildGarageListResponsePacket>(new GuildGarageListRequest()).dataS.Length == 0, 300, "drawn out");
            GameStart.Tap("UI Root (2D)/GuildGarageManager/Deposit/CloseButton");
            GameStart.TapNpc("GuildGuide");
            GameStart.Until(() => GameStart.Screen().Contains("Guild Training Grounds"), 300, "maps");
            GameStart.Tap("UI Root (2D)/GuildDedicatedMapMenu/m_BarGrid/m_BarPrefab");
            EngineLoop.Frames(60);
        }
    }

    /// <summary>Taps path; the errors logged meanwhile.</summary>
    static System.Collections.Generic.List<string> ErrorsOfTap(string path)
    {
        var errors = new System.Collections.Generic.List<string>();
        // Only LogType.Error messages are kept; LogType.Exception, warnings and plain logs are
        // left out.
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
        Application.logMessageReceived += log;
        GameStart.Tap(path);
        // The handler is taken off again so that later logs of the test don't reach this list.
        Application.logMessageReceived -= log;
        return errors;
    }

    /// <summary>The recruit window has read the guild and its recruit (its levels) before its buttons are tapped.</summary>
    static void RecruitWindowRead()
    {
        // The unboxing cast needs maxLv to be a short field on the window, or it throws instead of
        // waiting. maxLv above 0 is taken as the sign that the recruit data has arrived.
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType<GuildAsyncRecruitExec>() is GuildAsyncRecruitExec w && (short)GameStart.Field(w, "maxLv") > 0, 300, "the recruit window read");
    }

    [Fact]
    public void LeaderRecruitsAcceptsRemovesAndBreaksUp()
    {
        GameStart.ToField("Irma");
        // Founds Hawks for Irma through CommonApi.MakeGuildStart, run as a coroutine on the game's
        // network manager until it ends.
        GameStart.Run(NetManager.inst, Made("Hawks"));
        GameStart.Tap(Menu + "OnGuildBoard");
        GameStart.Tap("UI Root (2D)/GuildBoardMenu/RecruitButton");
        RecruitWindowRead();
        // the maximum level typed reaches the recruit request
        GameStart.Tap("UI Root (2D)/GuildAsyncRecruitWindow/LimitMaxLvInput");
        // 60 goes into the maximum level input, and Jack later finds it as max_lv.
        Assert.True(EngineLoop.TypeText("60"));
        GameStart.Tap("UI Root (2D)/GuildAsyncRecruitWindow/EnterButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        using (var member = new OtherPlayer("Jack"))
        {
            var guild = member.Exchange<GuildRecruitListRespons>(new GuildRecruitListRequestOrder(0, false)).infoS.Single(g => g.name == "Hawks");
            // (1, 60): the minimum as the window left it, and the typed maximum.
            Assert.Equal((1, 60), (guild.min_lv, guild.max_lv));
            Assert.Equal(ServerApiResult.SUCCESS, member.Exchange<GuildApplicationSetRespons>(new GuildApplicationSetRequest(null, true, guild.guild_no, null)).result);
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            GameStart.Tap("UI Root (2D)/ApplyCheckWindow/GuildApplyButton");
            GameStart.Tap("UI Root (2D)/ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            // The left button accepts; LeaderRefusesAnApplication taps the right one to refuse.
            GameStart.Tap("UI Root (2D)/YesNoWindowWithButton/m_LeftButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("Jack joined the guild."), 300, "accepted");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            GameStart.Tap("UI Root (2D)/ApplyCheckWindow/CloseButton");
            GameStart.Tap(Menu + "OnGuild");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/NotificationsButton");
            GameStart.Tap("UI Root (2D)/GuildWindow/m_text_input");
            Assert.True(EngineLoop.TypeText("Raid tonight"));
            GameStart.Tap("UI Root (2D)/GuildWindow/m_send_button_label");
            GameStart.Tap("UI Root (2D)/ConfirmationWindow/m_transmission_button_label");
            GameStart.Until(() => GameStart.Screen().Contains("The notice was sent."), 300, "notice sent");
            GameStart.Tap("UI Root (2D)/OKWindow2/m_ok_button_label");
            // The guild info window is opened again from the menu after the notice's OK window
            // closes.
            GameStart.Tap(Menu + "OnGuild");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/MemberButton");
            // Waits for the GuildMemberBar#2 path, which the failure text calls both members; that
            // bar is the one tapped and expelled below.
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar#2") != null, 300, "both members");
            // the bar's tap opens the profile and hides the list, and reaches no other handler of the hidden list
            Assert.DoesNotContain(ErrorsOfTap("UI Root (2D)/GuildMemberInfoWindow/Grid/GuildMemberBar#2"), e => e.Contains("GuildMemberInfoWindow"));
            GameStart.Tap("UI Root (2D)/GuildProfileWindow/m_ExpelButton");
            // The profile window closing is taken as the end of the expulsion.
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildProfileWindow") == null, 300, "expelled");
            GameStart.Tap("UI Root (2D)/GuildInfoWindow/CloseButton");
            GameStart.TapNpc("GuildMaster");
            // For a guild leader, the NPC's create button leads to the break-up window rather than
            // to founding.
            GameStart.Tap("UI Root (2D)/GuildNpcMenu/CreateButton");
            GameStart.Tap("UI Root (2D)/GuildBreakupWindow/BreakupButton");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            EngineLoop.Frames(60);
        }
    }

    [Fact]
    public void LeaderRefusesAnApplication()
    {
        GameStart.ToField("Mona");
        GameStart.Run(NetManager.inst, Made("Crows"));
        GameStart.Tap(Menu + "OnGuildBoard");
        GameStart.Tap("UI Root (2D)/GuildBoardMenu/RecruitButton");
        RecruitWindowRead();
        GameStart.Tap("UI Root (2D)/GuildAsyncRecruitWindow/EnterButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        using (var applicant = new OtherPlayer("Quinn"))
        {
            var guild = applicant.Exchange<GuildRecruitListRespons>(new GuildRecruitListRequestOrder(0, false)).infoS.Single(g => g.name == "Crows");
            Assert.Equal(ServerApiResult.SUCCESS, applicant.Exchange<GuildApplicationSetRespons>(new GuildApplicationSetRequest(null, true, guild.guild_no, null)).result);
            GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/Apply");
            GameStart.Tap("UI Root (2D)/ApplyCheckWindow/GuildApplyButton");
            GameStart.Tap("UI Root (2D)/ApplyCheckWindow/m_ScrollBarPanel/m_BarRoot/FriendApplyPlayerBar");
            GameStart.Tap("UI Root (2D)/YesNoWindowWithButton/m_RightButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("The application is refused."), 300, "refused");
            var answer = applicant.Exchange<GuildApplicationGetRespons>(new GuildApplicationGetRequest(null));
            // After the refusal, the application is no longer open (enable false) and its last
            // result is false.
            Assert.Equal((false, (bool?)false), (answer.enable, answer.last_result));
        }
    }

    [Fact]
    public void GuardianIsEmployedRaisedAndReleased()
    {
        GameStart.ToField("Kira");
        GameStart.Run(NetManager.inst, Made("Owls"));
        CommonApi.CheatGetItem(30001, 2);
        // Waits until the server holds both items, the count that the two up-arrow taps hand in
        // below.
        GameStart.Until(() => GameStart.BagCount(30001) == 2, 300, "the items given");
        GameStart.TapNpc("GuardianKeeper");
        TapWhenOn("UI Root (2D)/GuildGuardianWindow/EmployButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildGuardianEmployWindow/m_BarScrollPanel/m_BarRoot/Bar") != null, 300, "guardians listed");
        TapWhenOn("UI Root (2D)/GuildGuardianEmployWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar") != null, 300, "items asked for");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/OKButton");
        // OK with no count chosen is refused with this message; the employ window's OK is then
        // tapped again to reopen the deliver window.
        GameStart.Until(() => GameStart.Screen().Contains("Choose items to hand in."), 100, "none chosen");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        TapWhenOn("UI Root (2D)/GuildGuardianEmployWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar") != null, 300, "asked again");
        // Two taps raise the count to 2, which is both of the items given.
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar/m_CountInput/m_UpArrow");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar/m_CountInput/m_UpArrow");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/OKButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        TapWhenOn("UI Root (2D)/GuildGuardianEmployWindow/OKButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        TapWhenOn("UI Root (2D)/GuildGuardianEmployWindow/CloseButton");
        CommonApi.CheatGetItem(30002, 3);
        TapWhenOn("UI Root (2D)/GuildGuardianWindow/FacilitiesButton");
        GameStart.Until(() => GameStart.Screen().Contains("Training Yard"), 300, "facilities listed");
        TapWhenOn("UI Root (2D)/GuildGuardianFacilitiesWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar#2") != null, 300, "facility's items");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar/m_CountInput/m_UpArrow#2");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/m_BarScrollPanel/m_BarRoot/Bar/m_CountInput/m_UpArrow#2");
        // Two items at the 20 exp each that FacilityExpAddsUp shows give 40 of the 100 the
        // facility takes at guild level 1. That leaves 60 to go, and 40% once they are handed in.
        GameStart.Until(() => GameStart.Screen().Contains("To go: 60Exp"), 100, "the exp still to go");
        TapWhenOn("UI Root (2D)/GuildGuardianDeliverWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Items handed in for Training Yard."), 100, "handed in");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("40%"), 300, "facility raised");
        TapWhenOn("UI Root (2D)/GuildGuardianFacilitiesWindow/CloseButton");
        TapWhenOn("UI Root (2D)/GuildGuardianWindow/CageButton");
        // Finds the server's Owls guild object by reflection so that its points can be set
        // directly.
        var guild = ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "guilds")).Values.Cast<object>().Single(g => (string)GameStart.Field(g, "name") == "Owls");
        // 80L because points is a long field; SetValue with a boxed int would throw.
        guild.GetType().GetField("points").SetValue(guild, 80L);
        TapWhenOn("UI Root (2D)/GuildGuardianCageWindow/RaiseButton");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseWindow/LevelUpButton");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseLvUpWindow/YesButton");
        GameStart.Until(() => GameStart.Screen().Contains("(1->2)"), 100, "levelled");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseWindow/StatusUpButton");
        // The label is read by reflection. The raise to level 2 leaves 3 status points, and two of
        // them go to atk below.
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType<GuildGuardianRaiseStatusUpWindow>() is GuildGuardianRaiseStatusUpWindow w && ((UILabel)GameStart.Field(w, "m_StatusPointNumLabel")).text == "3", 300, "points to share");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseStatusUpWindow/m_AtkBar/m_PlusButton");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseStatusUpWindow/m_AtkBar/m_PlusButton");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseStatusUpWindow/OKButton");
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseConfirmWindow/OKButton");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        var guardians = (System.Collections.IList)GameStart.Field(guild, "guardians");
        // Waits on the server's own guardian object: the two plus taps put atk at 2.
        GameStart.Until(() => (int)GameStart.Field(guardians[0], "atk") == 2, 100, "status shared out");
        // Boxed values are compared, so each expected literal's type must match its field's: exp
        // is an int and points a long. Points fell from the 80 set above to 30, so 50 were spent,
        // while the guardian's exp reads 50.
        Assert.Equal(50, GameStart.Field(guardians[0], "exp"));
        Assert.Equal(30L, GameStart.Field(guild, "points"));
        TapWhenOn("UI Root (2D)/GuildGuardianRaiseWindow/CloseButton");
        TapWhenOn("UI Root (2D)/GuildGuardianCageWindow/DischargeButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // Polls the list object read above, so it relies on the release removing the guardian from
        // that same list.
        GameStart.Until(() => guardians.Count == 0, 100, "released");
    }

    [Fact]
    public void GuildPointsAreGotAtTheGuildTreasurer()
    {
        GameStart.ToField("Thora");
        CommonApi.CheatGetItem(30001, 3);
        GameStart.TapNpc("GuildTreasurer");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // 3 coins at 20GP each show 60GP. One DownButton tap makes it 40GP, and handing those 2 in
        // leaves 1 coin, shown as 20GP.
        GameStart.Until(() => GameStart.Screen().Contains("60GP"), 300, "the coins shown");
        // in no guild, the items are refused
        GameStart.Tap("UI Root (2D)/GuildPointGetDetailWindow/SupplyButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The items could not be handed in."), 300, "refused");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        Assert.Equal(3, GameStart.BagCount(30001));
        // Founds Otters while the detail window stays open; the wait then sees 60GP shown again.
        GameStart.Run(NetManager.inst, Made("Otters"));
        GameStart.Until(() => GameStart.Screen().Contains("60GP"), 300, "the coins' points");
        GameStart.Tap("UI Root (2D)/GuildPointGetDetailWindow/DownButton");
        GameStart.Until(() => GameStart.Screen().Contains("40GP"), 100, "one less");
        GameStart.Tap("UI Root (2D)/GuildPointGetDetailWindow/SupplyButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 300, "handed in");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("20GP"), 300, "the coin left");
        Assert.Equal(1, GameStart.BagCount(30001));
        GameStart.Tap("UI Root (2D)/GuildPointGetBagWindow/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/GuildPointGetBagWindow") == null && UIManager.MainUIVisible, 100, "closed");

        // a weapon's detail sets the worn weapon's values beside its own
        var wooden = GlobalResources.GLOBAL_RESOURCES.itemData.find(1001);
        // Gives item 20001 and the wooden sword and puts 20001 on, so the detail must name the
        // Iron Sword beside the wooden one.
        EquipmentTests.Give(20001, 1);
        EquipmentTests.Give(1001, 1);
        EquipmentTests.Exchange(new EquipPutOnRequestPacket(EquipmentTests.Bag.Single(b => b.itemNo == 20001).itemUniqueNo, 3, false));
        // paymentValue is changed on the item table that the whole process shares, so the finally
        // below sets it back to 0 even when an assert fails.
        wooden.paymentValue = 10;
        try
        {
            GameStart.TapNpc("GuildTreasurer");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            GameStart.Tap("UI Root (2D)/GuildPointGetBagWindow/m_BarGrid/GuildItemBar#2");
            // The wait needs the connecting dialog gone as well as the name, so the effect label
            // is read after the detail's request is over.
            GameStart.Until(() => GameStart.Screen().Contains("Wooden Sword") && !ConnectingDialogBase.IsExist, 300, "the sword's detail");
            Assert.Contains("(Iron Sword", EngineLoop.FindActive("UI Root (2D)/GuildPointGetDetailWindow/m_ItemEffectLabel").GetComponentInChildren<UILabel>().text);
        }
        finally
        {
            wooden.paymentValue = 0;
        }
    }

    /// <summary>Taps a button of a guardian window (the path's window, of the class of its name) once it takes a
    /// click and its reload from the server is over (no connect dialog: the employ window takes clicks while it
    /// reloads after a hand-in, and its OK asks for the items again until the reload is done).</summary>
    static void TapWhenOn(string path)
    {
        // The window class is named by the path's second segment and looked up by that bare name
        // in the game's assembly, so the class must carry exactly that name.
        var type = typeof(GuildGuardianWindow).Assembly.GetType(path.Split('/')[1]);
        // m_IsClickDisable must be a bool field. The wait ends only when the window takes clicks
        // and no connecting dialog is open.
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType(type) is UnityEngine.Object window && !(bool)GameStart.Field(window, "m_IsClickDisable") && !ConnectingDialogBase.IsExist, 600, path + " on");
        GameStart.Tap(path);
    }

    [Fact]
    public void FacilityExpAddsUpToTheLastFacilityTheGuildLevelAllows()
    {
        using (var leader = new OtherPlayer("Lena"))
        {
            // Lena is the only member. Every hand-in below goes to facility 1 with item 30002, of
            // which she gets 8.
            Assert.Equal(ServerApiResult.SUCCESS, leader.Exchange<GuildCreateRespons>(new GuildCreateRequest("Bears", 0)).result);
            leader.Send(new CommandRequestPacket("cheatItem", "30002 8", true));
            Func<int, ServerApiResult> handIn = n => leader.Exchange<GuildGuardianFacilityUpResponse>(new GuildGuardianFacilityUpRequest(1, new[] { 30002 }, new[] { n }, new[] { 0 })).result;
            // Each call sends a new info request; each assert below calls it twice, once per value
            // compared.
            Func<FacilityData> training = () => leader.Exchange<GuildGuardianGetFacilityInfoResponse>(new GuildGuardianGetFacilityInfoRequest()).infoS.Single();
            // 9 is more than the 8 held, so the answer is FAILED. Nothing is taken, since the 3 +
            // 3 + 2 = 8 that follow still succeed.
            Assert.Equal(ServerApiResult.FAILED, handIn(9));
            Assert.Equal(ServerApiResult.SUCCESS, handIn(3));
            // Each item gives 20 exp: 3 × 20 = 60.
            Assert.Equal((1, 60L), (training().facility_no, training().exp_long));
            Assert.Equal(ServerApiResult.CONGRATULATIONS, handIn(3));
            // Three more items would make 120, but at guild level 1 the exp stops at 100, and the
            // hand-in that reaches it answers CONGRATULATIONS.
            Assert.Equal((1, 100L), (training().facility_no, training().exp_long));
            var guild = ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "guilds")).Values.Cast<object>().Single(g => (string)GameStart.Field(g, "name") == "Bears");
            // Setting the guild's lv to 2 by reflection (the field is an int) lifts the limit, so
            // 2 more items add 40: 100 + 40 = 140.
            guild.GetType().GetField("lv").SetValue(guild, 2);
            Assert.Equal(ServerApiResult.SUCCESS, handIn(2));
            Assert.Equal((1, 140L), (training().facility_no, training().exp_long));
        }
    }

    static System.Collections.IEnumerator Made(string name)
    {
        ServerApiResult result = ServerApiResult.ERROR;
        // result starts at ERROR, so the assert fails both on a refused founding and on a callback
        // that never came.
        yield return CommonApi.MakeGuildStart(r => result = r, name, 0);
        Assert.Equal(ServerApiResult.SUCCESS, result);
    }

    [Fact]
    public void GarageListsArmsAndCollectiblesUnderTheirOwnCategories()
    {
        GameStart.ToField("Garret");
        CommonApi.CheatGetItem(30001, 3);
        CommonApi.CheatGetItem(1001, 1);
        const string Deposit = "UI Root (2D)/GuildGarageManager/Deposit/";
        // Reads the name label on the deposit list's GuildGarageBar path as the category now shows
        // it.
        Func<string> shown = () => EngineLoop.FindActive(Deposit + "GuildGarageBar/m_itemNameLabel/m_itemNameLabel").GetComponent<UILabel>().text;
        GameStart.TapNpc("GuildKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("Old Guild Coin"), 300, "bag listed");
        // Each tap moves to the next category: after two, the bar shows the sword, and after a
        // third, the coin.
        GameStart.Tap(Deposit + "CategoryButton");
        GameStart.Tap(Deposit + "CategoryButton");
        Assert.Equal("Wooden Sword", shown());
        GameStart.Tap(Deposit + "CategoryButton");
        Assert.Equal("Old Guild Coin", shown());
    }
}
