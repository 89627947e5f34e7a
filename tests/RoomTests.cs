using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 12-15: the guild room, its field and mine, and the my room.
public class RoomTests
{
    const string Open = "UI Root (2D)/OpenWindow";
    const string Menu = "UI Root (2D)/MenuWindow";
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
}
