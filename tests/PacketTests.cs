/*
 * Writes request and response frames into one memory stream and reads them back with
 * Packet.ReadFrame and Packet.FromBody, as the receiving side does. FromBody is given false for
 * request packets and true for response packets here. The second test shows that a cut frame, a
 * cut body and an unknown type are each refused.
 */
using System.IO;
using Xunit;

// The frames that carry the packets between the game and its server, read back as the other side does.
public class PacketTests
{
    [Fact]
    public void RequestAndResponseFramesReadBackOnTheOtherSide()
    {
        // The entries carry a non-Latin name, a null name, a null field number and a negative
        // character number, so each of these must survive the round trip.
        var list = new ChrListResponsePacket
        {
            inChrNum = 2,
            inLastLoginCharacterNo = 40000,
            inCharaInfo = new[]
            {
                new ChrListResponsePacket.LoginCharacterInfo { inCharaName = "アリス", inCharaNo = 40000, inFieldNo = null },
                new ChrListResponsePacket.LoginCharacterInfo { inCharaName = null, inCharaNo = -1, inFieldNo = 12, wvw_clone_player_no = 7 },
            },
        };
        var stream = new MemoryStream();
        // Three frames back to back; the last is an empty list whose info array is never set.
        foreach (var frame in new[] { new CommandRequestPacket("GetSrvTime", "", true).ToFrame(), list.ToFrame(), new ChrListResponsePacket().ToFrame() })
            stream.Write(frame, 0, frame.Length);
        // Rewound so reading starts at the first frame.
        stream.Position = 0;

        PacketType type;
        byte[] body;
        Assert.True(Packet.ReadFrame(stream, out type, out body));
        var command = Assert.IsType<CommandRequestPacket>(Packet.FromBody(type, body, false));
        Assert.Equal(("GetSrvTime", "", true), (command.command, command.args, command.isDebug));

        Assert.True(Packet.ReadFrame(stream, out type, out body));
        var read = Assert.IsType<ChrListResponsePacket>(Packet.FromBody(type, body, true));
        Assert.Equal(2, read.inChrNum);
        Assert.Equal(40000, read.inLastLoginCharacterNo);
        // Compared entry by entry, including the null name and field number.
        Assert.Equal(list.inCharaInfo, read.inCharaInfo);

        Assert.True(Packet.ReadFrame(stream, out type, out body));
        // An unset array reads back as null, not as an empty array.
        Assert.Null(((ChrListResponsePacket)Packet.FromBody(type, body, true)).inCharaInfo);
        // With all three frames read, the end of the stream makes ReadFrame return false.
        Assert.False(Packet.ReadFrame(stream, out type, out body));
    }

    [Fact]
    public void CutOrUnknownFramesAreNotTakenForPackets()
    {
        byte[] frame = new CommandRequestPacket("mapchange", "1 0 0 0 0 5", false).ToFrame();
        PacketType type;
        byte[] body;
        // A frame one byte short makes ReadFrame return false instead of a body.
        Assert.False(Packet.ReadFrame(new MemoryStream(frame, 0, frame.Length - 1), out type, out body));

        Assert.True(Packet.ReadFrame(new MemoryStream(frame), out type, out body));
        // The NONE type gives no packet for an otherwise whole body.
        Assert.Null(Packet.FromBody(PacketType.NONE, body, false));
        // A body one byte short throws EndOfStreamException while it is decoded.
        Assert.Throws<EndOfStreamException>(() => Packet.FromBody(type, body[..(body.Length - 1)], false));
    }
}
