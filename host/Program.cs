// The start: the engine's part only. Makes the run folder, registers the scene table (scene name -> the
// game's class that runs it), loads the start-up logo scene, runs frames and reads commands from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Help = "commands: tap NAME | hold N NAME | drag DX DY N NAME | type TEXT | key KEYCODE | wait N | list | quit";

    public static int Main(string[] args)
    {
        // The game is its Android build (its store and plug-ins are Android's): it runs as on an Android device.
        Application.platform = RuntimePlatform.Android;
        string runFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "run");
        string shipped = args.Length > 1 ? Path.GetFullPath(args[1]) : FindShipped();
        Directory.CreateDirectory(runFolder);
        EngineLoop.Init(runFolder, Path.Combine(shipped, "Resources"));
        Install(Path.Combine(shipped, "StreamingAssets"), Application.streamingAssetsPath);
        Pack(Path.Combine(shipped, "Resources", "data", "InternalRevisionInfo"), Path.Combine(runFolder, "Resources", "data", "InternalRevisionInfo.zip"));
        RegisterScenes();
        EngineLoop.LoadScene("GameLogoScene");
        Frames(1);
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim())) break;
        }
        return 0;
    }

    /// <summary>Each scene name the game loads, and the game's own classes that its scene holds.</summary>
    public static void RegisterScenes()
    {
        EngineLoop.RegisterScene("GameLogoScene", typeof(GameLogoScene), typeof(AtlasResourcesLoader));
        // The game system scene holds "GameSystem" (found as "GameSystem/..."), with the shortcuts that open its
        // start-up steps, the UI manager that InitGameSystem uses (UIManager.inst.CreateMainUI), and the player's
        // own character "GameSystem/MyPlayer" (found by name; InitGameSystem waits for PlayerController.inst).
        EngineLoop.RegisterScene("SceneInitGameSystem");
        EngineLoop.RegisterSceneObject("SceneInitGameSystem", "GameSystem", typeof(GameSystem), typeof(ShortCutManager));
        EngineLoop.RegisterSceneObject("SceneInitGameSystem", "GameSystem/MyPlayer", typeof(PlayerController), typeof(CharacterController), typeof(PlayerCamera));
        // PlayerController makes its FieldPlayer when it starts (a blank one would run a second, empty player)
        EngineLoop.LeaveEmpty("GameSystem/MyPlayer", "fieldPlayer");
        // the event controllers are there only while their event runs (the death dialog and the minimap ask)
        EngineLoop.LeaveEmpty("GameSystem", "battleRoyaleEventController", "asfGuildBattleEventController");
        EngineLoop.RegisterSceneObject("SceneInitGameSystem", "UIManager", typeof(UIManager));
        EngineLoop.RegisterScene("SceneTitle", typeof(TitleWindowExec));
        EngineLoop.RegisterScene("SceneCharaSelect", typeof(CharacterSelectWindowManager));
        EngineLoop.RegisterScene("SceneCharaMaking", typeof(CharacterCreateWindowManager));
        // Each of these scenes holds the UI kit's root, which the game finds by name.
        foreach (var scene in new[] { "GameLogoScene", "SceneTitle", "SceneCharaSelect", "SceneCharaMaking" })
        {
            EngineLoop.RegisterSceneObject(scene, "UI Root (2D)", typeof(UIRoot), typeof(UIPanel));
            EngineLoop.RegisterSceneObject(scene, "UI Root (2D)/Camera", typeof(Camera), typeof(UICamera));
        }
    }

    /// <summary>Runs one typed command; false ends the program.</summary>
    public static bool Run(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "": return true;
            case "quit": return false;
            case "tap":
                Console.WriteLine(Tap(arg) ? "tapped " + arg : "no active object " + arg);
                Frames(1);
                break;
            case "hold":
            case "drag":
                // hold N NAME: a finger on NAME for N frames; drag DX DY N NAME: moved DX, DY pixels meanwhile
                var words = arg.Split(' ', verb == "hold" ? 2 : 4);
                int at = words.Length - 2;
                var drag = verb == "drag" && words.Length == 4 && float.TryParse(words[0], out float dx) && float.TryParse(words[1], out float dy) ? new Vector2(dx, dy) : Vector2.zero;
                bool held = at >= 0 && int.TryParse(words[at], out int frames) && EngineLoop.Hold(words[at + 1], frames, drag, () => Frames(1));
                Console.WriteLine(held ? "held " + words[at + 1] : "no active object " + arg);
                break;
            case "type":
                Console.WriteLine(EngineLoop.TypeText(arg) ? "typed" : "nothing selected takes text");
                Frames(1);
                break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key)) { EngineLoop.PressKey(key); Frames(2); }
                else Console.WriteLine("no key " + arg);
                break;
            case "wait":
                Frames(int.TryParse(arg, out int n) ? n : 1);
                break;
            case "list":
                Console.WriteLine("scene: " + EngineLoop.ActiveScene);
                // rows that share a path are told apart as PATH#N, so each shows its own label
                var rows = new System.Collections.Generic.Dictionary<string, int>();
                foreach (var path in EngineLoop.ListOpen())
                {
                    rows.TryGetValue(path, out int row);
                    rows[path] = ++row;
                    Console.WriteLine("  " + path + TextOf(path + "#" + row));
                }
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
        if (Application.isQuitting) return false;
        return true;
    }

    /// <summary>A tap of the named object. A character in the field (an NPC, a monster, another player) is
    /// tapped as a finger would, by touching the screen where the camera shows it; anything else is the
    /// engine's tap of a UI object.</summary>
    public static bool Tap(string name)
    {
        var go = EngineLoop.FindActive(name);
        if (go != null && go.GetComponents<FieldPlayerController>().Length > 0 && Camera.main != null)
        {
            EngineLoop.TouchScreen(Camera.main.WorldToScreenPoint(go.transform.position));
            return true;
        }
        return EngineLoop.Tap(name);
    }

    /// <summary>What a label on the object shows, so that a person can read the screen.</summary>
    static string TextOf(string path)
    {
        var go = EngineLoop.FindActive(path);
        if (go == null) return "";
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled) continue; // a label switched off shows nothing
            var text = c.GetType().GetProperty("text", typeof(string));
            string value = text == null ? null : text.GetValue(c) as string;
            if (!string.IsNullOrEmpty(value)) return "  \"" + value.Replace("\n", " ") + "\"";
        }
        return "";
    }

    /// <summary>Runs frames no faster than the frame step in wall-clock time, so that the server's
    /// replies arrive within the game's own time-outs, as on a device.</summary>
    public static void Frames(int n)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 1; i <= n; i++)
        {
            EngineLoop.Frame();
            int ahead = (int)(i * EngineLoop.FrameStep * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) System.Threading.Thread.Sleep(ahead);
        }
    }

    /// <summary>The files that ship with the game (its Resources and StreamingAssets folders).</summary>
    static string FindShipped()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "game", "resources");
            if (Directory.Exists(candidate)) return candidate;
        }
        throw new DirectoryNotFoundException("game/resources");
    }

    /// <summary>Installs the shipped StreamingAssets into the run folder, as installing the app does. The data
    /// and text tables and the asset bundles' revision list ship as plain files; the game reads them as archives
    /// (xml/dat.zip, xml/multilingual_XX.zip, assets/RevisionInfo.zip).</summary>
    static void Install(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
        foreach (var folder in Directory.GetDirectories(Path.Combine(to, "xml")).Concat(Directory.GetDirectories(Path.Combine(to, "assets"))))
        {
            string name = Path.GetFileName(folder);
            if (name != "dat" && name != "RevisionInfo" && !name.StartsWith("multilingual_")) continue;
            Pack(folder, folder + ".zip");
        }
    }

    /// <summary>Packs a shipped folder of plain files into the archive the game reads (the app's own resources
    /// hold the internal revision list as data/InternalRevisionInfo.zip).</summary>
    static void Pack(string folder, string zip)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(zip));
        File.Delete(zip);
        System.IO.Compression.ZipFile.CreateFromDirectory(folder, zip);
    }
}
