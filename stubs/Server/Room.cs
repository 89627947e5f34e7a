// Stand-in for the game's server: the rooms. A character buys (opens) its my room with money and
// enters it, and so may its friends; the room's owner publishes the room's layout when editing ends.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    public class MyRoom
    {
        public int type;
        public bool published;
    }

    /// <summary>The my rooms by their owner's character number.</summary>
    readonly Dictionary<int, MyRoom> myRooms = new Dictionary<int, MyRoom>();

    /// <summary>Visitors a room takes (its base info's capacity; 0 says the character has no room yet).</summary>
    public const int MyRoomCapacity = 10;

    /// <summary>Price and level of a room (the client's MyRoomTypeData and MyRoomCreateLevel).</summary>
    public const int MyRoomCost = 1000;
    public const int MyRoomLevel = 1;

    void On(Session session, MyRoomGetBaseInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var info = new MyRoomBaseInfo { Capacity = myRooms.ContainsKey(request.character_no) ? MyRoomCapacity : 0 };
        answers.Add(new MyRoomGetBaseInfoResponsePacket { Info = info, Result = ServerApiResult.SUCCESS });
    }

    /// <summary>Opens the character's room of the asked type, paying its price.</summary>
    void On(Session session, MyRoomOpenRoomRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new MyRoomOpenRoomResponsePacket { Result = ServerApiResult.SUCCESS };
        if (c == null || myRooms.ContainsKey(c.no)) response.Result = ServerApiResult.ERROR;
        else if (c.money < MyRoomCost) response.Result = ServerApiResult.not_enough_money;
        else if (c.level < MyRoomLevel) response.Result = ServerApiResult.ERROR;
        else
        {
            c.money -= MyRoomCost;
            myRooms[c.no] = new MyRoom { type = request.myroom_type };
        }
        answers.Add(response);
        if (c != null) answers.Add(Status(session));
    }

    /// <summary>A character enters its own room and the rooms of the characters it is friends with.</summary>
    bool MayEnterMyRoom(Character visitor, int owner)
    {
        if (visitor == null || !myRooms.ContainsKey(owner)) return false;
        return owner == visitor.no || visitor.friendNos.Contains(owner);
    }

    void On(Session session, MyRoomCheckEnterRequestPacket request, List<ResponsePacket> answers)
    {
        var result = MayEnterMyRoom(session.character, request.character_no) ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND;
        answers.Add(new MyRoomCheckEnterResponsePacket { Result = result });
    }

    void On(Session session, MyRoomGetLayoutInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var result = MayEnterMyRoom(session.character, request.character_no) ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND;
        answers.Add(new MyRoomGetLayoutInfoResponsePacket { Infos = new MyRoomLayoutInfo[0], Result = result });
    }

    /// <summary>The other characters' rooms that the character may enter.</summary>
    void On(Session session, MyRoomGetEnableRoomsRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var infos = myRooms.Keys.Where(owner => c != null && owner != c.no && MayEnterMyRoom(c, owner))
            .Select(owner => new MyRoomFriendInfo { CharacterNo = owner, Name = FindCharacter(owner).name });
        answers.Add(new MyRoomGetEnableRoomsResponsePacket { Infos = infos.ToArray(), Result = ServerApiResult.SUCCESS });
    }

    /// <summary>The owner ends the editing of its room: the layout is published.</summary>
    void On(Session session, MyRoomFinishLayoutChangeRequestPacket request, List<ResponsePacket> answers)
    {
        MyRoom room;
        bool own = session.character != null && myRooms.TryGetValue(session.character.no, out room) && (room.published = true);
        answers.Add(new MyRoomFinishLayoutChangeResponsePacket { Result = own ? ServerApiResult.SUCCESS : ServerApiResult.NOT_FOUND });
    }
}
