using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A friend whose room the player may enter: the room owner's character number and name.</summary>
public class MyRoomFriendInfo
{
    public int CharacterNo;
    public string Name;
}
