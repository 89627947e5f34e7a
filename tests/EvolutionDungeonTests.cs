/*
 * Plays the evolution dungeons from the town's dungeon NPC: entering, fighting a monster, leaving
 * with what it dropped, and the checks for the key item and dungeon points before entry. The
 * server's dungeonPoints dictionary, keyed by the field player's playerNo, is read to check the
 * cost of entry and overwritten to set up a shortfall. Items are given with CommonApi.CheatGetItem
 * and counted with GameStart.BagCount. OpenDungeon is the shared path from the NPC to a dungeon's
 * detail.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The evolution dungeons, from the dungeon NPC of the starting town.
public class EvolutionDungeonTests
{
    const string MainUI = "UGUI(Clone)/_canvas/MainUI/MainUI/";
    const int KeyItem = 50121;
    const int Pearl = 50122;
    const int DpPotion = 50010;

    /// <summary>
    /// Null while the field name text is not active, for instance during a field change.
    /// </summary>
    static string FieldName
    {
        get
        {
            var text = EngineLoop.FindActive(MainUI + "_fieldText/_fieldText");
            return text != null ? text.GetComponent<UnityEngine.UI.Text>().text : null;
        }
    }

    /// <summary>The dungeon points the server keeps for the player's character.</summary>
    static int DungeonPoints
    {
        // The cast throws if the server holds no points entry for this player.
        get { return (int)((IDictionary)GameStart.Field(GameStart.State, "dungeonPoints"))[PlayerController.inst.fieldPlayer.playerNo]; }
    }

    /// <summary>From the dungeon NPC to a dungeon's detail, through the evolution dungeons' main step.</summary>
    static void OpenDungeon(int dungeonId)
    {
        GameStart.TapNpc("DungeonGuide");
        GameStart.Tap("DungeonSelectMenu/EvoDungeonButton");
        GameStart.Tap("Dungeon" + dungeonId);
    }

    [Fact]
    public void EvolutionDungeonIsEnteredPlayedAndLeftWithItsFind()
    {
        GameStart.ToField("Evander");
        OpenDungeon(50101);
        GameStart.Tap("EvolutionDungeonDetailMenu/OKButton");
        GameStart.Tap("OKWindow/OKButton");
        // Waits until the dungeon controller exists and the field name reads the dungeon's name.
        GameStart.Until(() => EvolutionDungeonController.m_inst != null && FieldName == "Sunken Shrine", 1200, "in the dungeon");
        Assert.Null(EvolutionDungeonMenuManager.Instance);
        // Starting the play needs a yes to its confirmation; the reward box icon shows that the
        // play has begun.
        GameStart.Tap(MainUI + "_pvpPanelRoot/GameStartButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => RewardBoxIcon.inst != null, 300, "the play and its reward box");

        FieldPlayerController crab = null;
        // The assignment inside the lambda keeps the found crab for the attack loop below.
        GameStart.Until(() => (crab = SceneManager.mobManager.FirstOrDefault(m => m.monster.monster_jname == "Shrine Crab")) != null, 300, "the crab stands");
        // At most 40 presses, each held for 10 frames and followed by 30 idle frames, and the loop
        // stops as soon as the crab's HP rate reaches 0.
        for (int i = 0; i < 40 && crab.stHpRate > 0; i++)
        {
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frames(1));
            EngineLoop.Frames(30);
        }
        GameStart.Until(() => crab.IsDead, 600, "the crab fallen");
        // its fall is found: told, and the box icon shakes
        GameStart.Until(() => GameStart.Screen().Contains("An item is found"), 300, "the find told");
        GameStart.Tap("RewardBoxIcon(Clone)");
        GameStart.Until(() => GameStart.Screen().Contains("Shrine Pearl x 1"), 300, "the find listed");
        // The find sits in the reward box, not in the bag, until the dungeon is left; after
        // leaving, the bag holds 1.
        Assert.Equal(0, GameStart.BagCount(Pearl));
        GameStart.Tap("TemporaryItemWindow/CloseButton");

        GameStart.Tap(MainUI + "_exitButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => FieldName == "Starting Town" && EvolutionDungeonController.m_inst == null && RewardBoxIcon.inst == null, 1200, "back in town");
        Assert.Equal(1, GameStart.BagCount(Pearl));
        Assert.Equal(80, DungeonPoints);
        Assert.False(SceneManager.invalidGamePlay);
    }

    [Fact]
    public void TheVaultRefusesACharacterWithoutItsKeyAndRestoresTooFewPointsBeforeEntry()
    {
        GameStart.ToField("Evita");
        OpenDungeon(50102);
        GameStart.Tap("EvolutionDungeonDetailMenu/OKButton");
        EngineLoop.Frames(60);
        // the detail's own check: no key, no room; the detail stays
        Assert.Empty(((IDictionary)GameStart.Field(GameStart.State, "battleRooms")).Values.Cast<object>().Where(r => (int)GameStart.Field(r, "missionNo") == 50102));
        Assert.NotNull(EngineLoop.FindActive("EvolutionDungeonDetailMenu"));
        // back to the main step, whose close gives the field back
        GameStart.Tap("EvolutionDungeonDetailMenu/CancelButton");
        GameStart.Tap("EvolutionDungeonMenuManager(Clone)/CloseButton");
        GameStart.Until(() => EvolutionDungeonMenuManager.Instance == null, 60, "closed");
        Assert.False(SceneManager.invalidGamePlay);
        Assert.True(UIManager.MainUIVisible);

        // with the key, but 10 points for the vault's 40: they are restored with a DP potion first
        ((IDictionary)GameStart.Field(GameStart.State, "dungeonPoints"))[PlayerController.inst.fieldPlayer.playerNo] = 10;
        CommonApi.CheatGetItem(KeyItem, 1);
        CommonApi.CheatGetItem(DpPotion, 1);
        OpenDungeon(50102);
        GameStart.Tap("EvolutionDungeonDetailMenu/OKButton");
        GameStart.Tap("EvolutionDungeonTryFailMenu/DungeonItemBar");
        GameStart.Tap("EvolutionDungeonItemSelectMenu/OKButton");
        GameStart.Tap("EvolutionDungeonTryFailMenu/OKButton");
        GameStart.Tap("OkWindow/Button");
        GameStart.Until(() => EngineLoop.FindActive("EvolutionDungeonDetailMenu") != null, 300, "the detail again");
        // The potion brings the points to 100 and is used up.
        Assert.Equal(100, DungeonPoints);
        Assert.Equal(0, GameStart.BagCount(DpPotion));
        GameStart.Tap("EvolutionDungeonDetailMenu/OKButton");
        GameStart.Tap("OKWindow/OKButton");
        GameStart.Until(() => EvolutionDungeonController.m_inst != null && FieldName == "Crystal Vault", 1200, "in the vault");
        // Entry uses up the key and takes 40 points, so 100 - 40 leaves 60.
        Assert.Equal(0, GameStart.BagCount(KeyItem));
        Assert.Equal(60, DungeonPoints);
    }

    [Fact]
    public void TheDetailShownAgainAfterAPointRestoreNotBoughtTakesTheBackKey()
    {
        GameStart.ToField("Evadne");
        ((IDictionary)GameStart.Field(GameStart.State, "dungeonPoints"))[PlayerController.inst.fieldPlayer.playerNo] = 10;
        OpenDungeon(50101);
        GameStart.Tap("EvolutionDungeonDetailMenu/OKButton");
        GameStart.Tap("OkWindow/Button");
        GameStart.Tap("AcShopItemBuyMenu/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive("EvolutionDungeonDetailMenu") != null, 300, "the detail again");
        EngineLoop.PressKey(KeyCode.Escape);
        GameStart.Until(() => EngineLoop.FindActive("EvolutionDungeonDetailMenu") == null, 60, "the back key takes it");
    }
}
