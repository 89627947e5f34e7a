/*
 * Writes ints, shorts, length-prefixed strings and counted int arrays with BinaryStreamWriter and
 * reads them back with BinUtil's big-endian getters. It also checks that BinUtil's setters
 * round-trip, that raw writes reverse bytes per value, and what disposing a writer does to its
 * stream.
 */
using System.IO;
using System.Text;
using Avabel;
using Xunit;

// The binary stream writer the packets are written with, and BinUtil that reads them back.
public class BinaryTests
{
    [Fact]
    public void PacketValuesReadBackBigEndian()
    {
        var body = new MemoryStream();
        using (var writer = new BinaryStreamWriter(body, Encoding.UTF8, true, true))
        {
            writer.Write(-123456);
            writer.Write((short)-2);
            writer.Write("ab", true);
            writer.Write(new[] { 7, -1 });
        }
        byte[] bytes = body.ToArray();
        // Layout: int, short, two-byte length 2, two UTF-8 bytes, two-byte count 2, two ints; 20
        // bytes.
        Assert.Equal(4 + 2 + 2 + 2 + 2 + 8, bytes.Length);
        Assert.Equal(-123456, BinUtil.GetIntBe(bytes, 0));
        Assert.Equal(-2, BinUtil.GetShortBe(bytes, 4));
        Assert.Equal(2, BinUtil.GetShortBe(bytes, 6));
        Assert.Equal("ab", Encoding.UTF8.GetString(bytes, 8, 2));
        Assert.Equal(2, BinUtil.GetShortBe(bytes, 10));
        Assert.Equal(7, BinUtil.GetIntBe(bytes, 12));
        Assert.Equal(-1, BinUtil.GetIntBe(bytes, 16));

        // At offset 1 the int fills bytes 1 to 4 and at offset 5 the short fills 5 to 6, so
        // neither overwrites the other.
        BinUtil.SetIntBe(bytes, 1, -0x12345678);
        BinUtil.SetShortBe(bytes, 5, -300);
        Assert.Equal(-0x12345678, BinUtil.GetIntBe(bytes, 1));
        Assert.Equal(-300, BinUtil.GetShortBe(bytes, 5));
    }

    [Fact]
    public void StringLengthCountsEncodedBytesInOneOrTwoBytes()
    {
        var writer = new BinaryStreamWriter();
        writer.Write("é");
        writer.Write(new string('x', 300), true);
        byte[] bytes = writer.ToBytes();
        // "é" is two UTF-8 bytes, so its one-byte prefix holds 2, not its one char. The 300-byte
        // string takes the two-byte prefix at offset 3.
        Assert.Equal(1 + 2 + 2 + 300, bytes.Length);
        Assert.Equal(2, bytes[0]);
        Assert.Equal(300, BinUtil.GetShortBe(bytes, 3));
    }

    [Fact]
    public void RawValuesAreReversedPerValueUnlessOrderIsKept()
    {
        var swapped = new BinaryStreamWriter();
        // Two values of two bytes each, each reversed: 1,2 becomes 2,1 and 3,4 becomes 4,3.
        swapped.Write(new byte[] { 1, 2, 3, 4 }, 0, 2, 2);
        Assert.Equal(new byte[] { 2, 1, 4, 3 }, swapped.ToBytes());

        var ignored = new BinaryStreamWriter();
        ignored.Write(new byte[] { 1, 2, 3, 4 }, 0, 4, 1, true);
        var kept = new BinaryStreamWriter(Encoding.UTF8, false);
        kept.Write(new byte[] { 1, 2, 3, 4 }, 0, 4);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, ignored.ToBytes());
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, kept.ToBytes());

        var stream = new MemoryStream();
        // With the last argument false, disposing the writer leaves the stream unwritable.
        new BinaryStreamWriter(stream, Encoding.UTF8, true, false).Dispose();
        Assert.False(stream.CanWrite);
    }
}
