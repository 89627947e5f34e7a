using System.Linq;
using UnityEngine;
using Xunit;

// The field that the start reaches.
public class FieldTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(3); }
    }

    /// <summary>The avatars made on the way to the field leave none of their parts in the hidden workspace where
    /// they are put together.</summary>
    [Fact]
    public void AvatarsMadeLeaveNoPartsInTheirWorkspace()
    {
        GameStart.ToField("Wenzel");
        var workspace = (GameObject)typeof(avatargen).GetField("m_workingSpace", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Equal(0, workspace.transform.childCount);
    }

    [Fact]
    public void PlayerWalksByTheStickAndMeetsAnotherPlayer()
    {
        GameStart.ToField("Fern");
        Assert.NotNull(EngineLoop.FindActive("field_1(Clone)"));
        Assert.Null(EngineLoop.FindActive("CharaSelectMap(Clone)"));
        // one player runs there: no blank second one under it (whose sheathing threw each frame)
        Assert.Single(PlayerController.inst.GetComponentsInChildren<FieldPlayerController>());
        using (var other = new OtherPlayer("Gale"))
        {
            // the other player steps into the field where Fern stands: Fern's game shows it there, and sees it walk on
            other.Send(new MoveDetailRequestPacket(3, 0, 4, 0, 0, 0));
            other.Receive<MoveDetailResponsePacket>();
            FieldPlayerController gale = null;
            GameStart.Until(() => (gale = SceneManager.opcManager.FirstOrDefault(o => o.fieldPlayer.playerName == "Gale")) != null, 300, "Gale shown");
            other.Send(new MoveDetailRequestPacket(6, 0, 8, 0, 0, 0));
            GameStart.Until(() => gale.transform.position == new Vector3(6, 0, 8), 300, "Gale walked");

            // a finger on the stick pushed up walks Fern forward, and the other player hears where Fern went
            Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => Frames(1)));
            Assert.True(PlayerController.inst.transform.position.z > 3f);
            other.Receive<MoveDetailResponsePacket>(m => m.inPos.Value.z > 3f);
        }
    }

    [Fact]
    public void TheCreationPreviewRunsOneCharacter()
    {
        GameStart.ToCreation();
        // the preview model's FieldPlayer is its own, not a blank part whose second character threw in SheatheMotionPlay
        GameStart.Until(() => Object.FindObjectOfType<CharacterSelectPlayer>() != null, 300, "the preview model");
        Assert.IsType<CharacterSelectPlayer>(Assert.Single(Object.FindObjectsOfType<FieldPlayerController>().Where(f => !(f is PlayerController))));
    }

    [Fact]
    public void AMobOfTheFieldIsTargetedAndFallsToTheAttackButton()
    {
        GameStart.ToField("Hawk");
        FieldPlayerController slime = null;
        GameStart.Until(() => (slime = SceneManager.mobManager.FirstOrDefault(m => m.monster.monster_jname == "Slime")) != null, 300, "the slime stands");
        Assert.Equal(100, slime.stHpRate);
        // the mini map shows the player, the guide and both monsters
        Assert.NotNull(EngineLoop.FindActive("_miniMap/PLAYER/_playerIcon"));
        Assert.NotNull(EngineLoop.FindActive("_miniMap/NPC/_iconPrefab(Clone)"));
        GameStart.Until(() => EngineLoop.FindActive("_miniMap/MOB").transform.childCount == 2, 300, "both monsters on the mini map");
        // the client keeps a monster only while the server tells of it: after 40 seconds of standing it is still there
        EngineLoop.Frames(40 * 30);
        Assert.True(slime && SceneManager.mobManager.Contains(slime));
        Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => Frames(1)));
        // each press of the attack button hits it: the answers' HP rate falls, it is the target, then it falls
        Assert.True(EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => Frames(1)));
        GameStart.Until(() => slime.stHpRate < 100, 120, "the slime hit");
        Assert.Same(slime, PlayerController.inst.TargetCameraWork.target);
        for (int i = 0; i < 10 && slime.stHpRate > 0; i++)
        {
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => Frames(1));
            Frames(30);
        }
        Assert.True(slime.IsDead);
        // a monster that Hawk summons, told of without a team type, stands with its overhead panel
        var session = ((System.Collections.IEnumerable)GameStart.Field(GameStart.State, "sessions")).Cast<object>()
            .Single(s => GameStart.Field(s, "character") != null && (string)GameStart.Field(GameStart.Field(s, "character"), "name") == "Hawk");
        var summoned = new MobInfoResponsePacket { inSeatNumber = 50, inMonsterNumber = slime.monster.monster_no, playerSummonerSeatNo = (SeatNo)GameStart.Field(session, "seatNo"), hp_rate_100 = 100, moveSpeed = 1f, attackSpeed = 1f, castSpeed = 1f };
        session.GetType().GetMethod("Push").Invoke(session, new object[] { summoned });
        FieldPlayerController mob = null;
        GameStart.Until(() => (mob = SceneManager.mobManager.GetMobBySeatId(50)) != null, 300, "the summoned monster");
        Assert.NotNull(mob.overheadPanel);
    }

    /// <summary>Walks by the stick a few frames at a time until the server has moved the character to field,
    /// then waits for the field's map and name.</summary>
    internal static void WalkTo(Vector2 drag, int field, string name)
    {
        System.Func<int> fieldNo = () => (int)GameStart.Field(GameStart.Characters[0], "fieldNo");
        for (int i = 0; i < 60 && fieldNo() != field; i++) EngineLoop.Hold("MainUI/_stick", 5, drag, () => Frames(1));
        GameStart.Until(() => EngineLoop.FindActive("field_" + field + "(Clone)") != null && GameStart.Screen().Contains(name), 1200, name);
    }

    [Fact]
    public void TheGateBehindThePlayerLeadsToTheMeadowAndBack()
    {
        GameStart.ToField("Ilse");
        // walking back into the town's gate: the server moves Ilse to the meadow's entrance, whose map comes in
        WalkTo(new Vector2(0, -100), 80, "Meadow");
        Assert.Null(EngineLoop.FindActive("field_1(Clone)"));
        // the meadow's gate ahead leads back to the town's entrance, before its gate
        WalkTo(new Vector2(0, 100), 1, "Starting Town");
        Assert.Equal(new Vector3(0, 0, -4), PlayerController.inst.transform.position);
    }

    [Fact]
    public void TheDeathDialogsReturnTakesTheFallenCharacterHome()
    {
        GameStart.ToField("Ossian");
        MonstersHealed();
        // the monsters whole (earlier tests may have hurt them), and one strike back left in the character: the slime's
        // answer to a hit fells it, and the death dialog shows
        var me = GameStart.Characters[0];
        GameStart.Locked(() => me.GetType().GetField("hp").SetValue(me, 10));
        Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => Frames(1)));
        for (int i = 0; i < 10 && !PlayerController.inst.IsDead; i++) EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => Frames(1));
        GameStart.Until(() => PlayerController.inst.IsDead, 300, "Ossian fallen");
        // its return button takes the character home: the field again, standing with its HP
        GameStart.Tap("ReturnHomePointDialog/m_ReturnButton");
        GameStart.Until(() => !PlayerController.inst.IsDead && EngineLoop.FindActive("field_1(Clone)") != null, 1200, "Ossian home");
        Assert.Equal(GameStart.Field(me, "maxHp"), GameStart.Field(me, "hp"));
        Assert.Equal(100, PlayerController.inst.stHpRate);
        Assert.Null(EngineLoop.FindActive("ReturnHomePointDialog"));
        MonstersHealed();
    }

    /// <summary>The server's monsters at their full HP (as a new server has them), before and after a test that hurts one.</summary>
    static void MonstersHealed()
    {
        GameStart.Locked(() =>
        {
            foreach (System.Collections.IEnumerable field in ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "mobs")).Values)
                foreach (var mob in field) mob.GetType().GetField("hp").SetValue(mob, ((Monster)GameStart.Field(mob, "monster")).status_mhp);
        });
    }
}
