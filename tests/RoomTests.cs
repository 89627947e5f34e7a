using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 12-15: the guild room, its field and mine, and the my room.
public class RoomTests
{
    const string Open = "UI Root (2D)/OpenWindow";
    const string Menu = "UI Root (2D)/MenuWindow";
    const string Select = "UI Root (2D)/RoomSelectWindow";
    const string Edit = "UI Root (2D)/UIClient";
    const string List = "UI Root (2D)/FurnitureListWindow";
    const string Ok = "UI Root (2D)/OKWindow2/m_ok_button_label";
    const string Yes = "UI Root (2D)/YesNoWindow/m_yes_button_label";

    /// <summary>The server's my room of the character.</summary>
    static object MyRoomOf(int characterNo)
    {
        return ((IDictionary)GameStart.Field(GameStart.State, "myRooms"))[characterNo];
    }

    /// <summary>Job 15: the room keeper sells a room to whom has the money, and its owner goes into it.</summary>
    [Fact]
    public void MyRoomIsBoughtWithEnoughMoneyAndTheOwnerGoesIn()
    {
        GameStart.ToField("Rina");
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

        // Editing the room: the furniture in the bag is listed; publishing the layout ends the editing.
        GameStart.Tap("_roomIconGrid/RoomEditIcon/_button");
        GameStart.Tap(Edit + "/FurniturePlacementWindow/m_furniture_button");
        GameStart.Until(() => EngineLoop.FindActive(List + "/m_bar_list/Bar1") != null, 300, "the furniture");
        Assert.Contains("Oak Table", GameStart.Screen());
        Assert.Contains("Lamp", GameStart.Screen());
        GameStart.Tap(List + "/m_back_button_label");
        GameStart.Tap(Edit + "/FurniturePlacementWindow/m_publish_menu_button");
        GameStart.Tap(Edit + "/PublishMenuWindow/m_publish_button");
        GameStart.Tap(Yes);
        GameStart.Until(() => GameStart.Screen().Contains("Layout saved"), 300, "published");
        GameStart.Tap(Ok);
        GameStart.Until(() => UIManager.MainUIVisible && EngineLoop.FindActive(Edit) == null, 100, "the editing ended");
        Assert.True((bool)GameStart.Field(MyRoomOf(NetManager.inst.mainPlayer.playerNo), "published"));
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

    /// <summary>Job 15: the rooms of the owner's friends are listed to visit, and a room whose owner is no longer a
    /// friend is refused.</summary>
    [Fact]
    public void FriendsRoomIsListedAndEnteredAndRefusedOnceTheyAreNoLongerFriends()
    {
        GameStart.ToField("Sora");
        CommonApi.CheatChangeMoney(1000);
        GameStart.Run(NetManager.inst, Send(new MyRoomOpenRoomRequestPacket(1)));
        using (var friend = RoomOwner("Tama"))
        using (var stranger = RoomOwner("Ueda"))
        {
            Befriend(friend);

            GameStart.TapNpc("RoomKeeper");
            GameStart.Tap(Menu + "/m_go_other_room_button");
            GameStart.Until(() => EngineLoop.FindActive(Select + "/m_bar_list/Bar0") != null, 300, "the rooms");
            Assert.Contains("Tama", GameStart.Screen());
            Assert.DoesNotContain("Ueda", GameStart.Screen());

            friend.Exchange<FriendDelRespons>(new FrinedDelRequest(NetManager.inst.mainPlayer.playerNo));
            GameStart.Tap(Select + "/m_bar_list/Bar0");
            GameStart.Until(() => GameStart.Screen().Contains("Cannot enter"), 300, "refused");
            GameStart.Tap(Ok);
            Befriend(friend);
            GameStart.Tap(Select + "/m_bar_list/Bar0");
            GameStart.Until(() => GameStart.Screen().Contains("My Room") && NetManager.inst.channelFieldNo == 71, 600, "in Tama's room");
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

    /// <summary>Job 12: the guild master opens the guild room from the guild NPC's menu and goes in; the housing
    /// keeper makes a furniture of a category from the guild's materials (refused while they are too few), and the
    /// finished furniture goes to the garage.</summary>
    [Fact]
    public void GuildRoomIsOpenedAndEnteredAndItsHouseMakesFurnitureFromMaterials()
    {
        GameStart.ToField("Gil");
        GameStart.Run(NetManager.inst, Send(new GuildCreateRequest("Builders", 0)));
        GuildManager.m_inst.GuildNpcMenuCreate();
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/GuildRoomButton");
        GameStart.Tap("UI Root (2D)/GuildRoomCreateWindow/m_CreateButton");
        GameStart.Until(() => NetManager.inst.isGuildRoomOpen, 100, "the room open");
        GameStart.Tap("UI Root (2D)/GuildNpcMenu/GuildRoomButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Guild Room"), 600, "in the guild room");

        GameStart.TapNpc("HousingKeeper");
        GameStart.Until(() => GameStart.Screen().Contains("Stone 0/100"), 300, "the house");
        Assert.Contains("Housing Lv.1", GameStart.Screen());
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
}
