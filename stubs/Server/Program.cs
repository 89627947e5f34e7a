// Stand-in for the game's server: it cannot be had, so this console program takes its place.
// It listens on 127.0.0.1 at the port of the first server in the client's settings file
// (AvabelSetting.xml, read with the game's own AvabelSetting), speaks the client's framed packets
// (the game library's Packet classes) and answers each request from the state it keeps in memory
// for this run (GameState): accounts, characters, the selected character and its field.
// The start-up web API (WebApi) answers on the next port, over plain http.
//
// Usage: dotnet run --project stubs/Server -- <path of AvabelSetting.xml>   (or a port number) [loginbonus]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        int port;
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Server <path of AvabelSetting.xml> | <port>");
            return 2;
        }
        if (!int.TryParse(args[0], out port))
        {
            AvabelSetting.Load(File.ReadAllText(args[0]));
            port = AvabelSetting.Instance.ServerInfoList[0].port;
        }

        var state = new GameState();
        state.loginBonusCampaign = Array.IndexOf(args, "loginbonus") > 0;
        string fields = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), "xml", "dat", "FieldData.txt");
        if (Directory.Exists(Path.GetDirectoryName(fields))) GameState.dataFolder = Path.GetDirectoryName(fields);
        if (File.Exists(fields))
        {
            var fieldData = new FieldData();
            fieldData.Load(File.ReadAllText(fields));
            if (fieldData.Count > 0) state.startFieldNo = fieldData.elements[0].field_no;
        }
        new WebApi(port + 1, state).Start();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("server stand-in listening on 127.0.0.1:" + port + " (packets) and http://127.0.0.1:" + (port + 1) + "/ (web API)");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            var session = new Session(client, state);
            var thread = new Thread(session.Run);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
