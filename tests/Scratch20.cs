using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch20
{
    readonly ITestOutputHelper o;
    public Scratch20(ITestOutputHelper o) { this.o = o; }
    void Show(string what, string under = "UI Root (2D)/") { o.WriteLine("=== " + what + "\n" + string.Join("\n", EngineLoop.ListOpen().Where(p => p.StartsWith(under) && !p.EndsWith("mFont") && !p.EndsWith("mAtlas") && !p.EndsWith("Label")))); }
    void Tap(string p, int f = 100) { GameStart.Tap(p); EngineLoop.Frames(f); }

    [Fact]
    public void Try()
    {
        GameStart.ToCreation();
        var creation = UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>();
        GameStart.Until(() => creation != null && !creation.IsAvatarUpdating, 300, "preview dressed");
        GameStart.Tap("UI Root (2D)/CharacterCreateMainWindow/m_NameInput");
        EngineLoop.TypeText("Moe");
        GameStart.Tap("UI Root (2D)/CharacterCreateMainWindow/m_CreateButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/CharacterSelectWindow/m_LoginButton") != null, 1200, "sel");
        EngineLoop.Frames(30);
        Tap("UI Root (2D)/CharacterSelectWindow/m_RenameButton", 30);
        Show("rename", "UI Root (2D)/N");
    }
}
