// Test helper: another player on the server stand-in, for the jobs that need one (friends, mail, party, guild,
// trade, whisper). Another device's new account on a connection of its own, speaking the client's own packets:
// it signs in, makes a character of the given name, chooses it and enters the starting field. What the server
// sends it is kept, to be waited for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

sealed class OtherPlayer : IDisposable
{
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly List<ResponsePacket> received = new List<ResponsePacket>();
    readonly object writeLock = new object();

    /// <summary>The other player's character number.</summary>
    public readonly int CharacterNo;

    public OtherPlayer(string name)
    {
        client = new TcpClient("127.0.0.1", GameStart.Port);
        stream = client.GetStream();
        new Thread(Read) { IsBackground = true }.Start();
        var account = new AccountInfo { unique_id = Guid.NewGuid().ToString("N").Substring(0, 10), token = "token" };
        Exchange<AuthResponse>(new AuthRequest(account, ""));
        Exchange<ChrAddResponsePacket>(new ChrAddRequestPacket(name, 0, 1, 1, 1, 1, 1, 1));
        CharacterNo = Exchange<ChrListResponsePacket>(new ChrListRequestPacket()).inCharaInfo.Single().inCharaNo;
        Exchange<MobfieldChangeResponsePacket>(new CommandRequestPacket("mapchange", "0 0 0 0 0 " + CharacterNo, false));
        Exchange<MobfieldInResponse>(new MobfieldInRequest());
    }

    public void Send(RequestPacket request)
    {
        var frame = request.ToFrame();
        lock (writeLock) stream.Write(frame, 0, frame.Length);
    }

    /// <summary>Sends the request and waits for the answer of type T.</summary>
    public T Exchange<T>(RequestPacket request) where T : ResponsePacket
    {
        lock (received) received.RemoveAll(p => p is T);
        Send(request);
        return Receive<T>();
    }

    /// <summary>Waits for a packet of type T (that match accepts) that the server sent, and takes it from the kept ones.
    /// The game's frames run meanwhile, so that what the game sends gets there.</summary>
    public T Receive<T>(Func<T, bool> match = null, int maxFrames = 600) where T : ResponsePacket
    {
        T found = null;
        GameStart.Until(() =>
        {
            lock (received)
            {
                found = received.OfType<T>().FirstOrDefault(p => match == null || match(p));
                if (found != null) received.Remove(found);
            }
            return found != null;
        }, maxFrames, "the other player gets " + typeof(T).Name);
        return found;
    }

    void Read()
    {
        try
        {
            while (Packet.ReadFrame(stream, out var type, out var body))
            {
                if (Packet.FromBody(type, body, true) is ResponsePacket packet)
                {
                    lock (received) received.Add(packet);
                }
            }
        }
        catch (Exception)
        {
            // the connection closed
        }
    }

    public void Dispose()
    {
        client.Close();
    }
}
