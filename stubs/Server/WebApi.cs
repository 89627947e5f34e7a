// Stand-in for the game's server: the web API the client asks at start-up (WWWUtil.WebAPIRequestTask
// on GameConstants.WebAPIHttpHost). Plain http on 127.0.0.1 at the packet port + 1; each
// /ignition/ question is answered as JSON from the run's GameState flags, /term/ serves the terms of use
// that ship with the client (StreamingAssets/xml/term), and /assets/ is the resource server of the asset bundles
// (ResourceServerUrl): the shipped StreamingAssets/assets, the revision list folder as the archive the client
// reads (RevisionInfo.zip, and its md5), a blank bundle as the layout text beside it (X.unity3d: X.prefab).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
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
            string json = path.StartsWith("/assets/") ? null : Answer(path);
            var bytes = json != null ? Encoding.UTF8.GetBytes(json) : Asset(path);
            Console.WriteLine("<- http " + path + (bytes == null ? " (404)" : ""));
            var response = context.Response;
            if (bytes == null)
            {
                response.StatusCode = 404;
                response.Close();
                continue;
            }
            response.ContentType = json != null ? "application/json" : "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    /// <summary>The shipped terms of use: found above the program, in the client's StreamingAssets.</summary>
    static string TermFolder()
    {
        return Shipped(Path.Combine("xml", "term"));
    }

    /// <summary>A folder of the client's shipped StreamingAssets, found above the program.</summary>
    static string Shipped(string folder)
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "game", "resources", "StreamingAssets", folder);
            if (Directory.Exists(candidate)) return candidate;
        }
        return null;
    }

    /// <summary>Where the asset bundles are served from: the shipped ones unless set.</summary>
    public string assetFolder = Shipped("assets");

    /// <summary>The bytes of an /assets/ path, or null where none is there.</summary>
    byte[] Asset(string path)
    {
        string file = path.Contains("..") || assetFolder == null || !path.StartsWith("/assets/") ? null : Path.Combine(assetFolder, path.Substring("/assets/".Length));
        if (file == null) return null;
        if (file.EndsWith(".zip.md5")) return Asset(path.Substring(0, path.Length - 4)) is byte[] zip ? Encoding.ASCII.GetBytes(Convert.ToHexString(MD5.HashData(zip)).ToLowerInvariant()) : null;
        if (file.EndsWith(".zip") && Directory.Exists(file.Substring(0, file.Length - 4)))
        {
            using (var archive = new MemoryStream())
            {
                using (var zip = new ZipArchive(archive, ZipArchiveMode.Create))
                    foreach (var entry in Directory.GetFiles(file.Substring(0, file.Length - 4)))
                        zip.CreateEntryFromFile(entry, Path.GetFileName(entry));
                return archive.ToArray();
            }
        }
        if (!File.Exists(file)) return null;
        string layout = Path.ChangeExtension(file, ".prefab");
        return new FileInfo(file).Length == 0 && file.EndsWith(".unity3d") && File.Exists(layout) ? File.ReadAllBytes(layout) : File.ReadAllBytes(file);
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
