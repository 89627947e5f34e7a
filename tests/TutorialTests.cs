using System.Linq;
using UnityEngine;
using Xunit;

// A new character's first login enters the tutorial's map (the training grounds), whose explanations,
// battle and exit run there; a fall in its battle offers the retry.
public class TutorialTests
{
    const string Next = "TutorialPagedMessageWindow/_nextButton";

    static bool Cleared()
    {
        var records = GameStart.State.GetType().GetMethod("RecordsOf", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(GameStart.State, new[] { GameStart.Characters[0] });
        return (bool)GameStart.Field(records, "tutorialCleared");
    }

    /// <summary>Walks up to the tutorial's monster and hits it until the battle ends: the monster falls (the exit's question
    /// shows) or the character does (it enters the map again at once).</summary>
    static void Fight()
    {
        GameStart.Until(() => SceneManager.mobManager.Any(), 300, "the tutorial's monster");
        EngineLoop.Hold("MainUI/_stick", 20, new Vector2(0, 100), () => EngineLoop.Frame());
        for (int i = 0; i < 15 && TutorialManager.inst && TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.BATTLE; i++)
        {
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frame());
            EngineLoop.Frames(30);
        }
    }

    [Fact]
    public void ANewCharactersTutorialExplainsFightsAndLeavesForItsHomeWhereTheNextLoginGoes()
    {
        GameStart.LogIn("Tuva");
        GameStart.Until(() => GameStart.Screen().Contains("Welcome to the Training Grounds!"), 3000, "the first message");
        Assert.Equal(NetManager.tutorialMapNo, NetManager.inst.channelFieldNo);
        Assert.False(NetManager.inst.isCompleteTutorial);
        GameStart.Tap("PagedMessageWindow/_nextButton");
        GameStart.Tap(Next);
        GameStart.Tap("TutorialSkipWindow/m_ListenButton");
        // the control explanations, one a step: move, attack, the shortcuts and their end (two pages)
        foreach (var said in new[] { "Move with the stick", "Attack with the skill buttons", "The shortcut bar", "That is all for the controls" })
        {
            GameStart.Until(() => GameStart.Screen().Contains(said), 300, said);
            GameStart.Tap(Next);
        }
        Fight();
        Assert.Equal(TutorialManager.TutorialProgress.TUTORIAL_END, TutorialManager.inst.m_Progress);
        Assert.Contains("Set out for the Starting Town?", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Starting Town") && TutorialManager.inst == null, 1200, "the starting town");
        Assert.True(Cleared());
        Assert.Equal(1, NetManager.inst.homeFieldNo);
        // the next start on this device logs the character in at home, past the tutorial
        PlayerPrefs.Save();
        GameStart.Boot(GameStart.Folder);
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Tap("DirectionSkipPanel/_skipButton", 3000);
        GameStart.Tap("PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/GameStartButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/CharacterSelectWindow/m_LoginButton") != null && GameStart.Screen().Contains("Tuva"), 1200, "Tuva to log in");
        GameStart.Tap("UI Root (2D)/CharacterSelectWindow/m_LoginButton");
        GameStart.Tap("UI Root (2D)/ChannelSelectWindow/OKButton");
        GameStart.Until(() => NetManager.inst.isCompleteTutorial && GameStart.Screen().Contains("Starting Town"), 3000, "home");
        Assert.Null(TutorialManager.inst);
    }

    [Fact]
    public void AFallInTheBattleReturnsToTheMapsCenterAndTheRetrysEasyMonsterIsDefeated()
    {
        GameStart.LogIn("Tamsin");
        GameStart.Tap("PagedMessageWindow/_nextButton", 3000);
        GameStart.Tap(Next);
        // declining the explanations, and then the move to the lobby, leaves the battle
        GameStart.Tap("TutorialSkipWindow/m_SkipButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_NoButtonLabel");
        var me = GameStart.Characters[0];
        GameStart.Locked(() => me.GetType().GetField("hp").SetValue(me, 10));
        Fight();
        // the fall: in the map again, standing, the retry is offered: the easy monster takes its place
        GameStart.Tap("UI Root (2D)/TutorialBattleRetryWindow/EasyTryButton", 1200);
        Assert.False(PlayerController.inst.IsDead);
        GameStart.Until(() => SceneManager.mobManager.Any(m => m.fieldPlayer.playerName == "Training Slime"), 300, "the easy monster");
        Fight();
        Assert.Equal(TutorialManager.TutorialProgress.TUTORIAL_END, TutorialManager.inst.m_Progress);
        Assert.Contains("Set out for the Starting Town?", GameStart.Screen());
    }
}
