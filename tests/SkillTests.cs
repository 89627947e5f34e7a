using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The skill menu of the main menu — a skill learned (and set on a shortcut), levelled, its branch chosen, the
// skill boost — and the rules the skill windows rest on.
public class SkillTests
{
    const string Menu = "UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/";
    const string Yes = "UI Root (2D)/YesNoWindow/m_YesButtonLabel";
    const string Ok = "UI Root (2D)/OkWindow/Button";

    static object Growth
    {
        get
        {
            var character = GameStart.Characters.Cast<object>().Single();
            var growths = (IDictionary)GameStart.Field(GameStart.State, "growths");
            return growths[GameStart.Field(character, "no")];
        }
    }

    static string Bars()
    {
        return string.Join(",", Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeInHierarchy && b.transform.parent.parent.parent.name == "SkillMenuWindow")
            .Select(b => b.Element.japanese_name + b.Element.skill_level).OrderBy(n => n));
    }

    static void Wait(int frames = 60)
    {
        EngineLoop.Frames(frames);
    }

    [Fact]
    public void SkillIsLearnedLevelledAlongItsChosenBranchAndBoostPutsItsBuffOnTheCharacter()
    {
        GameStart.ToField("Sorrel");
        GameStart.Tap(Menu + "OnSkill");
        GameStart.Until(() => Bars() == "Bash1,Guard1,Skill Boost1", 300, "the novice's skills listed");
        // the bars share a name: the first one made is Bash's
        GameStart.Tap("SkillMenuWindow/m_ScrollBarPanel/m_BarRoot/SkillBar#1");
        Assert.Equal("Bash", Object.FindObjectOfType<SkillDetailWindow>().SelectSkill.japanese_name);
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap(Yes);
        // learned, the active skill is set on the first shortcut slot
        GameStart.Tap(Yes);
        GameStart.Tap("ShortCutRegistWindow/m_SlotGrid/Slot0");
        Assert.Equal("Bash", ((SkillShortcutData)ShortCutManager.m_inst.myCharaShortcut.shortcutData[0]).skillInfo.skillName);
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap("SkillLevelUpWindow/LearnButton");
        GameStart.Tap(Yes);
        GameStart.Tap(Ok);
        GameStart.Until(() => Bars() == "Bash2,Guard1,Skill Boost1", 300, "Bash at level 2");
        // level 3 branches: the branch window lists both, the second is chosen
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Until(() => Object.FindObjectsOfType<SkillItemBar>().Count(b => b.transform.parent.parent.parent.name == "SkillBranchWindow") == 2, 100, "two branches");
        GameStart.Tap("SkillBranchWindow/m_ScrollBarPanel/m_BarRoot/SkillBar");
        GameStart.Tap("SkillLevelUpWindow/LearnButton");
        GameStart.Tap(Yes);
        GameStart.Tap(Ok);
        GameStart.Until(() => Bars() == "Guard1,Quick Bash3,Skill Boost1", 300, "the chosen branch");
        Assert.Equal(new[] { 40001, 40002, 40004 }, ((IEnumerable)GameStart.Field(Growth, "learned")).Cast<int>().OrderBy(n => n));
        Assert.Equal(5, GameStart.Field(Growth, "jobExp"));

        // the boost costs the last 5 JEXP and puts Bash's boost buff on the character
        Boost();
        Assert.Equal(0, GameStart.Field(Growth, "jobExp"));
        Assert.Equal(new[] { 40010 }, ((IEnumerable)GameStart.Field(Growth, "buffs")).Cast<object>().Select(b => (int)GameStart.Field(b, "id")));

        // the boost's button now stops it: its buff ends and it cools down
        GameStart.Tap("SkillDetailWindow/SkillBoostButton");
        GameStart.Until(() => GameStart.Screen().Contains("Stop the skill boost?"), 100, "asked to stop");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The skill boost stopped."), 300, "stopped");
        GameStart.Tap(Ok);
        GameStart.Until(() => PlayerController.inst.skillBoostState == SKILLBOOST_STATE.COOL_TIME, 300, "cooling down");
        Assert.Empty((IEnumerable)GameStart.Field(Growth, "buffs"));

        GameStart.Tap("SkillMenuWindow/CloseButton");
        Assert.Null(Object.FindObjectOfType<SkillWindowManager>());
    }

    /// <summary>Skill Boost's detail boosts the skills.</summary>
    static void Boost()
    {
        Choose("Skill Boost");
        GameStart.Tap("SkillDetailWindow/SkillBoostButton");
        GameStart.Tap("SkillBoostConfirmUseMenu/m_UseButton");
        GameStart.Tap(Ok);
        GameStart.Until(() => PlayerController.inst.skillBoostState == SKILLBOOST_STATE.BOOST, 300, "boosting");
    }

    [Fact]
    public void StoppingABoostThatTheServerHasEndedIsRefusedWithItsMessage()
    {
        GameStart.ToField("Orrin");
        GameStart.Tap(Menu + "OnSkill");
        GameStart.Until(() => Bars() == "Bash1,Guard1,Skill Boost1", 300, "the novice's skills listed");
        Boost();
        GameStart.Tap("SkillDetailWindow/SkillBoostButton");
        GameStart.Until(() => GameStart.Screen().Contains("Stop the skill boost?"), 100, "asked to stop");
        // the boost ends on the server meanwhile: the stop is refused (ERROR_SKILLBOOST_RELEASE)
        GameStart.Locked(() => Growth.GetType().GetField("boostSeconds").SetValue(Growth, 0));
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The skill boost could not be stopped."), 300, "the refusal");
    }

    [Fact]
    public void ASkillSetOnAShortcutIsUsedOnAMobFromItsFieldButton()
    {
        GameStart.ToField("Quince");
        GameStart.Tap(Menu + "OnSkill");
        GameStart.Until(() => Bars() == "Bash1,Guard1,Skill Boost1", 300, "the novice's skills listed");
        Choose("Bash");
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap(Yes);
        GameStart.Tap(Yes);
        // the fourth slot: the field's fourth button shows Bash, usable bare-handed
        GameStart.Tap("ShortCutRegistWindow/m_SlotGrid/Slot3");
        var button = ShortCutManager.m_inst.shortcutControllers[3];
        GameStart.Until(() => button.kind == ShortcutKind.Skill && button.skillItemElement.japanese_name == "Bash" && !button.notUseButton, 300, "Bash on the button");
        GameStart.Tap("SkillMenuWindow/CloseButton");
        // the device keeps it: the login's shortcut load sets it on the button again
        ShortCutManager.m_inst.ResetShortcutButton();
        GameStart.Run(ShortCutManager.m_inst, ShortCutManager.m_inst.LoadShortCut(() => { }, PlayerController.inst.fieldPlayer.playerNo));
        GameStart.Until(() => button.kind == ShortcutKind.Skill && button.skillItemElement.japanese_name == "Bash", 300, "Bash loaded again");
        FieldPlayerController slime = null;
        GameStart.Until(() => (slime = SceneManager.mobManager.FirstOrDefault(m => m.monster.monster_jname == "Slime")) != null, 300, "the slime stands");
        Assert.True(EngineLoop.Hold("MainUI/_stick", 30, new Vector2(0, 100), () => Wait(1)));
        // released, the button uses Bash: it hits the slime, and Bash cools down
        Assert.True(EngineLoop.Hold("MainUI/_skill/SkillTouchButton4", 10, Vector2.zero, () => Wait(1)));
        GameStart.Until(() => slime.stHpRate < 100, 300, "the slime hit");
        Assert.True(button.CooltimeRemain > 0);
        // Bash again after each cool-down, until the slime falls (a fallen monster stands again for the next test)
        for (int i = 0; i < 10 && !slime.IsDead; i++)
        {
            GameStart.Until(() => button.CooltimeRemain <= 0, 300, "Bash cooled down");
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton4", 10, Vector2.zero, () => Wait(1));
            Wait(30);
        }
        Assert.True(slime.IsDead);
    }

    [Fact]
    public void ASealedSkillsButtonStaysSealedUntilItsTimeIsUpOrTheSealEnds()
    {
        GameStart.ToField("Yarrow");
        GameStart.Tap(Menu + "OnSkill");
        GameStart.Until(() => Bars() == "Bash1,Guard1,Skill Boost1", 300, "the novice's skills listed");
        Choose("Bash");
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap(Yes);
        GameStart.Tap(Yes);
        GameStart.Tap("ShortCutRegistWindow/m_SlotGrid/Slot3");
        GameStart.Tap("SkillMenuWindow/CloseButton");
        var button = ShortCutManager.m_inst.shortcutControllers[3];
        GameStart.Until(() => button.kind == ShortcutKind.Skill && !button.notUseButton, 300, "Bash on the button");

        // the server seals Bash for 3 seconds: its button takes no use, and is free again once the time is up
        Seal(3f);
        GameStart.Until(() => button.sealedSkill, 100, "Bash sealed");
        EngineLoop.Hold("MainUI/_skill/SkillTouchButton4", 10, Vector2.zero, () => Wait(1));
        Assert.True(button.CooltimeRemain <= 0);
        Wait(60);
        Assert.True(button.sealedSkill);
        GameStart.Until(() => !button.sealedSkill, 100, "the seal's time up");
        // a condition without the seal ends a long one at once
        Seal(60f);
        GameStart.Until(() => button.sealedSkill, 100, "Bash sealed again");
        Seal(0f);
        GameStart.Until(() => !button.sealedSkill, 30, "the seal ended");
        EngineLoop.Hold("MainUI/_skill/SkillTouchButton4", 10, Vector2.zero, () => Wait(1));
        GameStart.Until(() => button.CooltimeRemain > 0, 100, "Bash used");
    }

    /// <summary>The server's condition notice to the character's session: Bash sealed for the seconds (none for 0).</summary>
    static void Seal(float seconds)
    {
        var session = ((IEnumerable)GameStart.Field(GameStart.State, "sessions")).Cast<object>()
            .Single(s => GameStart.Field(s, "character") != null && (string)GameStart.Field(GameStart.Field(s, "character"), "name") == "Yarrow");
        var packet = new CharConditionPacket { seatNo = (SeatNo)GameStart.Field(session, "seatNo") };
        packet.info.is_sealed_skill = seconds > 0f;
        packet.info.longest_restrict_skill_rest_time = seconds;
        packet.info.restrictSkill = new CompactDictionary<int, float>();
        if (seconds > 0f) packet.info.restrictSkill[40001] = seconds;
        session.GetType().GetMethod("Push").Invoke(session, new object[] { packet });
    }

    [Fact]
    public void LearningIsRefusedOnScreenForTooLowALevelAndTooLittleJexpWithoutAskingTheServer()
    {
        GameStart.ToField("Tomo");
        Growth.GetType().GetField("jobExp").SetValue(Growth, 10);
        GameStart.Tap(Menu + "OnSkill");
        GameStart.Until(() => Bars() == "Bash1,Guard1,Skill Boost1", 300, "the novice's skills listed");
        // Guard needs level 2
        Choose("Guard");
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Until(() => GameStart.Screen().Contains("Your level is too low for this skill."), 100, "level refusal");
        GameStart.Tap(Ok);
        Assert.Empty((IEnumerable)GameStart.Field(Growth, "learned"));

        // Bash takes the 10 JEXP there are; its next level is refused before any request
        Choose("Bash");
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap(Yes);
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_NoButtonLabel");
        GameStart.Tap("SkillDetailWindow/LevelUpButton");
        GameStart.Tap("SkillLevelUpWindow/LearnButton");
        GameStart.Until(() => GameStart.Screen().Contains("Not enough JEXP."), 100, "JEXP refusal");
        GameStart.Tap(Ok);
        Assert.Equal(new[] { 40001 }, ((IEnumerable)GameStart.Field(Growth, "learned")).Cast<int>());
        Assert.Equal(0, GameStart.Field(Growth, "jobExp"));
    }

    /// <summary>Taps the menu's bar of a skill (the bars share one name, so a path cannot tell them apart).</summary>
    static void Choose(string skill)
    {
        var bar = Object.FindObjectsOfType<SkillItemBar>().Single(b => b.gameObject.activeInHierarchy && b.Element.japanese_name == skill);
        bar.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Wait(5);
        Assert.Equal(skill, Object.FindObjectOfType<SkillDetailWindow>().SelectSkill.japanese_name);
    }

    [Fact]
    public void SkillLinesGiveTheirNextLevelsTheirHighestLearnedLevelAndNoNextLevelAtTheTop()
    {
        GameStart.ToField("Ume");
        var manager = new GameObject("SkillWindowManager").AddComponent<SkillWindowManager>();
        GameStart.Run(manager, manager.LearnSkillUpdate());
        var bash = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(40001);
        Assert.Equal(new[] { 40002 }, manager.FindNextLevelSkill(40001).Select(e => e.skill_item_no));
        Assert.Equal(new[] { 40003, 40004 }, manager.FindNextLevelSkill(40002).Select(e => e.skill_item_no));
        Assert.Equal(new[] { 40008 }, manager.FindNextLevelSkill(40004).Select(e => e.skill_item_no));
        Assert.Null(manager.FindNextLevelSkill(40008));
        Assert.Same(bash, manager.GetLernMaxLevelSkill(bash));
        Assert.Equal(40001, GlobalResources.GLOBAL_RESOURCES.skillItemData.GetLevelOneSkill(40004).skill_item_no);
        Assert.True(manager.IsPreconditionSkill(0));
        Assert.False(manager.IsPreconditionSkill(40001));
        Assert.False(manager.IsRefreshSkillUpdate);
        Object.Destroy(manager.gameObject);
    }
}
