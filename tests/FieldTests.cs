using System.Linq;
using UnityEngine;
using Xunit;

// Job 4: the field that the start reaches.
public class FieldTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(3); }
    }

    [Fact]
    public void PlayerWalksByTheStickAndMeetsAnotherPlayer()
    {
        GameStart.ToField("Fern");
        Assert.NotNull(EngineLoop.FindActive("field_1(Clone)"));
        Assert.Null(EngineLoop.FindActive("CharaSelectMap(Clone)"));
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
}
