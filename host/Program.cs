// The start: the engine's part only. Makes the run folder, registers the scene table (scene name -> the
// game's class that runs it), loads the start-up logo scene, runs frames and reads commands from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    const string Help = "commands: tap NAME | type TEXT | key KEYCODE | wait N | list | quit";

    public static int Main(string[] args)
    {
        string runFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "run");
        string resourceFolder = args.Length > 1 ? Path.GetFullPath(args[1]) : FindResources();
        Directory.CreateDirectory(runFolder);
        EngineLoop.Init(runFolder, resourceFolder);
        RegisterScenes();
        EngineLoop.LoadScene("GameLogoScene");
        EngineLoop.Frame();
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim())) break;
        }
        return 0;
    }

    /// <summary>Each scene name the game loads, and the game's own class that runs that scene.</summary>
    public static void RegisterScenes()
    {
        EngineLoop.RegisterScene("GameLogoScene", typeof(GameLogoScene));
        EngineLoop.RegisterScene("SceneTitle", typeof(TitleWindowExec));
        EngineLoop.RegisterScene("SceneCharaSelect", typeof(CharacterSelectWindowManager));
        EngineLoop.RegisterScene("SceneCharaMaking", typeof(CharacterCreateWindowManager));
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
                Console.WriteLine(EngineLoop.Tap(arg) ? "tapped " + arg : "no active object " + arg);
                EngineLoop.Frame();
                break;
            case "type":
                Console.WriteLine(EngineLoop.TypeText(arg) ? "typed" : "nothing selected takes text");
                EngineLoop.Frame();
                break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key)) { EngineLoop.PressKey(key); EngineLoop.Frames(2); }
                else Console.WriteLine("no key " + arg);
                break;
            case "wait":
                EngineLoop.Frames(int.TryParse(arg, out int n) ? n : 1);
                break;
            case "list":
                Console.WriteLine("scene: " + EngineLoop.ActiveScene);
                foreach (var path in EngineLoop.ListOpen()) Console.WriteLine("  " + path);
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
        if (Application.isQuitting) return false;
        return true;
    }

    static string FindResources()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "002_GuildRoom", "Resources");
            if (Directory.Exists(candidate)) return candidate;
        }
        return null;
    }
}
