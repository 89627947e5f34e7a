using UnityEngine;
using Xunit;

// The character falls in a PVE field, and the death dialog uses a revival item of the bag or offers its purchase.
// (The town's monsters are left unhurt: other tests count on their strike backs.)
public class RevivalTests
{
    /// <summary>Hits the nearest monster still standing, whose strike backs take the character's HP, until it falls.</summary>
    static void FightUntilFallen()
    {
        for (int i = 0; i < 60 && !PlayerController.inst.IsDead; i++)
        {
            // walks up to the nearest monster still standing
            var me = PlayerController.inst.transform.position;
            var mob = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(SceneManager.mobManager, m => (m.transform.position - me).magnitude));
            var way = mob == null ? Vector3.zero : mob.transform.position - me;
            if (way.magnitude > 1.5f) EngineLoop.Hold("MainUI/_stick", 5, new Vector2(way.x, way.z).normalized * 100, () => EngineLoop.Frames(1));
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frames(1));
            EngineLoop.Frames(30);
        }
        Assert.True(PlayerController.inst.IsDead);
    }

    [Fact]
    public void InTheMeadowTheFallenUseTheirRevivalStoneAndAreOfferedAnotherOnceItIsGone()
    {
        GameStart.ToField("Orpheus");
        NetManager.inst.SendPacket(new CommandRequestPacket("cheatItem", "20010 1", true), true);
        GameStart.Until(() => GameStart.BagCount(20010) == 1, 300, "a revival stone in the bag");
        // through the town's gate behind the player to the meadow (a PVE field), where the boar stands
        for (int i = 0; i < 60 && (int)GameStart.Field(GameStart.Characters[0], "fieldNo") != 80; i++) EngineLoop.Hold("MainUI/_stick", 5, new Vector2(0, -100), () => EngineLoop.Frames(1));
        GameStart.Until(() => GameStart.Screen().Contains("Meadow") && System.Linq.Enumerable.Any(SceneManager.mobManager), 1200, "the meadow's boar");
        FightUntilFallen();
        // the stone in the bag is offered, and its use brings the character back with full HP
        GameStart.Tap("RevivalItemUseDialog/m_ItemBuyButton");
        GameStart.Until(() => !PlayerController.inst.IsDead && PlayerController.inst.playerStatus.hp == 100, 300, "revived");
        Assert.Equal(0, GameStart.BagCount(20010));
        // falling again without a stone, the dialog offers the stone's purchase, which goes to the paid shop
        FightUntilFallen();
        GameStart.Tap("ReturnHomePointDialog/m_ItemBuyButton");
        GameStart.Until(() => EngineLoop.FindActive("RevivalItemBuyDialog") != null && GameStart.Screen().Contains("Revival Stone"), 300, "the stone's purchase");
    }

    [Fact]
    public void InTheMeadowReturningToTownFromTheRevivalDialogIsAskedFirst()
    {
        GameStart.ToField("Nadja");
        NetManager.inst.SendPacket(new CommandRequestPacket("cheatItem", "20010 1", true), true);
        GameStart.Until(() => GameStart.BagCount(20010) == 1, 300, "a revival stone in the bag");
        for (int i = 0; i < 60 && (int)GameStart.Field(GameStart.Characters[0], "fieldNo") != 80; i++) EngineLoop.Hold("MainUI/_stick", 5, new Vector2(0, -100), () => EngineLoop.Frames(1));
        GameStart.Until(() => GameStart.Screen().Contains("Meadow") && System.Linq.Enumerable.Any(SceneManager.mobManager), 1200, "the meadow's boar");
        FightUntilFallen();
        // the meadow is no PvP field: the return waits for a yes, as the death penalty may apply
        GameStart.Tap("RevivalItemUseDialog/m_ReturnButton");
        GameStart.Until(() => EngineLoop.FindActive("YesNoWindow") != null, 300, "the return asked");
        Assert.True(PlayerController.inst.IsDead);
    }
}
