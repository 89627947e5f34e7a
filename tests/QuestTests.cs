/*
 * Drives quests through the game's screens: a character enters the field, ToCounter opens the
 * quest counter through the clerk NPC, and Take picks a quest from the counter's acceptable list,
 * so ToCounter has to run before Take. The first test fights the slime until the quest progress
 * manager records the hunt, then reports it from the main UI's quest icon. The others check a
 * refused early report, a refused take past the accept limit, stopping a quest, and a report whose
 * follow-up quest id is not in the quest table. Taken reads the server's taken quests for the
 * first character by reflection, so assertions check the server's record rather than the screen.
 * Shared game data changed by a test is set back in a finally block.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Quests: taken at the quest counter (NPC type 9), followed in the field, reported.
public class QuestTests
{
    /// <summary>The counter's page of quests to take, a quest's detail and its accept button.</summary>
    static void Take(int questId)
    {
        GameStart.Tap("QuestOrderCategoryMenu/AcceptableButton");
        GameStart.Tap("QuestListMenu/QuestBar" + questId);
        // Waiting for the quest's name from the global quest table makes sure the detail menu has
        // loaded before the accept button is tapped.
        GameStart.Until(() => GameStart.Screen().Contains(GlobalResources.GLOBAL_RESOURCES.questData.find(questId).quest_name), 300, "the quest's detail");
        GameStart.Tap("QuestDetailMenu/AcceptButton");
    }

    /// <summary>
    /// The outer dictionary is keyed by character number and the inner one by quest id, which is
    /// why the assertions cast its keys to int.
    /// </summary>
    static IDictionary Taken { get { return (IDictionary)((IDictionary)GameStart.Field(GameStart.State, "takenQuests"))[(int)GameStart.Field(GameStart.Characters[0], "no")]; } }

    static void ToCounter()
    {
        GameStart.TapNpc("QuestClerk");
        // The clerk opens an OK window first, and it has to be dismissed before the counter's
        // menus can be tapped.
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
    }

    [Fact]
    public void TheSlimeHuntIsTakenAtTheCounterFollowedInTheFieldAndReportedFromTheQuestIcon()
    {
        GameStart.ToField("Quentin");
        ToCounter();
        Take(1001);
        GameStart.Until(() => GameStart.Screen().Contains("0%"), 300, "taken");
        GameStart.Tap("QuestOrderCategoryMenu/CloseButton");
        // the slime falls to the attack; its fall is counted and told
        GameStart.Until(() => SceneManager.mobManager.Any(m => m.name == "Mob1"), 300, "the slime shown");
        // Runs at most 60 rounds and stops as soon as the progress manager holds an entry for
        // quest 1001. Each round walks toward the slime if it is more than 1.5 units away, then
        // uses the first skill.
        for (int i = 0; i < 60 && !SceneManager.questProgressManager.mobProgress.ContainsKey(1001); i++)
        {
            var way = SceneManager.mobManager.First(m => m.name == "Mob1").transform.position - PlayerController.inst.transform.position;
            // The stick direction is the x/z offset to the slime, normalized and scaled to 100.
            // For example, an offset of (3, 0, 4) gives (60, 80).
            if (way.magnitude > 1.5f) EngineLoop.Hold("MainUI/_stick", 5, new Vector2(way.x, way.z).normalized * 100, () => EngineLoop.Frames(1));
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frames(1));
            EngineLoop.Frames(30);
        }
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/QuestAccept");
        GameStart.Until(() => GameStart.Screen().Contains("Slime Hunt  100%"), 300, "the hunt's progress");
        GameStart.Tap("AcceptQuestListWindow/AcceptQuestBar1001");
        GameStart.Tap("AcceptQuestListWindow/ReportButton");
        GameStart.Until(() => GameStart.Screen().Contains("Ether x 1"), 600, "the report's reward");
        // The report's reward is one of item 10002 and 100 money.
        Assert.Equal(1, GameStart.BagCount(10002));
        Assert.Equal(100, (int)GameStart.Field(GameStart.Characters[0], "money"));
        GameStart.Tap("QuestFinishWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive("AcceptQuestListWindow") != null && !GameStart.Screen().Contains("Slime Hunt"), 300, "the list without the hunt");
    }

    [Fact]
    public void AReportBeforeTheTargetsAreMetAndATakePastTheLimitAreRefusedAndAQuestIsStopped()
    {
        GameStart.ToField("Quade");
        ToCounter();
        Take(1002);
        // Quest 1002 asks for two potions and the bag has none, so it starts at 0/2 and 0%.
        GameStart.Until(() => GameStart.Screen().Contains("Potion 0/2\n0%"), 300, "taken");
        GameStart.Tap("QuestDetailMenu/ReportButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("could not be reported"), 600, "the refusal");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("QuestFinishWindow") == null && EngineLoop.FindActive("QuestDetailMenu/m_NameLabel") != null, 300, "the detail again");
        // The refused report leaves quest 1002 still taken on the server.
        Assert.Equal(new[] { 1002 }, Taken.Keys.Cast<int>());
        // one quest taken of a limit of one: the next is not asked for
        var limit = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.QUEST_ACCEPT_MAX);
        // The limit is stored as a string. Its first value is saved and set to "1" so that quest
        // 1002 alone fills it.
        string max = limit.value[0];
        limit.value[0] = "1";
        try
        {
            GameStart.Tap("QuestDetailMenu/BackButton");
            Take(1001);
            GameStart.Until(() => GameStart.Screen().Contains("could not be taken"), 300, "the refusal");
        }
        finally
        {
            // Restored in finally so that a failed wait cannot leave the limit at 1 for later
            // tests.
            limit.value[0] = max;
        }
        // The refused take leaves the server's taken quests unchanged.
        Assert.Equal(new[] { 1002 }, Taken.Keys.Cast<int>());
        // the quest icon's window stops it
        GameStart.Tap("QuestOrderCategoryMenu/CloseButton");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_menuIconPanel/QuestAccept");
        GameStart.Until(() => GameStart.Screen().Contains("Potion Delivery  0%"), 300, "the taken quest");
        GameStart.Tap("AcceptQuestListWindow/AcceptQuestBar1002");
        GameStart.Tap("AcceptQuestListWindow/StopButton");
        GameStart.Until(() => Taken.Count == 0 && EngineLoop.FindActive("AcceptQuestListWindow/AcceptQuestBar1002") == null, 300, "stopped");
    }

    [Fact]
    public void AReportWhoseFollowUpQuestIsMissingStillClosesItsWindow()
    {
        GameStart.ToField("Zoltan");
        // Two potions in the bag meet quest 1002's target, so it shows 100% as soon as it is
        // taken.
        CommonApi.CheatGetItem(10001, 2);
        GameStart.Until(() => GameStart.BagCount(10001) == 2, 300, "the potions");
        ToCounter();
        Take(1002);
        GameStart.Until(() => GameStart.Screen().Contains("100%"), 300, "taken and met");
        // a follow-up to take at once, which QuestData lacks
        var quest = GlobalResources.GLOBAL_RESOURCES.questData.find(1002);
        quest.AutoAcceptQuestID = 9999;
        try
        {
            GameStart.Tap("QuestDetailMenu/ReportButton");
            GameStart.Tap("YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("Lucky Charm x 1"), 600, "the report's reward");
            // The menu is captured before the tap. Unity's overloaded equality makes a destroyed
            // object compare equal to null, so the wait passes once the menu is gone.
            var finish = Object.FindObjectOfType<QuestFinishMenu>();
            GameStart.Tap("QuestFinishWindow/OKButton");
            GameStart.Until(() => finish == null, 300, "the report's window closed");
        }
        finally
        {
            // Set to 0, not to a saved value.
            quest.AutoAcceptQuestID = 0;
        }
    }
}
