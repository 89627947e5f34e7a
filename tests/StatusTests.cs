/*
 * Checks the status, profile and status-effect windows opened from the main menu, reading their
 * labels by path. It compares them with the character's growth record in the server state. Growth
 * finds the single character's entry in the growths dictionary by its no. The tests change that
 * entry under GameStart.Locked before opening a window.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The status screen, the profile and the status effects of the main menu, read from the server's answers.
public class StatusTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";

    /// <summary>
    /// Single requires exactly one character; the record is keyed by that character's no field.
    /// </summary>
    static object Growth
    {
        get
        {
            var character = GameStart.Characters.Cast<object>().Single();
            return ((IDictionary)GameStart.Field(GameStart.State, "growths"))[GameStart.Field(character, "no")];
        }
    }

    /// <summary>
    /// Returns null for an inactive path, so Until predicates can poll before the window exists.
    /// </summary>
    static string Label(string path)
    {
        var label = EngineLoop.FindActive(path);
        return label != null ? label.GetComponent<UILabel>().text : null;
    }

    [Fact]
    public void StatusShowsTheServersStatsAndSimulatesPointsSpreadWithoutSpendingThem()
    {
        GameStart.ToField("Vera");
        GameStart.Tap(Menu + "OnStatus");
        const string Main = "UI Root (2D)/StatusMainWindow/";
        GameStart.Until(() => Label(Main + "m_StatusPtLabel/m_StatusPtLabel") == "10", 300, "status points");
        Assert.Equal("STR 5\nVIT 5\nINT 5\nDEX 5\nMEN 5", Label(Main + "m_StatusLabel/m_StatusLabel"));

        GameStart.Tap(Main + "m_StatusUpButton");
        const string Up = "UI Root (2D)/StatusUpWindow/";
        GameStart.Tap(Up + "m_StrBar/m_PlusButton");
        GameStart.Tap(Up + "m_StrBar/m_PlusButton");
        GameStart.Tap(Up + "m_MenBar/m_PlusButton");
        GameStart.Tap(Up + "m_StrBar/m_MinusButton");
        // Two STR, one MEN and one STR taken back spend 2 points: 10 - 2 = 8.
        Assert.Equal("8", Label(Up + "m_StatusPtLabel/m_StatusPtLabel"));
        GameStart.Tap(Up + "m_DecideButton");
        GameStart.Until(() => EngineLoop.FindActive(Main + "m_StatusLabel") != null && Label(Main + "m_StatusLabel/m_StatusLabel").StartsWith("STR 6"), 300, "simulated");
        Assert.Equal("STR 6\nVIT 5\nINT 5\nDEX 5\nMEN 6", Label(Main + "m_StatusLabel/m_StatusLabel"));
        Assert.Equal("8", Label(Main + "m_StatusPtLabel/m_StatusPtLabel"));
        // The server still has 10 points, so deciding only simulates the spread and spends
        // nothing.
        Assert.Equal((short)10, GameStart.Field(Growth, "statPt"));

        GameStart.Tap(Main + "m_CloseButton");
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType<StatusWindowManager>() == null, 100, "closed");
        Assert.True(UIManager.MainUIVisible);
    }

    [Fact]
    public void ProfileShowsTheCharacterAndKeepsItsIntroduction()
    {
        GameStart.ToField("Wren");
        GameStart.Tap(Menu + "OnProfile");
        const string Window = "UI Root (2D)/ProfileWindow/";
        GameStart.Until(() => Label(Window + "m_JobLabels/input/input") == "Novice", 300, "profile");
        Assert.Equal("Wren", Label(Window + "m_NameLabels/input/input"));
        Assert.Equal("1", Label(Window + "m_BaseLvLabels/input/input"));
        Assert.Equal("No guild", Label(Window + "m_GuildLabels/input/input"));
        // The tap message shows while the introduction is empty and is gone once it is saved.
        Assert.NotNull(EngineLoop.FindActive(Window + "m_TapMessage"));

        GameStart.Tap(Window + "m_IntroductionInput");
        // The double space is typed on purpose; it must survive saving.
        Assert.True(EngineLoop.TypeText("Hello  there"));
        GameStart.Tap(Window + "CloseButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/ProfileWindow") == null, 300, "saved and closed");
        // the window takes the spaces as typed and the server keeps it
        Assert.Equal("Hello  there", GameStart.Field(Growth, "profile"));

        GameStart.Tap(Menu + "OnProfile");
        GameStart.Until(() => EngineLoop.FindActive(Window + "m_IntroductionLabel") != null && Label(Window + "m_IntroductionLabel") == "Hello  there", 300, "introduction again");
        Assert.Null(EngineLoop.FindActive(Window + "m_TapMessage"));

        // the former names (a rename at character selection keeps them) are listed from the profile
        GameStart.Locked(() => ((System.Collections.Generic.List<string>)GameStart.Field(Growth, "oldNames")).AddRange(new[] { "Ren", "Wenna" }));
        GameStart.Tap(Window + "NameChangeHistoryButton");
        // The former names are shown one per line in an OK window.
        GameStart.Until(() => GameStart.Screen().Contains("Ren\nWenna"), 300, "the former names");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive(Window + "m_IntroductionLabel") != null, 300, "the profile again");
    }

    [Fact]
    public void StatusEffectsListTheRunningBuffsWithTheirTimeLeft()
    {
        GameStart.ToField("Xia");
        var buffs = (IList)GameStart.Field(Growth, "buffs");
        // Builds an element of the buffs list's own element type by reflection.
        var buff = Activator.CreateInstance(buffs.GetType().GetGenericArguments()[0]);
        // Started 15 s into a 60 s buff, this one has 45 s left, which the bar shows as 1 min.
        foreach (var (field, value) in new (string, object)[] { ("id", 40010), ("seconds", 60), ("start", DateTime.Now.AddSeconds(-15)) })
            buff.GetType().GetField(field).SetValue(buff, value);
        var over = Activator.CreateInstance(buff.GetType());
        // Started 61 s ago, this 60 s buff has already run out.
        foreach (var (field, value) in new (string, object)[] { ("id", 40010), ("seconds", 60), ("start", DateTime.Now.AddSeconds(-61)) })
            over.GetType().GetField(field).SetValue(over, value);
        GameStart.Locked(() => { buffs.Add(buff); buffs.Add(over); });

        GameStart.Tap(Menu + "OnStatusEffect");
        // the total first, then the running buff (the one that ran out is gone)
        GameStart.Until(() => UnityEngine.Object.FindObjectsOfType<MyPageStatusEffectBar>().Count(b => b.gameObject.activeSelf) == 2, 300, "bars");
        // Waits a few more frames so the bars are filled before being read.
        EngineLoop.Frames(30);
        var bars = UnityEngine.Object.FindObjectsOfType<MyPageStatusEffectBar>().Where(b => b.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, false }, bars.Select(b => b.isTotal));
        var bar = bars[1];
        // The bar is clicked through the OnClick message to open its effect.
        bar.gameObject.SendMessage("OnClick");
        EngineLoop.Frames(5);
        var effect = UnityEngine.Object.FindObjectsOfType<MyPageBuffEffectBar>().Single(b => b.gameObject.activeInHierarchy);
        var labels = effect.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        Assert.Equal(new[] { "SKILLBOOST_CATTLEYA 20", "1 min" }, labels);
        // The run-out buff is also removed from the server record, leaving one.
        Assert.Single(buffs);

        GameStart.Tap("MyPageStatusEffectWindow/ButtonClose");
        GameStart.Until(() => UnityEngine.Object.FindObjectOfType<MyPageStatusEffectWindow>() == null, 100, "closed");
        Assert.True(UIManager.MainUIVisible);
    }
}
