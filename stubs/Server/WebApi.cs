// Stand-in for the game's server: the web API the client asks at start-up (WWWUtil.WebAPIRequestTask
// on GameConstants.WebAPIHttpHost). Plain http on 127.0.0.1 at the packet port + 1; each
// /ignition/ question is answered as JSON from the run's GameState flags, and /term/ serves the terms of use
// that ship with the client (StreamingAssets/xml/term).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

class WebApi
{
    readonly HttpListener listener = new HttpListener();
    readonly GameState state;

    public WebApi(int port, GameState state)
    {
        this.state = state;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        var thread = new Thread(Loop);
        thread.IsBackground = true;
        thread.Start();
    }

    void Loop()
    {
        while (listener.IsListening)
        {
            var context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath;
            string json = Answer(path);
            Console.WriteLine("<- http " + path + (json == null ? " (404)" : ""));
            var response = context.Response;
            if (json == null)
            {
                response.StatusCode = 404;
                response.Close();
                continue;
            }
            var bytes = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    /// <summary>The shipped terms of use: found above the program, in the client's StreamingAssets.</summary>
    static string TermFolder()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "002_GuildRoom", "resources", "StreamingAssets", "xml", "term");
            if (Directory.Exists(candidate)) return candidate;
        }
        return null;
    }

    string Answer(string path)
    {
        if (path.StartsWith("/term/") && !path.Contains(".."))
        {
            string folder = TermFolder();
            string file = folder == null ? null : Path.Combine(folder, path.Substring("/term/".Length));
            return file != null && File.Exists(file) ? File.ReadAllText(file) : null;
        }
        switch (path.TrimEnd('/'))
        {
            case "/ignition/reviewinformation":
                return "{\"is_under_review\":" + Bool(state.isUnderReview) + ",\"review_version\":\"" + state.reviewVersion + "\"}";
            case "/ignition/gamemaintenance":
                return "{\"is_game_maintenance\":" + Bool(state.isGameMaintenance) + "}";
            case "/ignition/androidtv_userregister":
                return "{\"result_code\":0}";
            case "/ignition/openbrowser":
                return "{\"is_open_browser\":false,\"open_browser_parameter\":\"\"}";
            case "/ignition/displaytitle":
                return "{\"is_display_title\":true}";
            default:
                return null;
        }
    }

    static string Bool(bool value)
    {
        return value ? "true" : "false";
    }
}
