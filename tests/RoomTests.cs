using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The guild room, its field and mine, and the my room.
public class RoomTests
{
    const string Open = "UI Root (2D)/OpenWindow";
    const string Menu = "UI Root (2D)/MenuWindow";
    const string Select = "UI Root (2D)/RoomSelectWindow";
    const string Edit = "UI Root (2D)/UIClient";
    const string List = "UI Root (2D)/FurnitureListWindow";
    const string Ok = "UI Root (2D)/OKWindow2/m_ok_button_label";
    const string Yes = "UI Root (2D)/YesNoWindow/m_yes_button_label";
    const string No = "UI Root (2D)/YesNoWindow/m_no_button_label";

    /// <summary>From the editing's placement window: the publish menu publishes the layout, and OK ends the editing.</summary>
    static void PublishLayout()
    {
        GameStart.Tap(Edit + "/FurniturePlacementWindow/m_publish_menu_button");
        GameStart.Tap(Edit + "/PublishMenuWindow/m_publish_button");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("Layout saved"), 300, "published");
        GameStart.Tap(Ok);
    }

    /// <summary>The server's my room of the character.</summary>
    static object MyRoomOf(int characterNo)
    {
        return ((IDictionary)GameStart.Field(GameStart.State, "myRooms"))[characterNo];
    }

    /// <summary>The room keeper sells a room to whom has the money, and its owner goes into it and places and
    /// moves the furniture of the bag there.</summary>
    [Fact]
    public void MyRoomIsBoughtWithEnoughMoneyAndTheOwnerGoesIn()
    {
        GameStart.ToField("Mira");
        GameStart.TapNpc("RoomKeeper");
        GameStart.Until(() => EngineLoop.FindActive(Open + "/m_buy_button") != null && GameStart.Screen().Contains("0 G"), 300, "the room's price and the money");
        Assert.Contains("1000 G", GameStart.Screen());
        Assert.False(EngineLoop.FindActive(Open + "/m_buy_button").GetComponent<UITextButton>().is_enabled);
        GameStart.Tap(Open + "/m_cancel_button");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");

        CommonApi.CheatChangeMoney(1500);
        GameStart.TapNpc("RoomKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("1500 G"), 300, "the money");
        GameStart.Tap(Open + "/m_buy_button");
        GameStart.Until(() => GameStart.Screen().Contains("Bought"), 300, "bought");
        GameStart.Tap(Ok);
        GameStart.Tap(Menu + "/m_go_my_room_button");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("My Room"), 600, "in the room");
        GameStart.Until(() => Object.FindObjectOfType<UGUI.RoomEditIcon>() != null, 100, "the edit icon");
        CommonApi.CheatGetItem(70001, 1);
        CommonApi.CheatGetItem(70002, 1);
        GameStart.Until(() => GameStart.BagCount(70001) == 1 && GameStart.BagCount(70002) == 1, 300, "the furniture given");

        // Editing the room: the furniture in the bag is listed; publishing the layout ends the editing.
        GameStart.Tap("_roomIconGrid/RoomEditIcon/_button");
        GameStart.Tap(Edit + "/FurniturePlacementWindow/m_furniture_button");
        GameStart.Until(() => EngineLoop.FindActive(List + "/m_bar_list/Bar1") != null, 300, "the furniture");
        Assert.Contains("Oak Table", GameStart.Screen());
        Assert.Contains("Lamp", GameStart.Screen());
        Assert.Null(Object.FindObjectOfType<GuildRoomEdit.UIClient>());

        // The table is placed where the owner stands, once (the second time the layout stays), and moved.
        for (int i = 0; i < 2; i++)
        {
            if (i == 1) GameStart.Tap(Edit + "/FurniturePlacementWindow/m_furniture_button");
            GameStart.Tap(List + "/m_bar_list/Bar0");
            GameStart.Until(() => GameStart.Screen().Contains("Place the Oak Table here?"), 300, "asked");
            GameStart.Tap(Yes);
            GameStart.Until(() => GameStart.Screen().Contains(i == 0 ? "The Oak Table is placed" : "The layout was not changed"), 300, "placed");
            GameStart.Tap(Ok);
        }
        GameStart.Until(() => EngineLoop.FindActive(Edit + "/Furnitures/Oak Table") != null, 300, "the table in the room");
        PlayerController.inst.transform.position += new Vector3(-2, 0, 1);
        GameStart.Tap(Edit + "/Furnitures/Oak Table");
        // the edit panel marks the piece (EffectData's MARKER_W)
        GameStart.Until(() => GameStart.Field(Object.FindObjectOfType<FurnitureControl.FurnitureEditWindow>(), "m_target_effect") != null, 100, "the marker");
        GameStart.Tap(Edit + "/FurnitureControl/FurnitureEditWindow/m_move_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("The Oak Table is moved here"), 300, "moved");
        GameStart.Tap(Ok);
        var layout = (IList)GameStart.Field(MyRoomOf(NetManager.inst.mainPlayer.playerNo), "layout");
        Assert.Equal(PlayerController.inst.transform.position, ((MyRoomLayoutInfo)Assert.Single(layout)).Position);
        PublishLayout();
        GameStart.Until(() => UIManager.MainUIVisible && EngineLoop.FindActive(Edit) == null, 100, "the editing ended");
        Assert.True((bool)GameStart.Field(MyRoomOf(NetManager.inst.mainPlayer.playerNo), "published"));
        LeaveByTheGate();
    }

    /// <summary>From where the player enters a room, its gate ahead (its FieldPortalData row) leads back to the town.</summary>
    static void LeaveByTheGate()
    {
        PlayerController.inst.transform.position = Vector3.zero;
        FieldTests.WalkTo(new Vector2(0, 100), 1, "Starting Town");
    }

    /// <summary>A character without a room visits the model room from the room keeper's window.</summary>
    [Fact]
    public void ModelRoomIsVisitedFromTheRoomKeeper()
    {
        GameStart.ToField("Maren");
        GameStart.TapNpc("RoomKeeper");
        GameStart.Tap(Open + "/m_sampleRoomVisitButton");
        GameStart.Until(() => GameStart.Screen().Contains("Go to the model room?"), 300, "asked");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Model Room") && NetManager.inst.channelFieldNo == 73, 600, "in the model room");
    }

    /// <summary>A player who buys a room (the server's money cheat pays for it).</summary>
    static OtherPlayer RoomOwner(string name)
    {
        var owner = new OtherPlayer(name);
        owner.Send(new CommandRequestPacket("cheatMoney", "1000", true));
        Assert.Equal(ServerApiResult.SUCCESS, owner.Exchange<MyRoomOpenRoomResponsePacket>(new MyRoomOpenRoomRequestPacket(1)).Result);
        return owner;
    }

    static IEnumerator Send(RequestPacket request)
    {
        yield return NetManager.inst.ExchangePacket<ResponsePacket>(r => { }, request);
    }

    /// <summary>The other player asks the game's character to be friends, and the character says yes.</summary>
    static void Befriend(OtherPlayer other)
    {
        other.Send(new FrinedAskRequest(NetManager.inst.mainPlayer.playerNo, ""));
        var asked = (System.Collections.Generic.List<int>)GameStart.Field(Server("FindCharacter", NetManager.inst.mainPlayer.playerNo), "friendAskerNos");
        GameStart.Until(() => asked.Contains(other.CharacterNo), 100, "asked");
        GameStart.Run(NetManager.inst, Send(new FrinedAnswerRequest(other.CharacterNo, true)));
    }

    /// <summary>The rooms of the owner's friends are listed to visit, a room whose owner is no longer a
    /// friend is refused, and a friend's profile goes to the friend's room.</summary>
    [Fact]
    public void FriendsRoomIsListedAndEnteredAndRefusedOnceTheyAreNoLongerFriends()
    {
        GameStart.ToField("Nell");
        CommonApi.CheatChangeMoney(1000);
        GameStart.Run(NetManager.inst, Send(new MyRoomOpenRoomRequestPacket(1)));
        using (var friend = RoomOwner("Olaf"))
        using (var stranger = RoomOwner("Pyke"))
        {
            Befriend(friend);

            GameStart.TapNpc("RoomKeeper");
            GameStart.Tap(Menu + "/m_go_other_room_button");
            GameStart.Until(() => EngineLoop.FindActive(Select + "/m_bar_list/Bar0") != null, 300, "the rooms");
            Assert.Contains("Olaf", GameStart.Screen());
            Assert.DoesNotContain("Pyke", GameStart.Screen());

            friend.Exchange<FriendDelRespons>(new FrinedDelRequest(NetManager.inst.mainPlayer.playerNo));
            GameStart.Tap(Select + "/m_bar_list/Bar0");
            GameStart.Until(() => GameStart.Screen().Contains("Cannot enter"), 300, "refused");
            GameStart.Tap(Ok);
            GameStart.Tap(Select + "/m_back_button");
            GameStart.Tap(Menu + "/m_close_button");
            GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");

            // A friend again, Olaf's profile in the friend list goes to his room.
            Befriend(friend);
            Social.OpenMenu("OnFriend");
            GameStart.Tap("UI Root (2D)/FriendMenuWindow/m_ScrollBarPanel/m_BarRoot/FriendBar");
            GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/FriendProfileWindow") != null && GameStart.Screen().Contains("Olaf"), 300, "Olaf's profile");
            GameStart.Tap("UI Root (2D)/FriendProfileWindow/MyRoomButton");
            GameStart.Until(() => GameStart.Screen().Contains("Go to this friend's room?"), 300, "asked");
            GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
            GameStart.Until(() => GameStart.Screen().Contains("My Room") && NetManager.inst.channelFieldNo == 71, 600, "in Olaf's room");
            Assert.Equal(friend.CharacterNo, MyRoomEdit.MyRoomEditManager.GetInstance().owner);
            Assert.Null(Object.FindObjectOfType<UGUI.RoomEditIcon>());
        }
    }

    const string Housing = "UI Root (2D)/UIClient/HousingWindow";

    /// <summary>Calls a method of the server's state.</summary>
    static object Server(string method, params object[] args)
    {
        return GameStart.State.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(GameStart.State, args);
    }

    /// <summary>The server's room of the guild of the game's character.</summary>
    static object GuildRoomOfPlayer()
    {
        return Server("GuildRoomOf", Server("FindCharacter", NetManager.inst.mainPlayer.playerNo));
    }

    /// <summary>The guild master opens the guild room from the guild NPC's menu and goes in; the housing
    /// keeper makes a furniture of a category from the guild's materials (refused while they are too few), and the
    /// finished furniture goes to the garage, from which it is placed, moved and put back in the layout map, and sold
    /// (nothing to sell while the garage is empty).</summary>
    [Fact]
    public void GuildRoomIsOpenedAndEnteredAndItsHouseMakesFurnitureFromMaterials()
    {
        ToGuildRoom("Quin", "Builders");
        GameStart.TapNpc("HousingKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("Stone 0/100"), 300, "the house");
        Assert.Contains("Housing Lv.1", GameStart.Screen());
        GameStart.Tap(Housing + "/m_sale_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Nothing in the garage to sell"), 300, "nothing to sell");
        GameStart.Tap(Ok);
        MakeTable();
        GameStart.Until(() => GameStart.Screen().Contains("Not enough materials"), 300, "refused");
        GameStart.Tap(Ok);

        var room = GuildRoomOfPlayer();
        room.GetType().GetField("stone").SetValue(room, 30);
        room.GetType().GetField("wood").SetValue(room, 30);
        MakeTable();
        GameStart.Until(() => GameStart.Screen().Contains("Making: ready in 1 min"), 300, "made");
        GameStart.Tap(Ok);
        GameStart.Until(() => GameStart.Screen().Contains("Stone 20/100"), 300, "the materials paid");
        System.Threading.Thread.Sleep(2100);
        GameStart.Tap(Housing + "/m_create_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Oak Table was made."), 300, "finished");
        GameStart.Tap("UI Root (2D)/UIClient/CreateCompliteWindow/m_ok_button_label");
        GameStart.Tap(Housing + "/m_warehouse_button_label");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/UIClient/FurnitureListWindow/m_bar_list/Bar0") != null, 300, "the garage");
        Assert.Contains("Oak Table", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/UIClient/FurnitureListWindow/m_back_button_label");

        // The layout map's editing lists the garage; publishing the layout goes back to the guild room.
        GameStart.Tap(Housing + "/m_change_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Guild Room Layout") && Object.FindObjectOfType<UGUI.RoomEditIcon>() != null, 600, "the layout map");
        GameStart.Tap("_roomIconGrid/RoomEditIcon/_button");
        GameStart.Tap(Edit + "/FurniturePlacementWindow/m_furniture_button");
        GameStart.Until(() => EngineLoop.FindActive(Edit + "/SelectFurnitureWindow/FurnitureListWindow/m_bar_list/Bar0") != null, 300, "the garage");
        Assert.Contains("Oak Table", GameStart.Screen());

        // The garage's table is placed where the player stands, moved to where the player goes, and put back.
        GameStart.Tap(Edit + "/SelectFurnitureWindow/FurnitureListWindow/m_bar_list/Bar0");
        GameStart.Until(() => GameStart.Screen().Contains("Place the Oak Table here?"), 300, "asked");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The Oak Table is placed"), 300, "placed");
        GameStart.Tap(Ok);
        GameStart.Until(() => EngineLoop.FindActive(Edit + "/Furnitures/Oak Table") != null, 300, "the table in the room");
        var layout = (IList)GameStart.Field(room, "layout");
        Assert.Equal(0, ((IList)GameStart.Field(room, "garage")).Count);
        PlayerController.inst.transform.position += new Vector3(3, 0, 2);
        GameStart.Tap(Edit + "/Furnitures/Oak Table");
        GameStart.Tap(Edit + "/FurnitureControl/FurnitureEditWindow/m_move_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("The Oak Table is moved here"), 300, "moved");
        GameStart.Tap(Ok);
        Assert.Equal(PlayerController.inst.transform.position, (Vector3)GameStart.Field(layout[0], "position"));
        GameStart.Tap(Edit + "/Furnitures/Oak Table");
        GameStart.Tap(Edit + "/FurnitureControl/FurnitureEditWindow/m_removal_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Put the Oak Table back in the garage?"), 300, "asked");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The Oak Table is back in the garage"), 300, "removed");
        GameStart.Tap(Ok);
        Assert.Empty(layout);
        Assert.Equal(1, ((IList)GameStart.Field(room, "garage")).Count);
        GameStart.Until(() => EngineLoop.FindActive(Edit + "/Furnitures/Oak Table") == null, 300, "the table gone");
        PublishLayout();
        GameStart.Until(() => NetManager.inst.channelFieldNo == 70 && UIManager.MainUIVisible && EngineLoop.FindActive(Edit) == null, 600, "back in the guild room");

        // The garage's table is sold for its sell price.
        GameStart.TapNpc("HousingKeeper");
        GameStart.Tap(Housing + "/m_sale_button_label");
        GameStart.Tap("UI Root (2D)/UIClient/FurnitureListWindow/m_bar_list/Bar0");
        GameStart.Until(() => GameStart.Screen().Contains("Sell the Oak Table for 10 G?"), 300, "asked");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The Oak Table was sold"), 300, "sold");
        Assert.Empty((IList)GameStart.Field(room, "garage"));
        Assert.Equal(10, (int)GameStart.Field(Server("FindCharacter", NetManager.inst.mainPlayer.playerNo), "money"));
        GameStart.Tap(Ok);
        GameStart.Tap(Housing + "/m_close_button_label");
        LeaveByTheGate();
    }

    /// <summary>The points of the guild of the character (GuildTests gets them by handing in items).</summary>
    static void SetGuildPoints(int characterNo, long points)
    {
        var guildNo = (int)GameStart.Field(Server("FindCharacter", characterNo), "guildNo");
        var guild = ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "guilds"))[guildNo];
        guild.GetType().GetField("points").SetValue(guild, points);
    }

    /// <summary>A new character founds a guild (as the client asks), opens the guild's room from the guild NPC's
    /// menu and goes in.</summary>
    static void ToGuildRoom(string name, string guild)
    {
        GameStart.ToField(name);
        GameStart.Run(NetManager.inst, Send(new GuildCreateRequest(guild, 0)));
        GuildManager.m_inst.GuildNpcMenuCreate();
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/GuildRoomButton");
        GameStart.Tap("UI Root (2D)/GuildRoomCreateWindow/m_CreateButton");
        GameStart.Until(() => NetManager.inst.isGuildRoomOpen, 100, "the room open");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/GuildRoomButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Guild Room"), 600, "in the guild room");
    }

    /// <summary>After a relogin: a member of a guild whose room is open hears it at login, so the guild NPC's room
    /// button goes to the room instead of the room's create page.</summary>
    [Fact]
    public void AMemberLoggingInWhileTheGuildRoomIsOpenIsOfferedTheRoom()
    {
        GameStart.ToTitle("Zora");
        using (var master = new OtherPlayer("Zeno"))
        {
            master.Exchange<GuildCreateRespons>(new GuildCreateRequest("Openers", 0));
            master.Exchange<CommandResponsePacket>(new CommandRequestPacket("GuildRoomOpen", "", false));
            // Zora joins the master's guild (GuildTests keeps how) and has left the tutorial
            var guildNo = (int)GameStart.Field(Server("FindCharacter", master.CharacterNo), "guildNo");
            var zora = GameStart.Characters[0];
            zora.GetType().GetField("guildNo").SetValue(zora, guildNo);
            ((System.Collections.Generic.List<int>)GameStart.Field(((IDictionary)GameStart.Field(GameStart.State, "guilds"))[guildNo], "memberNos")).Add((int)GameStart.Field(zora, "no"));
            var records = Server("RecordsOf", zora);
            records.GetType().GetField("tutorialCleared").SetValue(records, true);
        }
        GameStart.Tap("UGUI(Clone)/_preNGUICanvas/WebView/PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/GameStartButton");
        GameStart.Tap("UI Root (2D)/CharacterSelectWindow/m_LoginButton", 1200);
        GameStart.Tap("UI Root (2D)/ChannelSelectWindow/OKButton");
        GameStart.Until(() => UIManager.inst != null && UIManager.inst.mainUI != null && UIManager.MainUIVisible, 3000, "field");
        GuildManager.m_inst.GuildNpcMenuCreate();
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/GuildRoomButton");
        GameStart.Until(() => GameStart.Screen().Contains("Go to the room of Openers?"), 300, "the room offered");
        Assert.Null(EngineLoop.FindActive("UI Root (2D)/GuildRoomCreateWindow"));
    }

    const string Farm = "UI Root (2D)/UIClient/MainWindow";

    /// <summary>In the guild room, the master rents the guild farm in the rental frame, then (when asked) opens a new
    /// section, and goes into the farm.</summary>
    static void ToGuildFarm(bool openSection)
    {
        SetGuildPoints(NetManager.inst.mainPlayer.playerNo, 1000);
        GameStart.TapNpc("HousingKeeper");
        GameStart.Tap(Housing + "/m_facility_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Rent the Guild Farm for 7 days (") && GameStart.Screen().Contains("GP of the guild's 1000)?"), 300, "the rental");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("The Guild Farm is rented"), 300, "rented");
        GameStart.Tap(Ok);
        if (openSection)
        {
            GameStart.Tap(Housing + "/m_facility_button_label");
            GameStart.Until(() => GameStart.Screen().Contains("Go to the Guild Farm?"), 300, "the farm");
            GameStart.Tap(No);
            GameStart.Until(() => GameStart.Screen().Contains("Open a new section?"), 300, "a section");
            GameStart.Tap(Yes);
            GameStart.Until(() => GameStart.Screen().Contains("The section is open"), 300, "opened");
            GameStart.Tap(Ok);
        }
        GameStart.Tap(Housing + "/m_facility_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Go to the Guild Farm?"), 300, "the farm");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("Guild Farm") && NetManager.inst.channelFieldNo == 72, 600, "in the farm");
    }

    /// <summary>The guild mine's dig puts stone and wood into the guild's store as far as it keeps them (the
    /// rest is lost) and its ore into the bag; the next dig is not ready yet.</summary>
    [Fact]
    public void GuildMineGivesMaterialsToTheStoreUpToItsMostAndOreToTheBag()
    {
        ToGuildRoom("Sable", "Diggers");
        ToGuildFarm(false);
        var room = GuildRoomOfPlayer();
        room.GetType().GetField("stone").SetValue(room, 95);
        GameStart.TapNpc("MineKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("Into the guild's store: Stone x5, Wood x10"), 300, "the materials");
        GameStart.Tap(Ok);
        GameStart.Until(() => GameStart.Screen().Contains("The store is full, lost: Stone x5"), 300, "the loss");
        GameStart.Tap(Ok);
        GameStart.Tap("UI Root (2D)/UIClient/HarvestItemSelectWindow/AcceptButton");
        GameStart.Until(() => GameStart.Screen().Contains("Ore x2"), 300, "the ore");
        GameStart.Tap("UI Root (2D)/UIClient/HarvestResultWindow/m_ok_button_label");
        GameStart.Tap(Ok);
        GameStart.Until(() => UIManager.MainUIVisible && EngineLoop.FindActive("UI Root (2D)/UIClient") == null, 100, "the mine closed");
        Assert.Equal(100, room.GetType().GetField("stone").GetValue(room));
        Assert.Equal(10, room.GetType().GetField("wood").GetValue(room));
        var bag = (System.Collections.IList)GameStart.Field(Server("FindCharacter", NetManager.inst.mainPlayer.playerNo), "bag");
        Assert.Contains(bag.Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == 70211 && b.itemCount == 2);

        GameStart.TapNpc("MineKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("Nothing to dig yet: ready in 1 min"), 300, "not ready");
        GameStart.Tap(Ok);
        GameStart.Until(() => UIManager.MainUIVisible && EngineLoop.FindActive("UI Root (2D)/UIClient") == null, 100, "the mine closed");
    }

    /// <summary>The dig's accept window sends the ore to the item warehouse with its box button, not to the bag, and
    /// the harvest list offers it no more; its close asks and tells with its messages.</summary>
    [Fact]
    public void GuildMineOreSentToTheBoxGoesToTheWarehouse()
    {
        ToGuildRoom("Ysolde", "Delvers");
        ToGuildFarm(false);
        GameStart.TapNpc("MineKeeper");
        GameStart.Tap(Ok);
        GameStart.Tap("UI Root (2D)/UIClient/HarvestItemSelectWindow/m_Grid/ChallengeDungeonRewardBoxItemBar");
        GameStart.Tap("UI Root (2D)/UIClient/HarvestItemSelectAcceptWindow/WarehouseButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/UIClient/HarvestItemSelectAcceptWindow") == null, 300, "sent");
        var c = Server("FindCharacter", NetManager.inst.mainPlayer.playerNo);
        Assert.DoesNotContain(((System.Collections.IList)GameStart.Field(c, "bag")).Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == 70211);
        var storage = Server("StorageOf", c);
        var kept = (System.Collections.IList)storage.GetType().GetMethod("Garage").Invoke(storage, new object[] { InventoryType.GUILD_GARAGE });
        Assert.Contains(kept.Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == 70211 && b.itemCount == 2);
        var harvest = (GuildRoomField.IHarvestManager)GameStart.Field(Object.FindObjectOfType<GuildRoomField.HarvestItemSelectWindow>(), "m_harvest_manager");
        Assert.All(harvest.accept_items, i => Assert.Equal(0, i.item_amount));
        GameStart.Tap("UI Root (2D)/UIClient/HarvestItemSelectBagWindow/CloseButton");
        GameStart.Until(() => GameStart.Screen().Contains("What is left of the harvest is thrown away."), 300, "the question");
        GameStart.Tap(Yes);
        GameStart.Until(() => EngineLoop.FindActive(Yes) == null && GameStart.Screen().Contains("What is left of the harvest is thrown away."), 300, "the farm's message");
        GameStart.Tap(Ok);
    }

    /// <summary>The master rents the guild farm in the rental frame and opens a new section; in the
    /// farm a seed of the bag is planted in an empty plot, and once grown its harvest goes into the bag.</summary>
    [Fact]
    public void GuildFarmIsRentedAndItsSeedIsPlantedAndHarvestedIntoTheBag()
    {
        ToGuildRoom("Rusk", "Growers");
        CommonApi.CheatGetItem(70101, 2);
        ToGuildFarm(true);

        GameStart.TapNpc("FarmKeeper");
        GameStart.Until(() => EngineLoop.FindActive(Farm + "/m_scroll_panel/Bar2") != null && GameStart.Screen().Contains("Moss Seed x2"), 300, "the plots");
        GameStart.Tap(Farm + "/m_empty_window/m_decision_button_label");
        GameStart.Until(() => GameStart.Screen().Contains("Moss Seed is planted"), 300, "planted");
        System.Threading.Thread.Sleep(2100);
        GameStart.Tap(Ok);
        GameStart.Until(() => GameStart.Screen().Contains("Moss x3"), 300, "grown");
        GameStart.Tap(Farm + "/m_harvest_window/m_harvest_button_label");
        // the bag beside the harvest: a seed's bar reads no armour values
        GameStart.Until(() => GameStart.Screen().Contains("Moss Seed"), 300, "the bag");
        Assert.DoesNotContain("DEF", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/UIClient/HarvestItemSelectWindow/AcceptButton");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/UIClient/HarvestResultWindow") != null, 300, "the result");
        Assert.Contains("Moss x3", GameStart.Screen());
        GameStart.Tap("UI Root (2D)/UIClient/HarvestResultWindow/m_ok_button_label");
        GameStart.Tap(Ok);
        GameStart.Until(() => EngineLoop.FindActive(Farm + "/m_scroll_panel/Bar0") != null, 300, "the plots again");
        var bag = (System.Collections.IList)GameStart.Field(Server("FindCharacter", NetManager.inst.mainPlayer.playerNo), "bag");
        Assert.Contains(bag.Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == 70201 && b.itemCount == 3);
        Assert.Contains(bag.Cast<InventoryListResponsePacket.Bag>(), b => b.itemNo == 70101 && b.itemCount == 1);
        GameStart.Tap(Farm + "/m_close_button_label");
        GameStart.Until(() => UIManager.MainUIVisible && EngineLoop.FindActive("UI Root (2D)/UIClient") == null, 100, "the farm closed");
        LeaveByTheGate();
    }

    /// <summary>Asks the house to make a table: an empty frame, the category, the materials, yes.</summary>
    static void MakeTable()
    {
        GameStart.Tap(Housing + "/m_create_button_label");
        GameStart.Tap("UI Root (2D)/CategorySelectWindow/m_bar_list/Bar0");
        GameStart.Tap("UI Root (2D)/UIClient/LockReleaseMaterialSelectWindow/m_lock_release_furniture_create/furniture_create_button");
        GameStart.Until(() => GameStart.Screen().Contains("Make a Table? (stone 10, wood 10)"), 300, "the question");
        GameStart.Tap(Yes);
    }

    /// <summary>The guild room's rules on the server: only the master opens the guild room and its frames; a frame one member
    /// holds is not used by another, and a piece one member placed is not placed by another; a guild's room is its own.</summary>
    [Fact]
    public void OnlyTheMasterOpensTheRoomAndAFrameHeldByOneMemberIsNotUsedByAnother()
    {
        using (var master = new OtherPlayer("Thyra"))
        using (var member = new OtherPlayer("Ulrik"))
        using (var stranger = new OtherPlayer("Vesna"))
        {
            Assert.Equal(ServerApiResult.SUCCESS, master.Exchange<GuildCreateRespons>(new GuildCreateRequest("Keepers", 0)).result);
            Assert.Equal(ServerApiResult.SUCCESS, stranger.Exchange<GuildCreateRespons>(new GuildCreateRequest("Others", 0)).result);
            // the member joins the master's guild (GuildTests keeps how)
            var guildNo = (int)GameStart.Field(Server("FindCharacter", master.CharacterNo), "guildNo");
            Server("FindCharacter", member.CharacterNo).GetType().GetField("guildNo").SetValue(Server("FindCharacter", member.CharacterNo), guildNo);
            var guild = ((System.Collections.IDictionary)GameStart.Field(GameStart.State, "guilds"))[guildNo];
            ((System.Collections.Generic.List<int>)GameStart.Field(guild, "memberNos")).Add(member.CharacterNo);

            member.Send(new CommandRequestPacket("GuildRoomOpen", "", false));
            member.Exchange<CommandResponsePacket>(new CommandRequestPacket("GuildRoomOpenCheck", "", false));
            Assert.False((bool)GameStart.Field(Server("GuildRoomOf", Server("FindCharacter", member.CharacterNo)), "open"));
            master.Send(new CommandRequestPacket("GuildRoomOpen", "", false));
            member.Receive<CommandPacket>(p => p.command == "notify_guild_room_open");
            Assert.False((bool)GameStart.Field(Server("GuildRoomOf", Server("FindCharacter", stranger.CharacterNo)), "open"));

            var room = Server("GuildRoomOf", Server("FindCharacter", master.CharacterNo));
            room.GetType().GetField("stone").SetValue(room, 50);
            room.GetType().GetField("wood").SetValue(room, 50);
            Assert.Equal(ServerApiResult.SUCCESS, member.Exchange<GuildRoomHouseSlotLockResponsePacket>(new GuildRoomHouseSlotLockRequestPacket(0, true)).result);
            Assert.Equal(ServerApiResult.ERROR, master.Exchange<GuildRoomHouseSlotLockResponsePacket>(new GuildRoomHouseSlotLockRequestPacket(0, true)).result);
            Assert.Equal(ServerApiResult.ERROR, master.Exchange<GuildRoomHouseCreateResponsePacket>(new GuildRoomHouseCreateRequestPacket(0, 1, 0, 0, true)).result);
            Assert.Equal(ServerApiResult.SUCCESS, member.Exchange<GuildRoomHouseCreateResponsePacket>(new GuildRoomHouseCreateRequestPacket(0, 1, 0, 0, true)).result);

            Assert.Equal(ServerApiResult.SHORTAGE, master.Exchange<GuildRoomHouseSlotOpenResponsePacket>(new GuildRoomHouseSlotOpenRequestPacket(1)).result);
            SetGuildPoints(master.CharacterNo, 600);
            Assert.Equal(ServerApiResult.ERROR, member.Exchange<GuildRoomHouseSlotOpenResponsePacket>(new GuildRoomHouseSlotOpenRequestPacket(1)).result);
            Assert.Equal(ServerApiResult.SUCCESS, master.Exchange<GuildRoomHouseSlotOpenResponsePacket>(new GuildRoomHouseSlotOpenRequestPacket(1)).result);
            var slots = member.Exchange<GuildRoomHouseSlotInfoResponsePacket>(new GuildRoomHouseSlotInfoRequestPacket()).info;
            Assert.Equal(new[] { GuildRoomHouseSloteState.UNDER_PRODUCTION, GuildRoomHouseSloteState.EMPTY, GuildRoomHouseSloteState.LOCKED }, slots.Select(slot => slot.state));
            Assert.Equal(ServerApiResult.ERROR, member.Exchange<GuildRoomFacilityRentalResponsePacket>(new GuildRoomFacilityRentalRequestPacket(0, 1, 7, true)).result);

            // a garage piece placed by one member is not placed again by another, nor moved by another guild
            ((System.Collections.IList)GameStart.Field(room, "garage")).Add(new System.Collections.Generic.KeyValuePair<int, long>(70001, 900));
            Assert.Equal(ServerApiResult.SUCCESS, member.Exchange<GuildRoomHouseLayoutChangeResponsePacket>(new GuildRoomHouseLayoutChangeRequestPacket(900, 0, Vector3.one, 90, 0, 0, 0, 0)).result);
            Assert.Equal(ServerApiResult.NOT_FOUND, master.Exchange<GuildRoomHouseLayoutChangeResponsePacket>(new GuildRoomHouseLayoutChangeRequestPacket(900, 0, Vector3.zero, 0, 0, 0, 0, 0)).result);
            Assert.Equal(ServerApiResult.NOT_FOUND, stranger.Exchange<GuildRoomHouseLayoutChangeResponsePacket>(new GuildRoomHouseLayoutChangeRequestPacket(900, 1, Vector3.zero, 0, 0, 0, 0, 0)).result);
            var layout = master.Exchange<GuildRoomHouseLayoutGetResponsePacket>(new GuildRoomHouseLayoutGetRequestPacket());
            Assert.Equal(new long[] { 900 }, layout.furniture_uids);
            Assert.Equal(new[] { Vector3.one }, layout.positions);
        }
    }
}
