using UnityEngine;
using Xunit;

// Job 26: the character falls in the field, and the death dialog (return, or the revival item's purchase) shows.
public class RevivalTests
{
    [Fact]
    public void TheMonstersStrikeBackUntilTheCharacterFallsAndTheDeathDialogShows()
    {
        GameStart.ToField("Lazarus");
        Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => EngineLoop.Frames(1)));
        // each hit on a standing monster is answered by its strike back, until the character's HP is gone
        for (int i = 0; i < 40 && !PlayerController.inst.IsDead; i++)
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
        GameStart.Until(() => EngineLoop.FindActive("ReturnHomePointDialog/m_ItemBuyButton") != null, 300, "the death dialog");
    }
}
