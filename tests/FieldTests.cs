using UnityEngine;
using Xunit;

// Job 4: the field that the start reaches.
public class FieldTests
{
    [Fact]
    public void LoggedInCharacterStandsInTheStartingTown()
    {
        GameStart.ToField("Fern");
        Assert.NotNull(EngineLoop.FindActive("field_1(Clone)"));
        using (var other = new OtherPlayer("Gale"))
        {
            // the other player steps into the field where Fern stands: the server tells it of Fern's seat
            other.Send(new MoveDetailRequestPacket(1, 0, 1, 0, 0, 0));
            other.Receive<MoveDetailResponsePacket>();
        }
    }
}
