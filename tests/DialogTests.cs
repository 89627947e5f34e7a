/*
 * Builds each common dialog in a fresh engine world and checks tap timing, background behaviour by
 * type, which panel the back key reaches, and the safe rectangle at a smaller render size.
 * NewWorld reinitialises the engine in a temporary folder and clears CanvasManager's static
 * instance, so each test's dialogs get a new canvas manager.
 */
using System.IO;
using System.Reflection;
using UGUI;
using UnityEngine;
using Xunit;

// The common dialogs on the canvas layers, answered by taps and the back key.
public class DialogTests
{
    static void NewWorld()
    {
        EngineLoop.Init(Path.Combine(Path.GetTempPath(), "game-tests-dialog"), null);
        // The canvas manager lives for the whole run in the game; a new world needs a new one.
        typeof(CanvasManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void YesNoDialogTakesTapsOnlyOnceOpenAndGivesTheAnswer()
    {
        NewWorld();
        int answers = 0;
        bool answer = true;
        var dialog = YesNoDialog.Create(yes => { answers++; answer = yes; }, "title", "message");
        // A tap right after Create is not answered, since the dialog has not finished opening.
        EngineLoop.Tap("_noButton");
        Assert.Equal(0, answers);
        EngineLoop.Frames(10);
        // After ten frames the no button accepts the tap.
        Assert.True(EngineLoop.Tap("_noButton"));
        // A yes tap after the answer adds no second answer, so answers stays 1 and answer stays
        // false.
        EngineLoop.Tap("_yesButton");
        EngineLoop.Frames(10);
        Assert.Equal(1, answers);
        Assert.False(answer);
        // dialog == null uses Unity's object equality, which is true once the dialog has been
        // destroyed.
        Assert.True(dialog == null);
    }

    [Fact]
    public void BackgroundTypeDecidesWhetherTheBackgroundCancels()
    {
        NewWorld();
        var results = new System.Collections.Generic.List<YesNoCancelDialog.Result>();
        // With the default background type, tapping the background answers Cancel.
        var blur = YesNoCancelDialog.Create(results.Add, "title", "message");
        EngineLoop.Frames(10);
        EngineLoop.Tap("_backgroundButton");
        EngineLoop.Frames(10);
        Assert.Equal(new[] { YesNoCancelDialog.Result.Cancel }, results);

        // A Tint background takes the tap without answering, so results keeps one entry.
        YesNoCancelDialog.Create(results.Add, "", "message", YesNoCancelDialog.Result.Cancel, DialogBase.BackgroundType.Tint);
        EngineLoop.Frames(10);
        EngineLoop.Tap("_backgroundButton");
        EngineLoop.Frames(10);
        Assert.Single(results);

        // With BackgroundType.None no background button is made.
        var none = OkDialog.Create(null, "title", "message", DialogBase.BackgroundType.None);
        EngineLoop.Frames(10);
        Assert.Null(EngineLoop.FindActive(none.name + "/_backgroundButton"));
    }

    [Fact]
    public void BackKeyGoesToTheFrontPanelOnly()
    {
        NewWorld();
        bool? ok = null, yesNo = null;
        OkDialog.Create(r => ok = r, "title", "first");
        YesNoDialog.Create(r => yesNo = r, "second");
        EngineLoop.Frames(10);
        // Escape answers only the front YesNo dialog, with false, and the Ok dialog behind it
        // stays open.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Frames(10);
        Assert.False(yesNo);
        Assert.Null(ok);

        // With the loading window in front, the back key reaches neither dialog.
        var loading = LoadingWindow.Create();
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Frames(10);
        Assert.Null(ok);

        // Destroy takes effect after a frame; then Escape reaches the Ok dialog, which answers
        // true.
        Object.Destroy(loading.gameObject);
        EngineLoop.Frames(1);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Frames(10);
        Assert.True(ok);
    }

    [Fact]
    public void SafeRectFillsTheScreenAtASmallerRenderSize()
    {
        NewWorld();
        try
        {
            // At the SMALL render size, a full-screen panel's anchors still span 0 to 1.
            ScreenResolution.SetResolution(ScreenResolution.ScreenSizeType.SMALL);
            var panel = new GameObject("panel");
            var rect = panel.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            panel.AddComponent<SafeRect>();
            Assert.Equal(0f, rect.anchorMin.x, 3);
            Assert.Equal(1f, rect.anchorMax.x, 3);
            Assert.Equal(1f, rect.anchorMax.y, 3);
        }
        finally
        {
            // The resolution is set back to LARGE even if an assertion fails.
            ScreenResolution.SetResolution(ScreenResolution.ScreenSizeType.LARGE);
        }
    }
}
