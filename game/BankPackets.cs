/*
 * Bank packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the amount to deposit as an int, under BANK_DEPOSIT; the reply type is
/// BankDepositResponse, which uses the same packet type.
/// </summary>
public class BankDepositRequest : RequestPacket<BankDepositResponse>
{
    public override PacketType packetType { get { return PacketType.BANK_DEPOSIT; } }
    public int depositMoney;

    /// <summary>
    /// Private, so other classes can build this request only through the constructor that takes the
    /// amount.
    /// </summary>
    private BankDepositRequest()
    {
    }

    public BankDepositRequest(int depositMoney)
    {
        this.depositMoney = depositMoney;
    }
}

public class BankDepositResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BANK_DEPOSIT; } }
    /// <summary>
    /// The server's outcome of the deposit, as a ServerApiResult.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Has no fields: the BANK_STATUS packet type alone makes the request.
/// </summary>
public class BankStatusRequest : RequestPacket<BankStatusResponse>
{
    public override PacketType packetType { get { return PacketType.BANK_STATUS; } }

    public BankStatusRequest()
    {
    }
}

public class BankStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BANK_STATUS; } }
    /// <summary>
    /// The balance is a long, while the deposit and withdraw amounts are int.
    /// </summary>
    public long money;
}

public class BankWithdrawRequest : RequestPacket<BankWithdrawResponse>
{
    public override PacketType packetType { get { return PacketType.BANK_WITHDRAW; } }
    public int withdrawMoney;

    /// <summary>
    /// Private, so other classes must give the amount to withdraw.
    /// </summary>
    private BankWithdrawRequest()
    {
    }

    public BankWithdrawRequest(int withdrawMoney)
    {
        this.withdrawMoney = withdrawMoney;
    }
}

public class BankWithdrawResponse : ResponsePacket
{
    /// <summary>
    /// The reply carries only its packet type and has no result field, unlike BankDepositResponse.
    /// </summary>
    public override PacketType packetType { get { return PacketType.BANK_WITHDRAW; } }
}
