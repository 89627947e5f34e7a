/*
 * Game packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server to draw from gacha gacha_no; the generic argument names GameGachaDoResponse as
/// its answer, and both report GAME_GACHA_DO.
/// </summary>
public class GameGachaDoRequest : RequestPacket<GameGachaDoResponse>
{
    public override PacketType packetType { get { return PacketType.GAME_GACHA_DO; } }
    public int gacha_no;
    public bool do_set;

    /// <summary>
    /// Kept private, so code outside the class builds the request only through the constructor that
    /// sets both fields.
    /// </summary>
    private GameGachaDoRequest()
    {
    }

    public GameGachaDoRequest(int gacha_no, bool do_set)
    {
        this.gacha_no = gacha_no;
        this.do_set = do_set;
    }
}

public class GameGachaDoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GAME_GACHA_DO; } }
    /// <summary>
    /// What the draw gave: items by item number, and pets, each named by an item number of its own.
    /// </summary>
    public GainItemInfo[] gain_item_infoS;
    public GainPetInfo[] gain_pet_infoS;

    public class GainItemInfo
    {
        public int item_no;
    }

    public class GainPetInfo
    {
        public int pet_symbol_item_no;
    }
}

public class GameGachaListLineupResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GAME_GACHA_LIST_LINEUP; } }
    public GameGachaListLineupResponse.LineupData[] dataS;

    public class LineupData
    {
        public int item_no;
    }
}

/// <summary>
/// Asks for a gacha's lineup; its answer type reports GAME_GACHA_LIST_LINEUP, a different type code
/// from this request's GAME_GACHA_LIST.
/// </summary>
public class GameGachaListRequest : RequestPacket<GameGachaListLineupResponse>
{
    public override PacketType packetType { get { return PacketType.GAME_GACHA_LIST; } }
    public int gacha_no;

    private GameGachaListRequest()
    {
    }

    public GameGachaListRequest(int gacha_no)
    {
        this.gacha_no = gacha_no;
    }
}
