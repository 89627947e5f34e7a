using UnityEngine;
using Xunit;

// An NPC of the field is tapped as a finger would (the host touches the screen where the camera shows it):
// the tap reaches the player (PlayerController.TapPanel), which runs the NPC's function; its message comes first.
public class NpcTests
{
    [Fact]
    public void TappedNpcSaysItsMessageAndATapBesideItDoesNothing()
    {
        GameStart.ToField("Pia");
        EngineLoop.TouchScreen(new Vector2(40, 40));
        EngineLoop.Frames(10);
        Assert.Null(EngineLoop.FindActive("UI Root (2D)/OkWindow"));

        GameStart.TapNpc("Guide");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow") != null, 60, "the guide's message");
        Assert.Contains("Welcome to the Starting Town.", GameStart.Screen());
        Assert.False(UIManager.MainUIVisible);
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => UIManager.MainUIVisible, 60, "the main UI back");
    }
}
