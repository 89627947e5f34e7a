using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Dungeons and battles, from the NPCs of the starting town that offer them.
public class BattleTests
{
    const string MainUI = "UGUI(Clone)/_canvas/MainUI/MainUI/";
    const string Dungeons = "ChallengeDungeonMainMenuWindow";
    const int DpPotion = 50010;
    const int DefenseTicket = 50011;

    /// <summary>Taps an NPC of the starting town (its function, as PlayerController runs it).</summary>
    static void TapNpc(int npcNo)
    {
        var npc = GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
        PlayerController.inst.StartCoroutine(NPCController.ExecNPCFunctionTask(npc, 0, PlayerController.inst));
    }

    static string FieldName
    {
        get
        {
            var text = EngineLoop.FindActive(MainUI + "_fieldText/_fieldText");
            return text != null ? text.GetComponent<UnityEngine.UI.Text>().text : null;
        }
    }

    /// <summary>The dungeon points the server keeps for the player's character.</summary>
    static int DungeonPoints
    {
        get
        {
            var points = (IDictionary)GameStart.Field(GameStart.State, "dungeonPoints");
            return (int)points[PlayerController.inst.fieldPlayer.playerNo];
        }
    }

    /// <summary>From the dungeon NPC to the challenge dungeons' list of the dungeons one can try.</summary>
    static void OpenDungeonsToTry()
    {
        TapNpc(50);
        GameStart.Tap("DungeonSelectMenu/ChallengeDungeonButton");
        // the recruiting parties are listed first (none: a notice bar)
        GameStart.Until(() => EngineLoop.FindActive(Dungeons + "/m_Grid/ChallengeDungeonMenuBar") != null, 300, "recruiting list");
        GameStart.Tap(Dungeons + "/CreateButton");
        GameStart.Tap(Dungeons + "/m_Grid/ChallengeDungeonMenuBar");
    }

    static string[] ListedDungeons
    {
        get
        {
            return Object.FindObjectsOfType<ChallengeDungeonMenuBar>().Where(b => b.gameObject.activeInHierarchy && b.DungeonInfo != null)
                .Select(b => b.DungeonInfo.dungeon_name).ToArray();
        }
    }

    [Fact]
    public void ChallengeDungeonIsMadeEnteredForItsPointsAndLeft()
    {
        GameStart.ToField("Dana");
        OpenDungeonsToTry();
        Assert.Equal(new[] { "Mossy Cave", "Ember Hall" }, ListedDungeons);
        // the newest bar is the last dungeon of the list
        GameStart.Tap(Dungeons + "/m_Grid/ChallengeDungeonMenuBar");
        GameStart.Tap("ChallengeDungeonCreateMenu/m_CreateButton");
        GameStart.Until(() => CDgnController.m_inst != null && FieldName == "Ember Hall", 1200, "in the dungeon");
        Assert.Equal(40, DungeonPoints);
        Assert.True(NetManager.IsRoomMap(NetManager.inst.channelMapNo));
        // the room waits for more members: its count and the owner's start button
        Assert.Equal(PvController.PvState.Waiting, CDgnController.m_inst.GetState());
        GameStart.Until(() => EngineLoop.FindActive(MainUI + "_pvpPanelRoot/GameStartButton") != null, 100, "start button");
        Assert.Matches("0[45]:[0-9][0-9]", GameStart.Screen());

        GameStart.Tap(MainUI + "_exitButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => FieldName == "Starting Town" && CDgnController.m_inst == null, 1200, "back in town");
        Assert.False(NetManager.IsRoomMap(NetManager.inst.channelMapNo));
        // the room's exit button went with it (its controller, left running, made it again)
        Assert.False(UIManager.existExitButton);

        // 40 points left: only the cave (30) is offered now, the hall (60) is not
        OpenDungeonsToTry();
        Assert.Equal(new[] { "Mossy Cave" }, ListedDungeons);
    }

    [Fact]
    public void JoiningARecruitingDungeonNeedsItsPointsAndItsOwnerStartsIt()
    {
        GameStart.ToField("Eve");
        using (var owner = new OtherPlayer("Finn"))
        {
            // Finn makes a room of the cave and enters its map
            Assert.Equal(0, (int)owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(0, 6, 600, 300, "0", "", FieldVsRule.DUNGEON, 0,
                PvpRoomMode.TEST_PVP_MISSION, 50001, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), 0)).result_as_mapapi);
            long room = owner.Exchange<PvpListRoomResponsePacket>(new PvpListRequest(false, 0, PvpRoomMode.TEST_PVP_MISSION)).reserve_map_uid;
            owner.Exchange<MobfieldChangeResponsePacket>(new CommandRequestPacket("mapchange", (NetManager.RoomMapNoBase + room).ToString(), false));

            var points = (IDictionary)GameStart.Field(GameStart.State, "dungeonPoints");
            points[PlayerController.inst.fieldPlayer.playerNo] = 10;
            CommonApi.CheatGetItem(DpPotion, 1);
            GameStart.Until(() => GameStart.BagCount(DpPotion) == 1, 300, "the potion given");
            TapNpc(50);
            GameStart.Tap("DungeonSelectMenu/ChallengeDungeonButton");
            GameStart.Until(() => Object.FindObjectsOfType<ChallengeDungeonMenuBar>().Any(b => b.gameObject.activeInHierarchy && b.RoomInfo.room_uid == room), 300, "Finn's room listed");
            GameStart.Tap(Dungeons + "/m_Grid/ChallengeDungeonMenuBar");
            GameStart.Tap("ChallengeDungeonRecruitMenu/JoinButton");
            // 10 points are too few for the cave's 30: the points are to be restored first, here with a DP potion
            GameStart.Until(() => EngineLoop.FindActive("DPRepairItemMenu") != null, 300, "DP repair");
            Assert.True(CDgnController.m_inst == null);
            GameStart.Tap("DPRepairItemMenu/EvoDungeonItemBar");
            GameStart.Tap("DPRepairItemSelectMenu/OKButton");
            GameStart.Tap("DPRepairItemMenu/OKButton");
            GameStart.Tap("OkWindow/Button");
            GameStart.Until(() => EngineLoop.FindActive("DPRepairItemMenu") == null, 300, "DP repair closed");
            Assert.Equal(100, DungeonPoints);
            Assert.Equal(0, GameStart.BagCount(DpPotion));

            GameStart.Tap("ChallengeDungeonRecruitMenu/JoinButton");
            GameStart.Until(() => CDgnController.m_inst != null && FieldName == "Mossy Cave", 1200, "in Finn's room");
            Assert.Equal(70, DungeonPoints);
            Assert.Equal(PvController.PvState.Waiting, CDgnController.m_inst.GetState());
            // only the owner starts the room: then its members play
            Assert.Null(EngineLoop.FindActive(MainUI + "_pvpPanelRoot/GameStartButton"));
            Assert.Equal(ServerApiResult.Success, owner.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            GameStart.Until(() => CDgnController.m_inst.GetState() == PvController.PvState.Playing, 300, "playing");
        }
    }

    static IList Rooms { get { return new ArrayList(((IDictionary)GameStart.Field(GameStart.State, "battleRooms")).Values); } }

    /// <summary>Another player's PvP room of the arena: its number.</summary>
    static long MakePvpRoom(OtherPlayer owner, int maximumJoin, int waitSec, int limitSec)
    {
        owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, maximumJoin, limitSec, waitSec, "", "", FieldVsRule.PVP, 0, PvpRoomMode.PVP, 1, 1, 100,
            true, PvRuleElement.TeamType.eALL, false, 0, 0, "", false, 0));
        return owner.Exchange<PvpListRoomResponsePacket>(new PvpListRequest(false, 0, PvpRoomMode.PVP)).reserve_map_uid;
    }

    [Fact]
    public void PvpRoomIsMadeListedJoinedCountedDownFoughtAndLeft()
    {
        GameStart.ToField("Gus");
        using (var other = new OtherPlayer("Hana"))
        {
            const string Lobby = "PvRoomSearchWindow";
            TapNpc(51);
            GameStart.Tap(Lobby + "/m_CreateButton");
            GameStart.Tap("PvRoomCreateWindow/m_NameInput");
            EngineLoop.TypeText("Duel");
            GameStart.Tap("PvRoomCreateWindow/m_CreateButton");
            GameStart.Until(() => PvStartTimer.inst != null, 300, "count to the start of Gus's room");
            var gusRoom = Rooms.Cast<object>().Single(r => (string)GameStart.Field(r, "name") == "Duel");
            Assert.Equal(50100, GameStart.Field(gusRoom, "fieldNo"));
            string gusBar = Lobby + "/m_BarRoot/Room" + GameStart.Field(gusRoom, "uid");
            GameStart.Until(() => EngineLoop.FindActive(gusBar) != null, 300, "Gus's room listed");
            // Gus's own room: he is in it already, and its button cancels his reservation (and starts no count)
            GameStart.Tap(gusBar);
            GameStart.Tap("PvRoomDetailWindow/m_JoinButton");
            GameStart.Until(() => ((IList)GameStart.Field(gusRoom, "memberNos")).Count == 0, 300, "reservation cancelled");

            // Hana's room for one is full for Gus; her next room takes him
            long full = MakePvpRoom(other, 1, 60, 60);
            GameStart.Tap(Lobby + "/m_CloseButton");
            TapNpc(51);
            GameStart.Until(() => EngineLoop.FindActive(Lobby + "/m_BarRoot/Room" + full) != null, 300, "Hana's room listed");
            Assert.Contains("1/1", GameStart.Screen());
            GameStart.Tap(Lobby + "/m_BarRoot/Room" + full);
            GameStart.Tap("PvRoomDetailWindow/m_JoinButton");
            GameStart.Until(() => GameStart.Screen().Contains("You could not join the room."), 300, "refused");
            Assert.True(PvStartTimer.inst == null, "no count to a room he is not in");
            long room = MakePvpRoom(other, 2, 3, 5);
            GameStart.Tap("OkWindow/Button");
            GameStart.Until(() => EngineLoop.FindActive(Lobby + "/m_BarRoot/Room" + room) != null, 300, "the list again");
            GameStart.Tap(Lobby + "/m_BarRoot/Room" + room);
            GameStart.Tap("PvRoomDetailWindow/m_JoinButton");
            GameStart.Until(() => PvStartTimer.inst != null, 300, "count to the start");
            GameStart.Tap("PvRoomDetailWindow/m_BackButton");
            GameStart.Tap(Lobby + "/m_CloseButton");

            // the wait ends: the server moves both into the arena, where they fight until the time limit
            GameStart.Until(() => { other.Send(new PvpRoomDetailRequest(room)); return PvController.m_inst != null && FieldName == "Arena"; }, 3000, "in the arena");
            Assert.True(PvController.m_inst.IsGameFighting());
            // the field that the client holds is the room's (its fall dialog reads its rule), not the room's map number
            Assert.Equal(50100, NetManager.inst.channelFieldNo);
            GameStart.Until(() => { other.Send(new PvpRoomDetailRequest(room)); return !PvController.m_inst.IsGameFighting(); }, 3000, "battle over");
            GameStart.Until(() => PvController.m_inst == null && FieldName == "Starting Town", 1200, "back in town");
        }
    }
    [Fact]
    public void TechBattleListsTheRoomsOfThePlayersLevelAndJoinsOne()
    {
        GameStart.ToField("Ivy");
        using (var jon = new OtherPlayer("Jon"))
        using (var kai = new OtherPlayer("Kai"))
        {
            // rooms of the two battles: the second needs level 5, which Ivy has not
            foreach (var owner in new[] { jon, kai })
            {
                int battle = owner == jon ? 50001 : 50002;
                owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, 4, 300, 600, "Run " + battle, "", FieldVsRule.CheckBattle, 0, PvpRoomMode.Technical,
                    battle, 1, 100, false, PvRuleElement.TeamType.PVP, false, false, false, 0, 0, 0));
            }
            TapNpc(52);
            GameStart.Until(() => ListedTechRooms.Length > 0, 1200, "the tech battle rooms");
            Assert.Equal(new[] { "1/4 Run 50001" }, ListedTechRooms);
            Assert.Contains("100P", GameStart.Screen());

            GameStart.Tap("TechBattleRoomSelectMenu/m_BarPanel/m_BarRoot/TechBattleRoomBar");
            GameStart.Until(() => EngineLoop.FindActive("TechBattleRoomDetailMenu") != null, 300, "the room's detail");
            Assert.Contains("1/4 Run 50001", GameStart.Screen());
            // back from the detail closes the tech battle screen
            GameStart.Tap("TechBattleRoomDetailMenu/m_BackButton");
            GameStart.Until(() => TechBattleManager.Inst == null && Object.FindObjectOfType<TechBattleRoomSelectMenu>() == null, 300, "closed");
            // joined from its detail: Ivy enters Jon's room
            TapNpc(52);
            GameStart.Until(() => ListedTechRooms.Length > 0, 1200, "the tech battle rooms again");
            GameStart.Tap("TechBattleRoomSelectMenu/m_BarPanel/m_BarRoot/TechBattleRoomBar");
            GameStart.Tap("TechBattleRoomDetailMenu/m_JoinButton");
            GameStart.Until(() => TechBattleRoomController.instance != null && FieldName == "Arena", 1200, "in Jon's room");
            Assert.Null(TechBattleManager.Inst);
            var room = Rooms.Cast<object>().Single(r => (string)GameStart.Field(r, "comment") == "Run 50001");
            Assert.Equal(2, ((IList)GameStart.Field(room, "memberNos")).Count);
            GameStart.Tap(MainUI + "_exitButton");
            GameStart.Tap("YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => FieldName == "Starting Town", 1200, "back in town");
        }
    }

    [Fact]
    public void TechBattleRoomIsMadeForABattleOfTheLevelAndPlayed()
    {
        GameStart.ToField("Tobin");
        TapNpc(52);
        GameStart.Tap("TechBattleRoomSelectMenu/CreateButton");
        Assert.Contains("50001 Lv1", GameStart.Screen());
        // the level 5 battle is not offered to a level 1 character: the next battle is the same one
        GameStart.Tap("TechBattleRoomCreateMenu/m_NextButton");
        Assert.Contains("50001 Lv1", GameStart.Screen());
        GameStart.Tap("TechBattleRoomCreateMenu/m_CreateButton");
        GameStart.Until(() => TechBattleRoomController.instance != null && FieldName == "Arena", 1200, "in the tech battle's room");
        var room = Rooms.Cast<object>().Single(r => ((IList)GameStart.Field(r, "memberNos")).Contains(PlayerController.inst.fieldPlayer.playerNo));
        Assert.Equal(50001, GameStart.Field(room, "missionNo"));
        Assert.Null(TechBattleManager.Inst);
        // the owner starts it: its time counts
        GameStart.Until(() => EngineLoop.FindActive(MainUI + "_pvpPanelRoot/GameStartButton") != null, 100, "start button");
        GameStart.Tap(MainUI + "_pvpPanelRoot/GameStartButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => TechBattleRoomController.instance.GetState() == PvController.PvState.Playing, 300, "playing");
        GameStart.Tap(MainUI + "_exitButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => FieldName == "Starting Town" && TechBattleRoomController.instance == null, 1200, "back in town");
    }

    static string[] ListedTechRooms
    {
        get
        {
            return Object.FindObjectsOfType<TechBattleRoomBar>().Where(b => b.gameObject.activeInHierarchy && b.RoomInfo != null)
                .Select(b => b.RoomInfo.Value.current_join + "/" + b.RoomInfo.Value.maximum_join + " " + b.RoomInfo.Value.comment).ToArray();
        }
    }
    [Fact]
    public void RescueBoardOpensFromTheMenuAndGivesTheMainUIBackOnClose()
    {
        GameStart.ToField("Rosalind");
        GameStart.Tap(MainUI + "_mainMenu/OnRescueBoard");
        GameStart.Until(() => GameStart.Screen().Contains("Rescue board"), 300, "the rescue board");
        Assert.False(UIManager.MainUIVisible);
        Assert.Contains("Asked by", GameStart.Screen());
        // no room of a quest that the character has taken asks for help: the page's bars stay hidden
        System.Func<int> shown = () => Object.FindObjectsOfType<RescueBoard.UI.RescueInfoBar>().Count(b => b.gameObject.activeInHierarchy && b.transform.parent.name == "m_BarRoot");
        Assert.Equal(0, shown());
        GameStart.Tap("RescueBoardWindow(Clone)/UpdateButton");
        Assert.Equal(0, shown());
        // a room put on the board by hand (the server stand-in lists none): its bar's yes joins the rescue and the board comes back
        var board = Object.FindObjectOfType<RescueBoard.Ctrl.RescueBoardController>();
        var rooms = (System.Collections.Generic.List<ReliefListResponsePacket.ReliefInfo>)GameStart.Field(board, "rescuePacketList");
        rooms.Add(new ReliefListResponsePacket.ReliefInfo { questNo = 1001, currentJoin = 1, maxJoin = 4, createCharacterNo = Social.Me });
        GameStart.Run(board, (IEnumerator)board.GetType().GetMethod("UpdateBarList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(board, null));
        GameStart.Tap("RescueBoardWindow(Clone)/scrollBarPanel/m_BarRoot/RescueInfoBar");
        GameStart.Tap("UI Root (2D)/YesNoWindowWithButton/m_RightButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("You joined the rescue."), 300, "the rescue joined");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("RescueBoardWindow(Clone)") != null, 100, "the board back");
        GameStart.Tap("RescueBoardWindow(Clone)/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");
        Assert.Null(EngineLoop.FindActive("RescueBoardWindow(Clone)"));
    }
    [Fact]
    public void DungeonPointsAreRestoredOnlyWithARepairItemOfTheBag()
    {
        using (var player = new OtherPlayer("Lou"))
        {
            var points = (IDictionary)GameStart.Field(GameStart.State, "dungeonPoints");
            points[player.CharacterNo] = 5;
            player.Send(new CommandRequestPacket("cheatItem", "10001 1", true));
            System.Func<int, string> heal = item => player.Exchange<CommandResponsePacket>(new CommandRequestPacket("HealAdventurePoint", item + " 1 1", false)).resultS[0];
            // a potion is no repair item, and a DP potion must be in the bag
            Assert.Equal(((int)ServerApiResult.Fail).ToString(), heal(10001));
            Assert.Equal(((int)ServerApiResult.Fail).ToString(), heal(DpPotion));
            Assert.Equal(5, (int)points[player.CharacterNo]);
            player.Send(new CommandRequestPacket("cheatItem", DpPotion + " 1", true));
            Assert.Equal("0", heal(DpPotion));
            Assert.Equal(100, (int)points[player.CharacterNo]);
        }
    }
    [Fact]
    public void DefenseLobbyListsItsShopsRoomsAndRecoversItsStamina()
    {
        GameStart.ToField("Mia");
        using (var ned = new OtherPlayer("Nils"))
        using (var oli = new OtherPlayer("Oli"))
        {
            // Ned's defense is one of the captain's shop 1; Oli's (shop 2) is not
            foreach (var owner in new[] { ned, oli })
            {
                owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, 4, 600, 600, owner == ned ? "Ned's wall" : "Oli's gate", "", FieldVsRule.Defense, 0, PvpRoomMode.Defense,
                    owner == ned ? 50001 : 50002, 1, 99, false, PvRuleElement.TeamType.NoNeed, false, 0, 0, string.Empty, false, 0));
            }
            var stamina = (IDictionary)GameStart.Field(GameStart.State, "defenseStamina");
            stamina[PlayerController.inst.fieldPlayer.playerNo] = 0;
            CommonApi.CheatGetItem(DefenseTicket, 1);
            GameStart.Until(() => GameStart.BagCount(DefenseTicket) == 1, 300, "the ticket given");
            TapNpc(53);
            // the list shows the rooms with a password first; the check box turns to the open ones
            GameStart.Until(() => GameStart.Screen().Contains(StringTable.GetStringTable(StringTable.TableData.ITEM_NONE)), 600, "no room with a password");
            GameStart.Tap("DefenseTopWindow/_passRoomCheckBox");
            GameStart.Until(() => GameStart.Screen().Contains("Ned's wall"), 600, "Ned's defense listed");
            Assert.DoesNotContain("Oli's gate", GameStart.Screen());
            Assert.Contains("0 left", GameStart.Screen());
            // without stamina the defense is refused: the lobby again
            GameStart.Tap("DefenseTopWindow/_barRoot/DefenseRoomBar");
            GameStart.Until(() => EngineLoop.FindActive("DefenseTopWindow") != null && GameStart.Screen().Contains("0 left"), 600, "the lobby after the refusal");
            Assert.False(NetManager.IsRoomMap(NetManager.inst.channelMapNo));

            // the ticket fills the stamina up, and the lobby shows it
            GameStart.Tap("DefenseTopWindow/_ticketButton");
            GameStart.Tap("DefenseStaminaChargeWindow/_selectButton");
            GameStart.Tap("DefenseStaminaItemSelectWindow/OKButton");
            GameStart.Tap("DefenseStaminaChargeWindow/_chargeButton");
            GameStart.Until(() => GameStart.Screen().Contains("The stamina was recovered."), 300, "recovered");
            GameStart.Tap("OkWindow/Button");
            GameStart.Until(() => GameStart.Screen().Contains("3 left"), 600, "the lobby again");
            Assert.Equal(0, GameStart.BagCount(DefenseTicket));

            // full now: the recovery is refused before any item is used
            GameStart.Tap("DefenseTopWindow/_ticketButton");
            GameStart.Until(() => GameStart.Screen().Contains("The stamina is full."), 300, "full");
            GameStart.Tap("OkWindow/Button");

            // now the room is entered for one stamina
            GameStart.Tap("DefenseTopWindow/_passRoomCheckBox");
            GameStart.Tap("DefenseTopWindow/_barRoot/DefenseRoomBar");
            GameStart.Until(() => DefenseController.instance != null && FieldName == "Arena", 1200, "in Ned's defense");
            Assert.Equal(2, (int)stamina[PlayerController.inst.fieldPlayer.playerNo]);
            GameStart.Tap(MainUI + "_exitButton");
            GameStart.Tap("YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => FieldName == "Starting Town" && DefenseController.instance == null, 1200, "back in town");
        }
    }
    [Fact]
    public void OfficialPvpTournamentIsEnteredAtItsDeskOnceAndRanksItsTeams()
    {
        GameStart.ToField("Ardith");
        using (var bertram = new OtherPlayer("Bertram"))
        {
            Assert.Equal(ServerApiResult.Success, bertram.Exchange<OffisialPvPMakeTeamResponse>(new OfficialPvPTeamEntryRequestPacket("Bertram's team", 50001)).result);
            Assert.Equal(ServerApiResult.Fail, bertram.Exchange<OffisialPvPMakeTeamResponse>(new OfficialPvPTeamEntryRequestPacket("Bertram's team", 50001)).result);
        }
        for (int visit = 0; visit < 2; visit++)
        {
            TapNpc(54);
            GameStart.Until(() => EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null, 600, "the desk's message");
            Assert.Contains("The Grand Tournament takes entries.", GameStart.Screen());
            while (EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null) GameStart.Tap("PagedMessageWindow/_nextButton");
            if (visit == 1) break;
            GameStart.Tap("OfficialPvMenu/EntryButton");
            GameStart.Tap("YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("You are entered in the tournament."), 600, "entered");
            GameStart.Tap("OkWindow/Button");
            GameStart.Until(() => OfficialPvMenuManager.inst == null, 300, "the desk closed");
        }
        // entered, the desk shows the qualifying rounds, whose ranking lists both teams
        GameStart.Tap("OfficialPvPreliminaryMenuWindow/RankingButton");
        // (read from its bars: a listing shows same-named bars by the first one's labels)
        System.Func<string[]> ranked = () => Object.FindObjectOfType<OfficialPvRankingWindow>() is OfficialPvRankingWindow w
            ? ((System.Collections.Generic.List<GvgRankingBar>)GameStart.Field(w, "m_BarList")).Where(b => b.gameObject.activeSelf).Select(b => b.RankInfo.name).ToArray() : new string[0];
        GameStart.Until(() => ranked().Contains("Bertram's team"), 600, "the ranking");
        Assert.Contains("Ardith", ranked());
    }

    [Fact]
    public void OfficialPvpMatchingReservesAnotherTeamsRoomAndItsBattleRunsToItsResult()
    {
        GameStart.ToField("Philippa");
        using (var quillon = new OtherPlayer("Quillon"))
        {
            // Quillon's team waits in a room of the tournament (a short battle) for a rival
            Assert.Equal(ServerApiResult.Success, quillon.Exchange<OffisialPvPMakeTeamResponse>(new OfficialPvPTeamEntryRequestPacket("Quillon's team", 50001)).result);
            Assert.Equal(ServerApiResult.Success, quillon.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, 8, 5, 600, "", "", FieldVsRule.WarAllAllPlayer, 0, PvpRoomMode.Official, 50001, 1, 99, true, 0, false, 0, -1, "", false, 0)).result);
            for (int visit = 0; visit < 2; visit++)
            {
                TapNpc(54);
                GameStart.Until(() => EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null, 600, "the desk's message");
                while (EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null) GameStart.Tap("PagedMessageWindow/_nextButton");
                if (visit == 1) break;
                GameStart.Tap("OfficialPvMenu/EntryButton");
                GameStart.Tap("YesNoWindow/m_YesButtonLabel");
                GameStart.Tap("OkWindow/Button");
                GameStart.Until(() => OfficialPvMenuManager.inst == null, 300, "the desk closed");
            }
            // the qualifying's matching finds no room of Philippa's and reserves Quillon's, and she enters it
            GameStart.Tap("OfficialPvPreliminaryMenuWindow/MatchingButton");
            GameStart.Tap("OfficialPvMatchingWindow/MatchingButton");
            var window = Object.FindObjectOfType<OfficialPvMatchingWindow>();
            GameStart.Until(() => GameStart.Field(window, "matchingState").ToString() == "Complete", 600, "matched");
            GameStart.Tap("OfficialPvMatchingWindow/OkButton");
            GameStart.Until(() => OfficialPvController.m_inst != null, 1200, "the battle's map");
            // Quillon starts it; its five seconds end in the result
            Assert.Equal(ServerApiResult.Success, quillon.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            GameStart.Until(() => EngineLoop.FindActive("OfficialPvResultWindow") != null, 3000, "the battle's result");
        }
    }

    [Fact]
    public void TheBackKeyClosesTheDpRepairOpenedForTooFewPointsAndThenTheRecruitMenu()
    {
        GameStart.ToField("Rowan");
        using (var owner = new OtherPlayer("Wendel"))
        {
            owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(0, 6, 600, 300, "0", "", FieldVsRule.DUNGEON, 0,
                PvpRoomMode.TEST_PVP_MISSION, 50001, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), 0));
            ((IDictionary)GameStart.Field(GameStart.State, "dungeonPoints"))[PlayerController.inst.fieldPlayer.playerNo] = 10;
            TapNpc(50);
            GameStart.Tap("DungeonSelectMenu/ChallengeDungeonButton");
            GameStart.Until(() => Object.FindObjectsOfType<ChallengeDungeonMenuBar>().Any(b => b.gameObject.activeInHierarchy && b.RoomInfo.room_uid != 0), 300, "Wendel's room listed");
            GameStart.Tap(Dungeons + "/m_Grid/ChallengeDungeonMenuBar");
            GameStart.Tap("ChallengeDungeonRecruitMenu/JoinButton");
            GameStart.Until(() => EngineLoop.FindActive("DPRepairItemMenu") != null, 300, "DP repair");
            EngineLoop.PressKey(KeyCode.Escape);
            GameStart.Until(() => EngineLoop.FindActive("DPRepairItemMenu") == null, 30, "DP repair closed by the back key");
            var menu = Object.FindObjectOfType<ChallengeDungeonRecruitMenu>();
            GameStart.Until(() => (bool)GameStart.Field(menu, "m_isBackKey"), 300, "the back key on again");
            EngineLoop.PressKey(KeyCode.Escape);
            GameStart.Until(() => EngineLoop.FindActive("ChallengeDungeonRecruitMenu") == null, 30, "the room's menu closed by the back key");
        }
    }
}
