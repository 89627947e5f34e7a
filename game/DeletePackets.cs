/*
 * Delete packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Response for DELETE_CHR_LIST; it declares no data fields itself, only the nested
/// DeleteCharacterInfo type.
/// </summary>
public class DeleteChrListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DELETE_CHR_LIST; } }

    /// <summary>
    /// One entry: name, number, level, reincarnation count and sex, plus face, feature, hair and
    /// colour numbers, and the head, tops, bottoms and weapon numbers with their avatar
    /// counterparts and avatar accessories A to D.
    /// </summary>
    public class DeleteCharacterInfo
    {
        public int avatarAccessoryA_no;
        public int avatarAccessoryB_no;
        public int avatarAccessoryC_no;
        public int avatarAccessoryD_no;
        public int avatarBottoms_no;
        public int avatarHead_no;
        public int avatarLeftweapon_no;
        public int avatarRightweapon_no;
        public int avatarTops_no;
        public int body_color_no;
        public int bottoms_no;
        public int face_no;
        public int feature_no;
        public int hair_color_no;
        public int hair_no;
        public int head_no;
        public int leftweapon_no;
        public int level;
        public string name;
        public int number;
        public int reincarnationCount;
        public int rightweapon_no;
        public int sex_no;
        public int tops_no;
    }
}

/// <summary>
/// Sends the ids of sent friend mails to delete as one int array; the answer's ServerApiResult is
/// named Result, capitalised unlike the result fields of other answers.
/// </summary>
public class DeleteSendFriendMailRequestPacket : RequestPacket<DeleteSendFriendMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DELETE_SEND_FRIEND_MAIL; } }
    public int[] ids;

    /// <summary>
    /// Private, so outside code supplies the id array through the public constructor.
    /// </summary>
    private DeleteSendFriendMailRequestPacket()
    {
    }

    public DeleteSendFriendMailRequestPacket(int[] ids)
    {
        this.ids = ids;
    }
}

public class DeleteSendFriendMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DELETE_SEND_FRIEND_MAIL; } }
    public ServerApiResult Result;
}

/// <summary>
/// Guild mail counterpart of the friend mail delete request, with the same int id array and the
/// same shape of answer.
/// </summary>
public class DeleteSendGuildMailRequestPacket : RequestPacket<DeleteSendGuildMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DELETE_SEND_GUILD_MAIL; } }
    public int[] ids;

    private DeleteSendGuildMailRequestPacket()
    {
    }

    public DeleteSendGuildMailRequestPacket(int[] ids)
    {
        this.ids = ids;
    }
}

public class DeleteSendGuildMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DELETE_SEND_GUILD_MAIL; } }
    public ServerApiResult Result;
}
