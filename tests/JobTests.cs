/*
 * Drives the game client through the job NPCs and the rebirth priest by tapping named UI paths,
 * then checks the shared game state and the client's player status. Each test first enters the
 * field with one named character. Most tests then set its job, level, learned skills, status
 * points or job EXP by reflection, and give items through CommonApi cheats where needed. Around
 * one NPC visit the helpers run in order: Talk opens the greeting, Message waits for the paged
 * text, Next pages on, Jobs reads the offered jobs, and Finished waits for the job windows to
 * close and the main UI to return.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The job NPC (npcType 8) — the first job change, the job menu's re-change and resets, the second job
// change with its unlock materials or stone — and the refusals the job windows rest on.
public class JobTests
{
    /// <summary>
    /// Yes button of the plain yes/no confirm; the framed yes/no used for the way-on payment is
    /// tapped by its own path.
    /// </summary>
    const string Yes = "UI Root (2D)/YesNoWindow/m_YesButtonLabel";

    /// <summary>
    /// Single throws unless exactly one character exists, so each test must run with only the
    /// character that ToField entered.
    /// </summary>
    static object Character { get { return GameStart.Characters.Cast<object>().Single(); } }

    /// <summary>
    /// Looks up this character's growth record in the state's growths dictionary, keyed by the
    /// character's no field.
    /// </summary>
    static object Growth { get { return ((IDictionary)GameStart.Field(GameStart.State, "growths"))[GameStart.Field(Character, "no")]; } }

    static void Set(object o, string field, object value)
    {
        // GetField finds only public fields by name and returns null for a missing one, which then
        // throws here; SetValue also throws on a type mismatch, hence the (short) casts for level,
        // str and statPt.
        o.GetType().GetField(field).SetValue(o, value);
    }

    /// <summary>Taps the job NPC and reads its greeting.</summary>
    static void Talk()
    {
        GameStart.TapNpc("Job Master");
        // Dismisses the OK window that tapping the NPC raises; the paged message read by Message
        // follows it.
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
    }

    static string Message()
    {
        // Waits until the paged window's next button is active, then gives the texts five frames
        // before reading.
        GameStart.Until(() => EngineLoop.FindActive("PagedMessageWindow/_nextButton") != null, 300, "the NPC's message");
        EngineLoop.Frames(5);
        // Only the last Text component under the window is returned; earlier ones are not checked.
        return Object.FindObjectOfType<UGUI.PagedMessageWindow>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Last();
    }

    static void Next()
    {
        GameStart.Tap("PagedMessageWindow/_nextButton");
    }

    static string[] Jobs()
    {
        // Waits for the grid, five frames, then keeps only active labels whose parent is m_Grid
        // under m_SelectPanel, in the order FindObjectsOfType yields them.
        GameStart.Until(() => EngineLoop.FindActive("JobChangeWindow(Clone)/m_SelectPanel/m_Grid") != null, 300, "the job change window");
        EngineLoop.Frames(5);
        return Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy && l.transform.parent.name == "m_Grid" && l.transform.parent.parent.name == "m_SelectPanel").Select(l => l.text).ToArray();
    }

    static void Finished()
    {
        // The job window manager must be gone first, with the longer wait; only then is the main
        // UI expected visible again.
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
        // A fresh character is offered both first jobs, Swordsman listed first.
        Assert.Equal(new[] { "Swordsman", "Mage" }, Jobs());
        // OK is tapped with no job picked; the message and job number show that the first listed
        // job, Swordsman, is the one taken.
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Tap(Yes);
        Assert.Contains("Swordsman", Message());
        Next();
        Finished();
        // Swordsman is jobNo 2 in the shared state; the client's featureNo is checked to match
        // below.
        Assert.Equal(2, GameStart.Field(Character, "jobNo"));

        // the skill menu now holds the swordsman's tree
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnSkill");
        // Waits for an active skill bar named Slash, showing the skill list follows the new job.
        GameStart.Until(() => Object.FindObjectsOfType<SkillItemBar>().Any(b => b.gameObject.activeInHierarchy && b.Element.japanese_name == "Slash"), 300, "Slash listed");
        Assert.Equal(2, PlayerController.inst.playerStatus.featureNo);
    }

    [Fact]
    public void FirstJobIsChangedAgainWhileTheLevelAllowsGivingBackItsSkillsAndOpensTheSecondJobWithItsMaterials()
    {
        GameStart.ToField("Zane");
        // A swordsman (jobNo 2) with skill 40011 learned and 40 job EXP, set up without going
        // through the first change.
        Set(Character, "jobNo", 2);
        var growth = Growth;
        GameStart.Locked(() => ((System.Collections.Generic.HashSet<int>)GameStart.Field(growth, "learned")).Add(40011));
        Set(growth, "jobExp", 40);
        // a level-1 swordsman gets the job menu: its re-change lists the other first job
        Talk();
        Next();
        // The job menu's change button needs a confirm before the job list opens.
        GameStart.Tap("JObMenuWindow/JobChangeButton");
        GameStart.Tap(Yes);
        // The current job is left out, so only Mage remains.
        Assert.Equal(new[] { "Mage" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Tap(Yes);
        Assert.Contains("Mage", Message());
        Next();
        Finished();
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));
        // 40 becomes 50 while the learned set empties: here the re-change adds 10 to job EXP and
        // clears the one learned skill.
        Assert.Equal(50, GameStart.Field(growth, "jobExp"));
        Assert.Empty((IEnumerable)GameStart.Field(growth, "learned"));

        // at level 40 the mage is past the re-change and short of the second job: the NPC only says so
        Set(Character, "level", (short)40);
        Talk();
        Assert.Equal("Come back when you are stronger.", Message());
        Next();
        // The visit ends after the message alone, but Finished still has to see the job windows
        // close.
        Finished();
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));

        // at level 50 the mage opens its way on with 20 JEXP
        Set(Character, "level", (short)50);
        Talk();
        Assert.Equal("Your way on is still closed.", Message());
        Next();
        // The framed yes pays the 20 job EXP; the framed OK closes the result.
        GameStart.Tap("YesNoWindowWithFrame/m_YesButtonLabel");
        GameStart.Tap("OKWindowWithFrame/OKButton");
        Finished();
        // 50 minus the 20 paid leaves 30.
        Assert.Equal(30, GameStart.Field(growth, "jobExp"));
        // then the wizard wants its materials: without them OK is switched off and takes no tap, with them the mage becomes one
        ToWizardUnlock();
        GameStart.Tap("SecondJobChangeUnlockMenu/OKButton");
        // OK is disabled, so after 60 frames no shortage message is on screen and the job is still
        // Mage (3).
        GameStart.Frames(60);
        Assert.DoesNotContain("The materials are not enough.", GameStart.Screen());
        Assert.Equal(3, GameStart.Field(Character, "jobNo"));
        // without an unlock stone its button offers one from the paid shop; closed, the unlock menu is back
        GameStart.Tap("SecondJobChangeUnlockMenu/UnlockItemButton");
        // Waits for both the buy dialog object and the stone's name on screen.
        GameStart.Until(() => Object.FindObjectOfType<SecondJobChangeUnlockItemBuyDialog>() != null && GameStart.Screen().Contains("Unlock Stone"), 300, "the stone offered");
        GameStart.Tap("SecondJobChangeUnlockItemBuyDialog/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive("SecondJobChangeUnlockMenu/OKButton") != null, 300, "the unlock menu back");
        CommonApi.CheatGetItem(40004, 2);
        // The two tomes form one bag entry, so the count waited for is 1, not 2.
        GameStart.Until(() => ((IList)GameStart.Field(Character, "bag")).Count == 1, 100, "the tomes");
        // the menu counts the materials as it opens: back to the job list and into it again
        GameStart.Tap("SecondJobChangeUnlockMenu/CancelButton");
        Assert.Equal(new[] { "Wizard" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        GameStart.Until(() => GameStart.Screen().Contains("Unlock the job Wizard?"), 300, "the unlock menu loaded");
        GameStart.Tap("SecondJobChangeUnlockMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Wizard is unlocked."), 300, "unlocked");
        GameStart.Tap("OKWindow/OKButton");
        Finished();
        // Wizard is jobNo 6, and the spent materials leave the bag empty.
        Assert.Equal(6, GameStart.Field(Character, "jobNo"));
        Assert.Empty((IList)GameStart.Field(Character, "bag"));
    }

    [Fact]
    public void JobMenuResetsGiveBackTheSpentStatusPointsAndTheSkillsWithTheirShortcuts()
    {
        GameStart.ToField("Yves");
        Set(Character, "jobNo", 2);
        var growth = Growth;
        // A swordsman with str 8, 7 unspent status points, skill 40011 learned and 40 job EXP, all
        // edited inside one GameStart.Locked call.
        GameStart.Locked(() =>
        {
            Set(growth, "str", (short)8);
            Set(growth, "statPt", (short)7);
            ((System.Collections.Generic.HashSet<int>)GameStart.Field(growth, "learned")).Add(40011);
            Set(growth, "jobExp", 40);
        });
        // Puts skill 40011 on shortcut slot 0 so the skill reset can be seen clearing it.
        ShortCutManager.m_inst.ShortcutSave(new SkillShortcutData(new SkillInstance(GlobalResources.GLOBAL_RESOURCES.skillItemData.find(40011))), ShortcutKind.Skill, 0, "40011");

        Talk();
        Next();
        // Status reset: confirmed, then its result OK; the next Talk follows with no Finished
        // between.
        GameStart.Tap("JObMenuWindow/StatusResetButton");
        GameStart.Tap(Yes);
        GameStart.Tap("OKWindow/OKButton");
        // str falls from 8 to 5 and those 3 points return to statPt, 7 to 10.
        Assert.Equal((short)5, GameStart.Field(growth, "str"));
        Assert.Equal((short)10, GameStart.Field(growth, "statPt"));

        Talk();
        Next();
        GameStart.Tap("JObMenuWindow/SkillResetButton");
        GameStart.Tap(Yes);
        GameStart.Tap("OKWindow/OKButton");
        Finished();
        Assert.Empty((IEnumerable)GameStart.Field(growth, "learned"));
        // 40 to 50 as in the re-change, with the learned set emptied.
        Assert.Equal(50, GameStart.Field(growth, "jobExp"));
        // Slot 0 no longer holds a skill shortcut.
        Assert.NotEqual(ShortcutKind.Skill, ShortCutManager.m_inst.myCharaShortcut.shortcutData[0].kind);
    }

    /// <summary>The job NPC's way on for a mage: the wizard's unlock menu.</summary>
    static void ToWizardUnlock()
    {
        Talk();
        // The open-way greeting, reached after the JEXP payment or with the mage job already held.
        Assert.Equal("The way on is open to you.", Message());
        Next();
        Assert.Equal(new[] { "Wizard" }, Jobs());
        GameStart.Tap("JobChangeWindow(Clone)/m_ButtonPanel/m_OkayButton");
        // The unlock menu has loaded once its question text is on screen.
        GameStart.Until(() => GameStart.Screen().Contains("Unlock the job Wizard?"), 300, "the unlock menu loaded");
    }

    /// <summary>Gives the character a job it holds on the server stand-in.</summary>
    static void Holds(int jobNo)
    {
        var jobs = (IList)GameStart.Field(Growth, "jobs");
        // Builds a new element of whatever type the jobs list holds, through its parameterless
        // constructor; the list's type must have exactly one generic argument.
        var job = System.Activator.CreateInstance(jobs.GetType().GetGenericArguments()[0]);
        Set(job, "jobNo", jobNo);
        Set(job, "held", true);
        // Appended as held for jobNo; calling twice for one job adds two entries.
        GameStart.Locked(() => jobs.Add(job));
    }

    [Fact]
    public void SecondJobIsUnlockedWithAnUnlockStoneInsteadOfItsMaterials()
    {
        GameStart.ToField("Xavi");
        // a level-50 mage whose way on is open
        Set(Character, "jobNo", 3);
        Set(Character, "level", (short)50);
        Holds(3);
        // One item 40003, the stone the unlock button spends.
        CommonApi.CheatGetItem(40003, 1);
        GameStart.Until(() => GameStart.BagCount(40003) == 1, 100, "the stone");
        ToWizardUnlock();
        GameStart.Tap("SecondJobChangeUnlockMenu/UnlockItemButton");
        GameStart.Until(() => GameStart.Screen().Contains("Unlock Stone"), 300, "asked with the stone's name");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("Wizard is unlocked."), 300, "unlocked");
        GameStart.Tap("OKWindow/OKButton");
        Finished();
        Assert.Equal(6, GameStart.Field(Character, "jobNo"));
        // The stone is spent and the job is Wizard (6).
        Assert.Equal(0, GameStart.BagCount(40003));
    }

    /// <summary>A level-70 knight who mastered the knight and the berserker (their skill trees learned).</summary>
    static object MasteredKnight(string name)
    {
        GameStart.ToField(name);
        Set(Character, "jobNo", 4);
        Set(Character, "level", (short)70);
        var growth = Growth;
        Holds(4);
        Holds(5);
        var learned = (System.Collections.Generic.HashSet<int>)GameStart.Field(growth, "learned");
        // Both skills join the learned set in one union.
        GameStart.Locked(() => learned.UnionWith(new[] { 40012, 40013 }));
        // Returns the growth so a caller can add more skills to it.
        return growth;
    }

    static void ThirdJobMenu()
    {
        GameStart.TapNpc("Job Sage");
        // Same opening as Talk but for the Job Sage, with its greeting asserted.
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        Assert.Equal("The third way lies before you.", Message());
        Next();
    }

    static string[] ThirdJobs()
    {
        GameStart.Until(() => EngineLoop.FindActive("ThirdJobChangeMenu/OKButton") != null, 300, "the third job menu");
        EngineLoop.Frames(5);
        // Each active bar gives its job name and state joined by a colon, e.g. Paladin:Lock.
        return Object.FindObjectsOfType<ThirdJobChangeMenuBar>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.JobInfo.name + ":" + b.JobState).ToArray();
    }

    [Fact]
    public void MasteredSecondJobsAndTheRelicUnlockAThirdJobAtTheJobSage()
    {
        MasteredKnight("Ines");
        ThirdJobMenu();
        // A framed OK follows the greeting before the third jobs are listed.
        GameStart.Tap("OKWindowWithFrame/OKButton");
        Assert.Equal(new[] { "Paladin:Lock", "Warlord:Lock" }, ThirdJobs());
        // without the relic the unlock stays shut: its condition is not met and OK takes no tap
        GameStart.Tap("ThirdJobChangeMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Knight mastered"), 300, "the unlock conditions");
        // Four condition rows; only the last, still open without the relic, reads Not yet.
        Assert.Equal(new[] { "Cleared", "Cleared", "Cleared", "Not yet" }, Object.FindObjectOfType<ThirdJobChangeUnlockMenu>().GetComponentsInChildren<UILabel>().Where(l => l.transform.parent.name.StartsWith("m_ConditionResultLabels")).Select(l => l.text));
        GameStart.Tap("ThirdJobChangeUnlockMenu/OKButton");
        EngineLoop.Frames(30);
        // Still a knight (4) after the disabled OK.
        Assert.Equal(4, GameStart.Field(Character, "jobNo"));
        GameStart.Tap("ThirdJobChangeUnlockMenu/CancelButton");
        GameStart.Tap("ThirdJobChangeMenu/CloseButton");
        // The manager gone and the main UI visible must hold together.
        GameStart.Until(() => ThirdJobChangeMenuManager.Inst == null && UIManager.MainUIVisible, 300, "the sage done");

        CommonApi.CheatGetItem(40005, 1);
        GameStart.Until(() => GameStart.BagCount(40005) == 1, 100, "the relic");
        ThirdJobMenu();
        GameStart.Tap("ThirdJobChangeMenu/OKButton");
        GameStart.Tap("ThirdJobChangeUnlockMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Paladin is unlocked."), 300, "unlocked");
        GameStart.Tap("OKWindow/OKButton");
        // Only the unlocked Paladin changes state.
        Assert.Equal(new[] { "Paladin:Unlock", "Warlord:Lock" }, ThirdJobs());
        GameStart.Tap("ThirdJobChangeMenu/SkillListButton");
        GameStart.Until(() => Object.FindObjectsOfType<ThirdJobChangeSkillBar>().Any(b => b.gameObject.activeInHierarchy && b.SkillNode.skillItem.japanese_name == "Holy Aura"), 300, "the paladin's skills");
        GameStart.Tap("ThirdJobChangeSkillListMenu/BackButton");
        // Paladin is jobNo 7, the relic is spent, and the client's featureNo follows.
        Assert.Equal(7, GameStart.Field(Character, "jobNo"));
        Assert.Equal(0, GameStart.BagCount(40005));
        Assert.Equal(7, PlayerController.inst.playerStatus.featureNo);
    }

    static string MasterSkillName()
    {
        // Reads the menu component's m_MasterSkillNameLabel field through GameStart.Field.
        return ((UILabel)GameStart.Field(Object.FindObjectOfType<ThirdJobChangeMenu>(), "m_MasterSkillNameLabel")).text;
    }

    [Fact]
    public void MasteredThirdJobShowsItsMasterPanelAndSetsAMasterSkillFromItsList()
    {
        var learned = (System.Collections.Generic.HashSet<int>)GameStart.Field(MasteredKnight("Berengar"), "learned");
        // Holding job 7 and learning 40015 on top of the mastered knight makes Paladin show as
        // Master.
        Holds(7);
        GameStart.Locked(() => learned.Add(40015));
        ThirdJobMenu();
        GameStart.Tap("OKWindowWithFrame/OKButton");
        Assert.Equal(new[] { "Paladin:Master", "Warlord:Lock" }, ThirdJobs());
        Assert.Equal("No master skill yet", MasterSkillName());
        GameStart.Tap("ThirdJobChangeMenu/SkillListButton");
        // OK in the skill list sets its skill, Holy Aura, as the master skill.
        GameStart.Tap("ThirdJobChangeSkillListMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("You learned Holy Aura."), 300, "the master skill set");
        GameStart.Tap("OKWindowWithFrame/OKButton");
        GameStart.Tap("ThirdJobChangeSkillListMenu/BackButton");
        // The label updates only after going back, so it is polled rather than read once.
        GameStart.Until(() => MasterSkillName() == "Holy Aura", 300, "the master skill shown");
    }

    static string[] RebirthConditions()
    {
        GameStart.Until(() => EngineLoop.FindActive("ReincarnationConfirmationWindow/OKButton") != null, 300, "the rebirth conditions");
        EngineLoop.Frames(5);
        // Takes the labels of rows whose parent name starts with m_conditionResultLabels,
        // lowercase c here unlike the third-job menu's rows.
        return Object.FindObjectOfType<ReincarnationConfirmationWindow>().GetComponentsInChildren<UILabel>().Where(l => l.transform.parent.name.StartsWith("m_conditionResultLabels")).Select(l => l.text).ToArray();
    }

    [Fact]
    public void CharacterOfTheLevelAndQuestIsRebornAtLevelOneForItsMoneyAndStone()
    {
        GameStart.ToField("Jory");
        // Level 55, 12000 money and two of item 40006.
        Set(Character, "level", (short)55);
        Set(Character, "money", 12000);
        CommonApi.CheatGetItem(40006, 2);
        GameStart.Until(() => GameStart.BagCount(40006) == 2, 100, "the stones");
        GameStart.TapNpc("Rebirth Priest");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // The priest shows two OK windows before the rebirth window.
        GameStart.Tap("UI Root (2D)/OKWindow/OKButton");
        // the quest of the rule is not cleared: its row is not met and OK takes no tap
        GameStart.Tap("ReincarnationWindow/OKButton");
        // The second row, the quest, is Not met.
        Assert.Equal(new[] { "OK", "Not met", "OK", "OK" }, RebirthConditions());
        Assert.Contains("Quest cleared: Trial of Rebirth", GameStart.Screen());
        GameStart.Tap("ReincarnationConfirmationWindow/OKButton");
        EngineLoop.Frames(30);
        // The disabled OK leaves level 55.
        Assert.Equal((short)55, GameStart.Field(Character, "level"));

        GameStart.Tap("ReincarnationConfirmationWindow/BackButton");
        // Adding quest 40001 to clearedQuests meets the missing row.
        GameStart.Locked(() => ((System.Collections.Generic.HashSet<int>)GameStart.Field(Growth, "clearedQuests")).Add(40001));
        GameStart.Tap("ReincarnationWindow/OKButton");
        Assert.Equal(new[] { "OK", "OK", "OK", "OK" }, RebirthConditions());
        GameStart.Tap("ReincarnationConfirmationWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Jory is born anew!"), 300, "reborn");
        GameStart.Tap("UI Root (2D)/OKWindow/OKButton");
        GameStart.Until(() => Object.FindObjectOfType<ReincarnationManager>() == null && UIManager.MainUIVisible, 300, "the priest done");
        Assert.Equal((short)1, GameStart.Field(Character, "level"));
        // 12000 minus 5000 leaves 7000, one of the two stones is spent, and level 1 shows in both
        // state and client.
        Assert.Equal(7000, GameStart.Field(Character, "money"));
        Assert.Equal(1, GameStart.BagCount(40006));
        Assert.Equal(1, PlayerController.inst.playerStatus.reincarnationCount);
        Assert.Equal(1, PlayerController.inst.playerStatus.level);
    }
}
