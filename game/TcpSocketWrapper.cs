/*
 * The game's TCP connection. setupSocket connects; a background thread reads frames (see Packet)
 * and queues the responses. exchangePaketTask sends one request and, frame by frame, hands every
 * received packet to packetRecieveEvent until a response of the awaited type arrives or the time
 * runs out.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class TcpSocketWrapper : SocketWrapper
{
    /// <summary>
    /// A connect waits at most 5 seconds. An exchange waits 15 seconds for its response unless the
    /// caller passes another timeout.
    /// </summary>
    const int connectTimeoutMilliseconds = 5000;
    const float defaultExchangeTimeout = 15.0f;

    TcpClient client;
    NetworkStream stream;
    Thread receiveThread;
    /// <summary>
    /// Serialises writes so frames from different callers never interleave on the stream.
    /// </summary>
    readonly object sendLock = new object();
    /// <summary>
    /// Set by closeSocket, by a failed send and at the end of the receive loop. It is read from
    /// both the main thread and the receive thread, hence volatile.
    /// </summary>
    volatile bool isClosed;

    public override bool Connected
    {
        // Turns false once the receive thread has stopped, even if the TcpClient still reports a
        // connection.
        get { return client != null && !isClosed && client.Connected; }
    }

    /// <summary>接続する。失敗したらfalse</summary>
    public bool setupSocket(string host, int port)
    {
        try
        {
            client = new TcpClient();
            client.NoDelay = true;
            // Waiting with a timeout turns the asynchronous connect into a blocking one of at most
            // 5 seconds. An unfinished or failed connect closes the client and returns false.
            if (!client.ConnectAsync(host, port).Wait(connectTimeoutMilliseconds) || !client.Connected)
            {
                closeSocket();
                return false;
            }
            stream = client.GetStream();
            // Cleared only after the stream exists, so Connected turns true with the stream ready.
            isClosed = false;
            receiveThread = new Thread(ReceiveLoop);
            // A background thread does not keep the process alive when the socket is never closed.
            receiveThread.IsBackground = true;
            receiveThread.Start();
            return true;
        }
        catch (Exception e)
        {
            // A refused or unresolved connect arrives here as an exception thrown from Wait, and
            // the client is closed the same way.
            Debug.LogWarning("setupSocket " + host + ":" + port + " " + e.Message);
            closeSocket();
            return false;
        }
    }

    void ReceiveLoop()
    {
        try
        {
            PacketType type;
            byte[] body;
            // The loop ends when ReadFrame returns false. After closeSocket, the blocked read
            // fails and control goes to the outer catch.
            while (!isClosed && Packet.ReadFrame(stream, out type, out body))
            {
                ResponsePacket packet = null;
                try
                {
                    packet = Packet.FromBody(type, body, true) as ResponsePacket;
                }
                catch (Exception e)
                {
                    // The whole frame has been read, so the stream stays in step; only this packet is lost.
                    Debug.LogWarning("packet " + type + " could not be read: " + e.Message);
                    continue;
                }
                // A frame whose type maps to no response class is dropped, and the loop goes on.
                if (packet == null)
                {
                    Debug.LogWarning("unknown packet " + type);
                    continue;
                }
                // Queued here for the main thread, where exchangePaketTask takes packets out.
                pushPacket(type, packet);
            }
        }
        catch (Exception e)
        {
            // Errors after closeSocket are expected and are not logged.
            if (!isClosed) Debug.LogWarning("socket receive " + e.Message);
        }
        // However the loop ended, the wrapper now counts as closed, so a waiting exchange reports
        // a disconnect.
        isClosed = true;
    }

    public override void sendPacket(RequestPacket packet)
    {
        // Sending on a closed connection is skipped; an exchange that sent it then ends with the
        // disconnected error.
        if (!Connected) return;
        var frame = packet.ToFrame();
        try
        {
            lock (sendLock)
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("socket send " + e.Message);
            // Marks the connection closed without closing the client, so Connected turns false for
            // every caller.
            isClosed = true;
        }
    }

    public override void closeSocket()
    {
        // Set before Close so the receive thread treats the read error that follows as a normal
        // shutdown.
        isClosed = true;
        if (client != null)
        {
            client.Close();
        }
    }

    /// <summary>リクエストを送り、T型のレスポンスを待つ（コルーチン内でyieldする）</summary>
    public IEnumerator exchangePaketStart<T>(Action<T, Exception> dst, RequestPacket request, float timeout = defaultExchangeTimeout) where T : ResponsePacket
    {
        // Returns the same iterator as exchangePaketTask; the caller yields it inside a coroutine.
        return exchangePaketTask<T>(dst, request, timeout);
    }

    /// <summary>
    /// Each way out calls dst once: either with the response and a null exception, or with null and
    /// an IOException or TimeoutException.
    /// </summary>
    public IEnumerator exchangePaketTask<T>(Action<T, Exception> dst, RequestPacket request, float timeout = defaultExchangeTimeout) where T : ResponsePacket
    {
        if (!Connected)
        {
            dst(null, new IOException("not connected"));
            yield break;
        }
        sendPacket(request);
        // The wait is measured in wall-clock time: the reply comes from another process.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (true)
        {
            var type = default(PacketType);
            ResponsePacket packet;
            // Every queued packet goes to the packetRecieveEvent listeners before the type test.
            // Packets queued after the awaited one stay for the next reader.
            while ((packet = popPacketTry(ref type)) != null)
            {
                raisePacketRecieveEvent(type, packet);
                var res = packet as T;
                // The first packet of type T ends the exchange; packets of other types already
                // taken out are not put back.
                if (res != null)
                {
                    dst(res, null);
                    yield break;
                }
            }
            // Checked after the queue is drained, so a response queued just before the socket
            // closed is still delivered.
            if (!Connected)
            {
                dst(null, new IOException("disconnected"));
                yield break;
            }
            // Checked once per frame after draining, so a reply queued before this check still
            // wins over the timeout.
            if (clock.Elapsed.TotalSeconds > timeout)
            {
                dst(null, new TimeoutException(request.GetType().Name));
                yield break;
            }
            // Waits one frame and checks again, so the main thread is never blocked.
            yield return null;
        }
    }
}
