// Stand-in for the game's server: one client connection. Reads request frames, lets GameState
// answer them and writes the answers back in order.
using System;
using System.Net.Sockets;

class Session
{
    readonly TcpClient client;
    readonly GameState state;
    readonly NetworkStream stream;

    /// <summary>Account this connection authenticated as; null until an AuthRequest succeeds.</summary>
    public GameState.Account account;

    /// <summary>Character this connection plays; null until one is chosen (mapchange).</summary>
    public GameState.Character character;

    /// <summary>Seat of this connection's character in the field (given when it first enters one), where it
    /// stands and faces, and whether the others in its field see it (after its first move there).</summary>
    public SeatNo seatNo;
    public UnityEngine.Vector3 position;
    public UnityEngine.Vector3 rotation;
    public bool inField;

    readonly object writeLock = new object();

    /// <summary>Sends a packet to this client (answers, and notices other sessions cause). A client that has
    /// closed its connection, and whose session has not yet left, gets nothing.</summary>
    public void Push(ResponsePacket packet)
    {
        var frame = packet.ToFrame();
        lock (writeLock)
        {
            try
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
            {
            }
        }
    }

    public Session(TcpClient client, GameState state)
    {
        this.client = client;
        this.state = state;
        // each answer goes out as it is written, as the client's own socket sends (no wait for the last one's acknowledgement)
        client.NoDelay = true;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            PacketType type;
            byte[] body;
            while (Packet.ReadFrame(stream, out type, out body))
            {
                RequestPacket request;
                try
                {
                    request = Packet.FromBody(type, body, false) as RequestPacket;
                }
                catch (Exception e)
                {
                    Console.WriteLine("request " + type + " could not be read: " + e.Message);
                    continue;
                }
                if (request == null)
                {
                    Console.WriteLine("unknown request type " + type);
                    continue;
                }
                foreach (var response in state.Handle(this, request))
                {
                    Push(response);
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("session ended: " + e.Message);
        }
        state.Leave(this);
        client.Close();
    }
}
