// Test helper: starts the game as the host does (run folder, installed StreamingAssets, scene table, logo
// scene) against the server stand-in, run in this process on a free port, and runs frames until a
// condition holds. The server's classes are internal to its program, so they are reached by reflection.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

static class GameStart
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static readonly Assembly Server = Assembly.Load("Server");

    /// <summary>The server stand-in's state (its GameState), one for all the tests: the game keeps the server it
    /// first reached in static fields. Each boot signs in with a new guest, so each has an account of its own.</summary>
    public static object State { get { if (state == null) port = StartServer(); return state; } }
    static object state;
    static int port;

    /// <summary>The server stand-in's web API (WebApi).</summary>
    public static object Web { get { var s = State; return web; } }
    static object web;

    /// <summary>The server stand-in's packet port.</summary>
    public static int Port { get { var s = State; return port; } }

    /// <summary>The game is its Android build and runs as on an Android device, as the host runs it: set before
    /// any test touches GameSystemBase, whose platform flags are read once.</summary>
    [ModuleInitializer]
    internal static void OnAnAndroidDevice()
    {
        Application.platform = RuntimePlatform.Android;
    }

    /// <summary>The run folder of the last boot.</summary>
    public static string Folder;

    public static string Shipped
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); ; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "game", "resources");
                if (Directory.Exists(candidate)) return candidate;
            }
        }
    }

    /// <summary>A new run folder (or the given one, as the app starts again on the same device), the shipped files
    /// installed in it and pointed at the server stand-in (editSettings may change the settings file further),
    /// the scene table and the logo scene.</summary>
    public static void Boot(string run = null, Func<string, string> editSettings = null)
    {
        string runs = Path.Combine(AppContext.BaseDirectory, "runs");
        if (Folder == null && Directory.Exists(runs)) Directory.Delete(runs, true);
        run = Folder = run ?? Path.Combine(runs, Guid.NewGuid().ToString("N"));
        // The game of an earlier boot leaves the server, as when the app's process ends: its connection closes.
        if (NetManager.inst != null) typeof(NetManager).GetMethod("CloseSocket", All).Invoke(NetManager.inst, null);
        // and its voice room
        ExitGames.Client.Photon.Voice.PhotonVoiceNetwork.Disconnect();
        EngineLoop.Init(run, Path.Combine(Shipped, "Resources"));
        // Managers that the game makes once for its whole run: a new world needs new ones.
        typeof(UGUI.CanvasManager).GetField("_instance", All).SetValue(null, null);
        // The field start order and the end of init are process-wide: a new start begins them again.
        GameSystemBase.isInitFinished = false;
        GameSystemBase.shaderLoadFinished = false;
        SceneManager.invalidGamePlay = false;
        typeof(GameSystemBase).GetMethod("ResetInitSceneState", All).Invoke(null, null);
        // a bag request that the last run left waiting would hold the next one's
        CommonApi.ResetBlockRequestedInventoryList();
        // the resident effects that an earlier boot loaded went with its world
        var effects = typeof(EffectManager).GetField("sysEffectPrehabTable", All).GetValue(null);
        effects.GetType().GetMethod("Clear").Invoke(effects, null);
        Host("Install", Path.Combine(Shipped, "StreamingAssets"), Application.streamingAssetsPath);
        Host("Pack", Path.Combine(Shipped, "Resources", "data", "InternalRevisionInfo"), Path.Combine(run, "Resources", "data", "InternalRevisionInfo.zip"));
        var server = State;
        string settings = Path.Combine(Application.streamingAssetsPath, "AvabelSetting.xml");
        string xml = File.ReadAllText(settings);
        xml = Regex.Replace(xml, "<port>\\d+</port>", "<port>" + port + "</port>");
        xml = Regex.Replace(xml, "<WebAPIHttpHost>[^<]*</WebAPIHttpHost>", "<WebAPIHttpHost>127.0.0.1:" + (port + 1) + "</WebAPIHttpHost>");
        File.WriteAllText(settings, editSettings == null ? xml : editSettings(xml));
        Program.RegisterScenes();
        EngineLoop.LoadScene("GameLogoScene");
        EngineLoop.Frame();
    }

    static void Host(string method, params object[] args)
    {
        typeof(Program).GetMethod(method, All).Invoke(null, args);
    }

    /// <summary>Starts the server stand-in on a free port whose next port is free too (its web API); gives the port.</summary>
    static int StartServer()
    {
        for (;;)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var state = Activator.CreateInstance(Server.GetType("GameState"), true);
            var web = Activator.CreateInstance(Server.GetType("WebApi"), All, null, new object[] { port + 1, state }, null);
            try
            {
                web.GetType().GetMethod("Start").Invoke(web, null);
            }
            catch (TargetInvocationException)
            {
                listener.Stop();
                continue;
            }
            GameStart.state = state;
            GameStart.web = web;
            var accept = new Thread(() =>
            {
                while (true)
                {
                    var session = Activator.CreateInstance(Server.GetType("Session"), All, null, new object[] { listener.AcceptTcpClient(), state }, null);
                    new Thread(() => session.GetType().GetMethod("Run").Invoke(session, null)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
            return port;
        }
    }

    /// <summary>The accounts the server keeps, by the id they signed in with.</summary>
    public static IDictionary Accounts { get { return (IDictionary)State.GetType().GetField("accounts", All).GetValue(State); } }

    /// <summary>The server's account of this device's guest (the id the sign-in gave), or null.</summary>
    public static object Account { get { return Accounts[Avabel.Context.AlvotoAuthService.garnorexID]; } }

    public static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

    /// <summary>Changes the server stand-in's state under its lock, so that no request in flight reads it meanwhile.</summary>
    public static void Locked(Action change) { lock (Field(State, "gate")) change(); }

    /// <summary>Switches the server stand-in's login bonus campaign (off unless the server starts with it).</summary>
    public static void LoginBonusCampaign(bool on) { State.GetType().GetField("loginBonusCampaign").SetValue(State, on); }

    /// <summary>Runs frames until done holds; fails after maxFrames. Frames run ten times faster than on a device;
    /// some of the game's network waits count game time, so each frame still leaves the server's threads a moment.
    /// On a loaded machine the frames past maxFrames go on, slower, until as many times 20 ms have passed.</summary>
    public static void Until(Func<bool> done, int maxFrames, string what)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < maxFrames * 20L; i++)
        {
            if (done()) return;
            EngineLoop.Frame();
            Thread.Sleep(i < maxFrames ? 3 : 15);
        }
        Assert.True(done(), "not reached in " + maxFrames + " frames: " + what + "; scene " + EngineLoop.ActiveScene + " shows:\n" + string.Join("\n", EngineLoop.ListOpen()) + "\nsaying:\n" + Screen());
    }

    /// <summary>Runs frames until the active object (or for "Window/Method", the window) is there and has
    /// opened, then taps it as the host does. The frames of the opening leave the server's threads a moment each,
    /// as Until's do: a window that wires its buttons on the server's replies has them before the tap.</summary>
    public static void Tap(string path, int maxFrames = 600)
    {
        string owner = path.Substring(0, Math.Max(0, path.LastIndexOf('/')));
        Until(() => EngineLoop.FindActive(path) != null || EngineLoop.FindActive(owner) != null, maxFrames, path);
        Frames(15);
        Assert.True(Program.Tap(path), path);
        EngineLoop.Frames(3);
    }

    /// <summary>Runs n frames, each leaving the server's threads a moment, as Until's frames do.</summary>
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Frame();
            Thread.Sleep(3);
        }
    }

    /// <summary>Runs frames until the field's NPC of that name is shown, then taps it as the host does.</summary>
    public static void TapNpc(string name)
    {
        Until(() => EngineLoop.FindActive("NPC" + name) is GameObject npc && npc.GetComponents<NPCController>()[0].IsForceDisp, 300, "NPC " + name + " shown");
        Tap("NPC" + name);
    }

    /// <summary>Boots and goes through the version notice and the account screen to the terms of use.</summary>
    public static void ToTerms()
    {
        Boot();
        Tap("UI Root (2D)/OkWindow/Button");
        Tap("InheritingMainWindow/OnCloseButton");
        Until(() => EngineLoop.FindActive("YesNoCancelDialog/_yesButton") != null, 3000, "terms of use");
    }

    /// <summary>Boots, agrees to the terms, skips the opening and closes character creation's first-time help.</summary>
    public static void ToCreation()
    {
        ToTerms();
        Tap("YesNoCancelDialog/_yesButton");
        Tap("DirectionSkipPanel/_skipButton");
        Tap("UI Root (2D)/OKWindow/OKButton");
    }

    /// <summary>Boots with a new account that gets a character named name, then starts again on the same device,
    /// which goes past the terms and the opening to the title.</summary>
    public static void ToTitle(string name)
    {
        ToTerms();
        Run(NetManager.inst, Made(name));
        Tap("YesNoCancelDialog/_yesButton");
        Tap("DirectionSkipPanel/_skipButton");
        Until(() => EngineLoop.ActiveScene == "SceneCharaMaking", 600, "character creation");
        PlayerPrefs.Save();
        Boot(Folder);
        Tap("UI Root (2D)/OkWindow/Button");
        Tap("DirectionSkipPanel/_skipButton", 3000);
        Until(() => EngineLoop.ActiveScene == "SceneTitle", 600, "title");
    }

    /// <summary>Boots with a new account, makes a character named name at character creation, logs it in from
    /// selection through the channel choice, leaves the tutorial and waits for the field's main UI, as the README's start does.</summary>
    public static void ToField(string name)
    {
        LogIn(name);
        LeaveTutorial();
        Until(() => UIManager.inst != null && UIManager.inst.mainUI != null && MainUIShowsField(), 3000, "field");
    }

    /// <summary>Boots with a new account, makes a character named name at character creation and logs it in from
    /// selection through the channel choice.</summary>
    public static void LogIn(string name)
    {
        ToCreation();
        var creation = UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>();
        Until(() => !creation.IsAvatarUpdating, 300, "preview dressed");
        Tap("UI Root (2D)/CharacterCreateMainWindow/m_NameInput");
        Assert.True(EngineLoop.TypeText(name));
        Tap("UI Root (2D)/CharacterCreateMainWindow/m_CreateButton");
        Until(() => EngineLoop.ActiveScene == "SceneCharaSelect" && EngineLoop.FindActive("UI Root (2D)/CharacterSelectWindow/m_LoginButton") != null
            && Screen().Contains(name), 1200, "character selection lists " + name);
        Tap("UI Root (2D)/CharacterSelectWindow/m_LoginButton");
        Tap("UI Root (2D)/ChannelSelectWindow/OKButton");
    }

    /// <summary>A new character's first login enters the tutorial's map: past its first message, the character walks
    /// back into the map's gate and stops the tutorial there, which takes it to the starting town.</summary>
    static void LeaveTutorial()
    {
        Tap("PagedMessageWindow/_nextButton", 3000);
        Until(() => UIManager.MainUIVisible, 100, "the tutorial's controls");
        for (int i = 0; i < 30 && EngineLoop.FindActive("UI Root (2D)/YesNoWindow") == null; i++) EngineLoop.Hold("MainUI/_stick", 5, new Vector2(0, -100), () => EngineLoop.Frame());
        Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
    }

    static bool MainUIShowsField()
    {
        var field = EngineLoop.FindActive("UGUI(Clone)/_canvas/MainUI/MainUI/_fieldText/_fieldText");
        return field != null && Screen().Contains("Starting Town");
    }

    static IEnumerator Made(string name)
    {
        ChrAddResponsePacket made = null;
        yield return CommonApi.MakePlayerStart(r => made = r, name, 1, 2, 2, 1, 1, 1);
        Assert.NotNull(made);
    }

    /// <summary>The characters the server keeps for this device's account.</summary>
    public static IList Characters { get { return (IList)Field(Account, "characters"); } }

    /// <summary>How many of an item the bag of this device's first character holds, as the server keeps it.</summary>
    public static int BagCount(int itemNo)
    {
        int count = 0;
        Locked(() => count = ((IList)Field(Characters[0], "bag")).Cast<object>().Where(b => (int)Field(b, "itemNo") == itemNo).Sum(b => (int)Field(b, "itemCount")));
        return count;
    }

    /// <summary>Runs a coroutine of the game on one of its objects until it ends.</summary>
    public static void Run(MonoBehaviour owner, IEnumerator task, int maxFrames = 600)
    {
        bool done = false;
        owner.StartCoroutine(Ended(task, () => done = true));
        Until(() => done, maxFrames, task.ToString());
    }

    static IEnumerator Ended(IEnumerator task, Action done)
    {
        yield return task;
        done();
    }

    /// <summary>What the labels of the open objects say.</summary>
    public static string Screen()
    {
        var texts = EngineLoop.OpenObjects()
            .SelectMany(g => g.GetComponents<Component>())
            .Select(c => c.GetType().GetProperty("text", typeof(string))?.GetValue(c) as string);
        return string.Join("\n", texts.Where(t => !string.IsNullOrEmpty(t)));
    }
}
