using System.Linq;
using UnityEngine;
using Xunit;

// A challenge dungeon cleared and its reward box, and a tech battle won, from the NPCs of the starting town.
public class ChallengeDungeonTests
{
    const string MainUI = "UGUI(Clone)/_canvas/MainUI/MainUI/";
    const int Lens = 50130;
    const int Potion = 10001;
    const int Ether = 10002;

    static string FieldName
    {
        get
        {
            var text = EngineLoop.FindActive(MainUI + "_fieldText/_fieldText");
            return text != null ? text.GetComponent<UnityEngine.UI.Text>().text : null;
        }
    }

    /// <summary>The owner starts the room, and the skill strikes its monsters until the room ends.</summary>
    static void StartAndDefeatTheMonsters(CDgnController room)
    {
        GameStart.Tap(MainUI + "_pvpPanelRoot/GameStartButton");
        GameStart.Tap("YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => SceneManager.mobManager.Count() == 2, 600, "the room's monsters stand");
        for (int i = 0; i < 20 && room.GetState() == PvController.PvState.Playing; i++)
        {
            EngineLoop.Hold("MainUI/_skill/SkillTouchButton1", 10, Vector2.zero, () => EngineLoop.Frames(1));
            EngineLoop.Frames(30);
        }
        Assert.NotEqual(PvController.PvState.Playing, room.GetState());
    }

    [Fact]
    public void ClearedRoomLeadsToItsRewardBoxWhoseItemsAreTakenIntoTheBagAfterTheAppraisal()
    {
        GameStart.ToField("Rhea");
        GameStart.TapNpc("DungeonGuide");
        GameStart.Tap("DungeonSelectMenu/ChallengeDungeonButton");
        GameStart.Until(() => EngineLoop.FindActive("ChallengeDungeonMainMenuWindow/m_Grid/ChallengeDungeonMenuBar") != null, 300, "recruiting list");
        // the category tabs read their table texts: ALL, then the kinds WILD and ADVENT
        Assert.Equal(new[] { "All", "Wild", "Advent" }, EngineLoop.FindActive("ChallengeDungeonMainMenuWindow/m_categoryGrid")
            .GetComponentsInChildren<CategoryBar>().Take(3).Select(b => b.CategoryName));
        GameStart.Tap("ChallengeDungeonMainMenuWindow/CreateButton");
        GameStart.Tap("ChallengeDungeonMainMenuWindow/m_Grid/ChallengeDungeonMenuBar");
        GameStart.Until(() => GameStart.Screen().Contains("Mossy Cave"), 300, "the dungeons");
        GameStart.Tap("ChallengeDungeonMainMenuWindow/m_Grid/ChallengeDungeonMenuBar#1");
        GameStart.Tap("ChallengeDungeonCreateMenu/m_CreateButton");
        GameStart.Until(() => CDgnController.m_inst != null && FieldName == "Mossy Cave", 1200, "in the cave");
        StartAndDefeatTheMonsters(CDgnController.m_inst);

        // the cleared floor was the last: its room leads on to the reward floor, with the floor's box
        GameStart.Until(() => ChallengeDungeonRewardManager.inst != null && FieldName == "Reward Room", 1200, "in the reward room");
        Assert.True(NetManager.IsRoomMap(NetManager.inst.channelMapNo));
        GameStart.TapNpc("Reward Box 1F");
        GameStart.Until(() => GameStart.Screen().Contains("???"), 300, "the box not appraised");
        // without the lens the judge window offers no appraisal (ChallengeDungeonJudgeWindow's has_item), and the
        // server refuses one paid with another item
        GameStart.Tap("ChallengeDungeonRewardWindow/JudgeButton");
        GameStart.Until(() => GameStart.Screen().Contains("Appraisal Lens 1F"), 300, "the judge window");
        Assert.Null(EngineLoop.FindActive("ChallengeDungeonJudgeWindow/m_JudgeButton"));
        GameStart.Tap("ChallengeDungeonJudgeWindow/m_BackButton");
        var refused = ServerApiResult.NONE;
        CommonApi.CheatGetItem(Potion, 1);
        GameStart.Until(() => GameStart.BagCount(Potion) == 1, 300, "a potion");
        long potion = ((System.Collections.IList)GameStart.Field(GameStart.Characters[0], "bag")).Cast<InventoryListResponsePacket.Bag>().First(b => b.itemNo == Potion).itemUniqueNo;
        GameStart.Run(PlayerController.inst, Wait(CommonApi.ChallengeItemExpertStart(res => refused = res, potion)));
        Assert.Equal(ServerApiResult.Fail, refused);
        Assert.Equal(1, GameStart.BagCount(Potion));
        GameStart.Tap("ChallengeDungeonRewardWindow/CloseButton");

        // with the lens: appraised (the lens taken), opened and its two items taken
        CommonApi.CheatGetItem(Lens, 1);
        GameStart.Until(() => GameStart.BagCount(Lens) == 1, 300, "the lens");
        GameStart.TapNpc("Reward Box 1F");
        // the window finds the lens in the bag it asks for as it opens; the judge button is tapped after that
        GameStart.Until(() => Object.FindObjectOfType<ChallengeDungeonRewardWindow>() is ChallengeDungeonRewardWindow w && (bool)GameStart.Field(w, "m_IsJudgeItemPossession"), 300, "the lens found");
        GameStart.Tap("ChallengeDungeonRewardWindow/JudgeButton");
        GameStart.Tap("ChallengeDungeonJudgeWindow/m_JudgeButton");
        // a bar an item, with its name and amount
        GameStart.Until(() => Object.FindObjectsOfType<ChallengeDungeonRewardItemBar>().Select(b => b.GetComponentInChildren<UILabel>(true).text).OrderBy(t => t)
            .SequenceEqual(new[] { "Ether x 1", "Potion x 2" }), 300, "the box appraised");
        Assert.Equal(0, GameStart.BagCount(Lens));
        GameStart.Tap("ChallengeDungeonRewardWindow/OpenButton");
        GameStart.Tap("ChallengeDungeonRewardOpenWindow/OpenButton");
        GameStart.Tap("OkWindow/Button");
        var logged = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception || text.StartsWith("Coroutine")) logged.Add(text); };
        Application.logMessageReceived += log;
        // the ether taken alone, sent to the box (the item warehouse): its result, then the box read again
        GameStart.Until(() => GameStart.Field(Object.FindObjectOfType<ChallengeDungeonRewardBoxWindow>(), "m_BoxItems") != null, 300, "the box's items");
        var items = (CatalogItemInfo[])GameStart.Field(Object.FindObjectOfType<ChallengeDungeonRewardBoxWindow>(), "m_BoxItems");
        GameStart.Tap("ChallengeDungeonRewardBoxItemBar#" + (System.Array.FindIndex(items, i => i.item_no == Ether) + 1));
        GameStart.Tap("ChallengeDungeonRewardAcceptWindow/WarehouseButton");
        GameStart.Until(() => GameStart.Screen().Contains("Ether x1 was put in the bag."), 300, "the take's result");
        GameStart.Tap("OkWindow/Button");
        GameStart.Until(() => Object.FindObjectsOfType<ChallengeDungeonRewardBoxItemBar>().Count(b => b.gameObject.activeInHierarchy) == 1, 300, "the box read again");
        var storage = GameStart.State.GetType().GetMethod("StorageOf", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(GameStart.State, new[] { GameStart.Characters[0] });
        var warehouse = (System.Collections.IList)storage.GetType().GetMethod("Garage").Invoke(storage, new object[] { InventoryType.GUILD_GARAGE });
        Assert.Contains(warehouse.Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == Ether && b.itemCount == 1);
        GameStart.Tap("ChallengeDungeonRewardBoxWindow/AcceptButton");
        GameStart.Until(() => GameStart.Screen().Contains("Taken into the bag"), 300, "the items taken");
        Assert.Equal(3, GameStart.BagCount(Potion));
        Assert.Equal(0, GameStart.BagCount(Ether));
        // taken once: the box is empty, and another take is refused
        var again = ServerApiResult.NONE;
        GameStart.Run(PlayerController.inst, Wait(CommonApi.ChallengeItemGainStart(res => again = res, 1, false, new CatalogItemInfo { item_no = Potion, item_amount = 2 }, 2)));
        Assert.Equal(ServerApiResult.CHALLENGE_DUNGEON_ALREADY_TAKEN_ITEM, again);
        Assert.Equal(3, GameStart.BagCount(Potion));

        // the take of all succeeded: its OK closes the bag and the box (RESULT_OK)
        GameStart.Tap("ChallengeDungeonRewardAllAcceptWindow/OkButton");
        Assert.Null(EngineLoop.FindActive("ChallengeDungeonRewardBagWindow"));
        GameStart.Until(() => UIManager.MainUIVisible, 300, "the reward room again");
        // the emptied box opens again (its "no item" bar holds no item), and nothing above logged an error
        GameStart.TapNpc("Reward Box 1F");
        GameStart.Until(() => EngineLoop.FindActive("ChallengeDungeonRewardBoxWindow") != null, 300, "the empty box");
        EngineLoop.Frames(30);
        Application.logMessageReceived -= log;
        Assert.Empty(logged);
        GameStart.Tap("ChallengeDungeonRewardBagWindow/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "the reward room again");
        // the portal leads back to the town
        EngineLoop.Hold("MainUI/_stick", 60, new Vector2(100, 0), () => EngineLoop.Frames(1));
        GameStart.Until(() => FieldName == "Starting Town" && ChallengeDungeonRewardManager.inst == null, 1200, "back in town");
    }

    static System.Collections.IEnumerator Wait(Coroutine request)
    {
        yield return request;
    }

    [Fact]
    public void TechBattleIsWonByDefeatingItsMonsters()
    {
        GameStart.ToField("Ronan");
        GameStart.TapNpc("TechBattleGuide");
        GameStart.Tap("TechBattleRoomSelectMenu/CreateButton");
        GameStart.Tap("TechBattleRoomCreateMenu/m_CreateButton");
        GameStart.Until(() => TechBattleRoomController.instance != null && FieldName == "Arena", 1200, "in the tech battle's room");
        StartAndDefeatTheMonsters(TechBattleRoomController.instance);
        // won, not failed at its time's end: back in town after the end's count
        var rooms = ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "battleRooms")).Values.Cast<object>();
        Assert.Contains(rooms, r => (PvpRoomMode)GameStart.Field(r, "mode") == PvpRoomMode.Technical && (bool)GameStart.Field(r, "cleared"));
        GameStart.Until(() => FieldName == "Starting Town" && TechBattleRoomController.instance == null, 1200, "back in town");
    }
}
