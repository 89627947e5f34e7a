using UnityEngine;
using Xunit;

// Job 27: the siege of a fort (tower attack), entered through the meadow's gate to the fort.
public class SiegeTests
{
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
}
