using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 23: the job NPC (npcType 8) — the first job change, the job menu's re-change and resets, the second job
// change with its unlock materials — and the refusals the job windows rest on.
public class JobTests
{
    const string Yes = "UI Root (2D)/YesNoWindow/m_YesButtonLabel";

    static object Character { get { return GameStart.Characters.Cast<object>().Single(); } }

    static object Growth { get { return ((IDictionary)GameStart.Field(GameStart.State, "growths"))[GameStart.Field(Character, "no")]; } }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field).SetValue(o, value);
    }

    /// <summary>Taps the job NPC and reads its greeting.</summary>
    static void Talk()
    {
        GameStart.TapNpc("Job Master");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
    }

    static string Message()
    {
        GameStart.Until(() => EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null, 300, "the NPC's message");
        EngineLoop.Frames(5);
        return Object.FindObjectOfType<UGUI.PagedMessageWindow>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Last();
    }

    static void Next()
    {
        GameStart.Tap("PagedMessageWindow/_nextButton");
    }

    static string[] Jobs()
    {
        GameStart.Until(() => EngineLoop.FindActive("JobChangeWindow(Clone)/m_SelectPanel/m_Grid") != null, 300, "the job change window");
        EngineLoop.Frames(5);
        return Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy && l.transform.parent.name == "m_Grid" && l.transform.parent.parent.name == "m_SelectPanel").Select(l => l.text).ToArray();
    }

    static void Finished()
    {
        GameStart.Until(() => JobWindowManager.instance == null, 600, "the job NPC done");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "main UI back");
    }

    [Fact]
    public void NoviceTakesAFirstJobAtTheJobNpcAndGetsItsSkills()
    {
        GameStart.ToField("Yuki");
        Talk();
        Assert.Equal("Every adventurer finds their way. Which will yours be?", Message());
        Next();
        Assert.Equal(new[] { "Swordsman", "Mage" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Tap(Yes);
        Assert.Contains("Swordsman", Message());
        Next();
        Finished();
        Assert.Equal(2, GameStart.Field(Character, "jobNo"));

        // the skill menu now holds the swordsman's tree
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnSkill");
        GameStart.Until(() => Object.FindObjectsOfType<SkillItemBar>().Any(b => b.gameObject.activeInHierarchy && b.Element.japanese_name == "Slash"), 300, "Slash listed");
        Assert.Equal(2, PlayerController.inst.playerStatus.featureNo);
    }

    [Fact]
    public void FirstJobIsChangedAgainWhileTheLevelAllowsGivingBackItsSkillsAndOpensTheSecondJobWithItsMaterials()
    {
        GameStart.ToField("Zane");
        Set(Character, "jobNo", 2);
        var growth = Growth;
        ((System.Collections.Generic.HashSet<int>)GameStart.Field(growth, "learned")).Add(40011);
        Set(growth, "jobExp", 40);
        // a level-1 swordsman gets the job menu: its re-change lists the other first job
        Talk();
        Next();
        GameStart.Tap("JObMenuWindow/JobChangeButton");
        GameStart.Tap(Yes);
        Assert.Equal(new[] { "Mage" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Tap(Yes);
        Assert.Contains("Mage", Message());
        Next();
        Finished();
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));
        Assert.Equal(50, GameStart.Field(growth, "jobExp"));
        Assert.Empty((IEnumerable)GameStart.Field(growth, "learned"));

        // at level 40 the mage is past the re-change and short of the second job: the NPC only says so
        Set(Character, "level", (short)40);
        Talk();
        Assert.Equal("Come back when you are stronger.", Message());
        Next();
        Finished();
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));

        // at level 50 the mage opens its way on with 20 JEXP
        Set(Character, "level", (short)50);
        Talk();
        Assert.Equal("Your way on is still closed.", Message());
        Next();
        GameStart.Tap("YesNoWindowWithFrame/m_YesButtonLabel");
        GameStart.Tap("OKWindowWithFrame/OKButton");
        Finished();
        Assert.Equal(30, GameStart.Field(growth, "jobExp"));
        // then the wizard wants its materials: without them the unlock is refused, with them the mage becomes one
        Talk();
        Assert.Equal("The way on is open to you.", Message());
        Next();
        Assert.Equal(new[] { "Wizard" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Tap("SecondJobChangeUnlockMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("The materials are not enough."), 300, "unlock refused");
        GameStart.Tap("OKWindow/OKButton");
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));
        CommonApi.CheatGetItem(40004, 2);
        GameStart.Until(() => ((IList)GameStart.Field(Character, "bag")).Count == 1, 100, "the tomes");
        GameStart.Tap("SecondJobChangeUnlockMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Wizard is unlocked."), 300, "unlocked");
        GameStart.Tap("OKWindow/OKButton");
        Finished();
        Assert.Equal(6, GameStart.Field(Character, "jobNo"));
        Assert.Empty((IList)GameStart.Field(Character, "bag"));
    }
}
