using System.Linq;
using UnityEngine;
using Xunit;

// A PvP room's battle, from the arena master's lobby to the arena, its fight and the way back.
public class PvpTests
{
    const string MainUI = "UGUI(Clone)/_canvas/MainUI/MainUI/";

    /// <summary>The field's name on the main UI.</summary>
    internal static string FieldName
    {
        get
        {
            var text = EngineLoop.FindActive(MainUI + "_fieldText/_fieldText");
            return text != null ? text.GetComponent<UnityEngine.UI.Text>().text : null;
        }
    }

    static void TypeInto(string input, string text)
    {
        GameStart.Tap(input);
        Assert.True(EngineLoop.TypeText(text));
    }

    [Fact]
    public void ARoomWithAPasswordIsJoinedFoughtToTheRivalsFallAndLeftByItsExitButton()
    {
        GameStart.ToField("Sabin");
        using (var selma = new OtherPlayer("Selma"))
        {
            // Selma's room "Oak" has a password; the lobby lists it by its name
            long room = MakeRoom(selma, 20, "oak7", "Oak");
            GameStart.TapNpc("ArenaMaster");
            string bar = "PvRoomSearchWindow/m_BarRoot/Room" + room;
            GameStart.Until(() => EngineLoop.FindActive(bar) != null, 600, "Selma's room listed");
            Assert.Contains("Oak 1/2", GameStart.Screen());

            // a wrong password is refused; the right one opens the room, which Sabin joins
            GameStart.Tap(bar);
            TypeInto("PvRoomPassInputWindow/m_PasswordInput", "oak");
            GameStart.Tap("PvRoomPassInputWindow/m_OkButton");
            GameStart.Until(() => GameStart.Screen().Contains("The password is wrong."), 300, "refused");
            GameStart.Tap("OkWindow/Button");
            Assert.True(PvStartTimer.inst == null, "no count");
            TypeInto("PvRoomPassInputWindow/m_PasswordInput", "oak7");
            GameStart.Tap("PvRoomPassInputWindow/m_OkButton");
            GameStart.Tap("PvRoomDetailWindow/m_JoinButton");
            GameStart.Until(() => PvStartTimer.inst != null, 300, "count to the start");

            // the owner starts it: the server moves both into the arena, and the lobby closes
            Assert.Equal(ServerApiResult.Success, selma.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            selma.Receive<MobfieldChangeResponsePacket>();
            selma.Exchange<MobfieldInResponse>(new MobfieldInRequest());
            GameStart.Until(() => PvController.m_inst != null && FieldName == "Arena", 1200, "in the arena");
            Assert.Null(PvRoomWindowManager.inst);
            GameStart.Until(() => GameStart.Screen().Contains("2/2"), 300, "the member count");
            // Selma steps up to him: each sees the other
            var at = PlayerController.inst.transform.position;
            selma.Send(new MoveDetailRequestPacket(at.x, at.y, at.z, 0, 0, 0));
            selma.Receive<MoveDetailResponsePacket>();
            FieldPlayerController rival = null;
            GameStart.Until(() => (rival = OPCManager.inst.FirstOrDefault(o => o.fieldPlayer.playerNo == selma.CharacterNo)) != null, 600, "Selma seen");
            Assert.NotEqual(GameConstants.TeamType.GOOD, rival.fieldPlayer.teamType);

            // Sabin hits her until she falls: her HP falls on both screens, and the fall is counted
            GameStart.Tap(rival.name);
            for (int i = 0; i < 20 && rival.stHpRate > 0; i++)
            {
                EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frame());
                EngineLoop.Frames(30);
            }
            Assert.Equal(0, rival.stHpRate);
            Assert.Equal(0, selma.Receive<HitSkillResponsePacket>(h => h.inHitHpPercent == 0).inHitHpPercent);
            var players = selma.Exchange<PvpRoomDetailResponsePacket>(new PvpRoomDetailRequest(room)).info.Value.playerInfoS;
            Assert.Equal("1", players.Single(p => p.name == "Sabin").all_kill_count);

            // Sabin gives up by the exit button: asked, he is back in the town with the main UI as before the battle
            GameStart.Tap(MainUI + "_exitButton");
            GameStart.Until(() => GameStart.Screen().Contains("Leave here and go back?"), 300, "asked");
            GameStart.Tap("YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => PvController.m_inst == null && FieldName == "Starting Town", 1200, "back in town");
            EngineLoop.Frames(2);
            Assert.Equal(0, ((GameObject)GameStart.Field(UIManager.inst.mainUI, "_pvpPanelRoot")).transform.childCount);
            Assert.False(UIManager.inst.mainUI.exitButtonExist);
            Assert.DoesNotContain("Give up", GameStart.Screen());
        }
    }
    [Fact]
    public void AFallInARoomBattleOpensTheDialogOfTheArenasRule()
    {
        GameStart.ToField("Falko");
        using (var fenja = new OtherPlayer("Fenja"))
        {
            long room = MakeRoom(fenja, 300, "", "Elm");
            GameStart.Run(PlayerController.inst, Reserve(room));
            Assert.Equal(ServerApiResult.Success, fenja.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            fenja.Receive<MobfieldChangeResponsePacket>();
            fenja.Exchange<MobfieldInResponse>(new MobfieldInRequest());
            GameStart.Until(() => PvController.m_inst != null && FieldName == "Arena", 1200, "in the arena");

            // Fenja hits him until he falls: the dialog reads the arena's field (its PVP rule keeps both buttons)
            for (int i = 0; i < 20 && (int)GameStart.Field(GameStart.Characters[0], "hp") > 0; i++)
            {
                fenja.Send(new HitAttackRequestPacket(1, 0, NetManager.inst.mainPlayer.SeatId, 1, Vector3.zero, Vector3.zero, 0));
                EngineLoop.Frames(30);
            }
            ReturnHomePointDialog dialog = null;
            GameStart.Until(() => (dialog = Object.FindObjectOfType<ReturnHomePointDialog>()) != null, 300, "the fall dialog");
            Assert.Equal(50100, ((FieldElement)GameStart.Field(dialog, "m_FieldEle")).field_no);
            // its return (no home field set: the field it stands in) puts him up again in the battle, with the main UI
            GameStart.Tap("ReturnHomePointDialog/m_ReturnButton");
            GameStart.Until(() => Object.FindObjectOfType<ReturnHomePointDialog>() == null && !PlayerController.inst.IsDead && UIManager.MainUIVisible
                && PvController.m_inst != null && UIManager.existExitButton, 1200, "up again in the battle");
        }
    }

    [Fact]
    public void JoiningARoomThatHasStartedIsRefusedAndTheListShownAgain()
    {
        GameStart.ToField("Tamo");
        using (var tjark = new OtherPlayer("Tjark"))
        {
            long room = MakeRoom(tjark, 300, "", "Ash");
            Assert.Equal(ServerApiResult.Success, tjark.Exchange<PvpForceStartResponsePacket>(new PvpForceStartRequest()).result);
            GameStart.TapNpc("ArenaMaster");
            string bar = "PvRoomSearchWindow/m_BarRoot/Room" + room;
            GameStart.Until(() => EngineLoop.FindActive(bar) != null, 600, "the started room listed");
            GameStart.Tap(bar);
            GameStart.Tap("PvRoomDetailWindow/m_JoinButton");
            GameStart.Until(() => GameStart.Screen().Contains("You could not join the room."), 300, "refused");
            GameStart.Tap("OkWindow/Button");
            GameStart.Until(() => EngineLoop.FindActive("PvRoomSearchWindow/m_CreateButton") != null, 300, "the list again");
            Assert.True(PvStartTimer.inst == null, "no count");
        }
    }

    /// <summary>The owner's PvP room of two in the Arena (its battle's seconds, password and name); its number.</summary>
    static long MakeRoom(OtherPlayer owner, int seconds, string password, string name)
    {
        Assert.Equal(ServerApiResult.Success, owner.Exchange<PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(50100, 2, seconds, 600, "", password, FieldVsRule.PVP, 0, PvpRoomMode.PVP, 1, 1, 100,
            true, PvRuleElement.TeamType.eALL, false, 0, 0, name, false, 0)).result);
        return owner.Exchange<PvpListRoomResponsePacket>(new PvpListRequest(false, 0, PvpRoomMode.PVP)).reserve_map_uid;
    }

    static System.Collections.IEnumerator Reserve(long room)
    {
        yield return CommonApi.PvpReserveStart((ServerApiResult res) => { }, room);
    }
}
