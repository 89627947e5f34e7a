/*
 * Named server commands with arguments, sent as a CommandRequestPacket whose arguments are joined
 * by spaces. RequestCommand only sends; CallCommand waits for the answer to the same command and
 * hands its result fields to the caller.
 */
using System;
using UnityEngine;

public static class GameCommandApi
{
    static string JoinArgs(object[] args)
    {
        return args == null ? string.Empty : string.Join(" ", Array.ConvertAll(args, arg => Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture)));
    }

    public static void RequestCommand(string command, params object[] args)
    {
        NetManager.inst.SendPacket(new CommandRequestPacket(command, JoinArgs(args), false), true);
    }

    public static Coroutine CallCommand(Action<string[]> dst, string command, params object[] args)
    {
        return NetManager.inst.ExchangePacketWithTrap<CommandResponsePacket>(res => dst(res.resultS), new CommandRequestPacket(command, JoinArgs(args), false), res => res.command == command);
    }

    public static Coroutine CallCommand_WaitDialog(Action<string[]> dst, string command, params object[] args)
    {
        return CallCommand_WaitDialog(dst, null, command, args);
    }

    /// <summary>As above; cancel runs when the player gives up waiting in the dialog.</summary>
    public static Coroutine CallCommand_WaitDialog(Action<string[]> dst, Action cancel, string command, params object[] args)
    {
        return NetManager.inst.ExchangePacketWithTrapAndDialog<CommandResponsePacket>(res => dst(res.resultS), cancel, new CommandRequestPacket(command, JoinArgs(args), false), res => res.command == command);
    }

    public static void RequestDebugCommand(string command, params object[] args)
    {
        NetManager.inst.SendPacket(new CommandRequestPacket(command, JoinArgs(args), true), true);
    }

    public static void RequestDebugEvalSkillCommand(SeatNo seatId, Vector3 pos, string command)
    {
        RequestDebugCommand("evalskill", (int)seatId, pos.x, pos.y, pos.z, command);
    }
}
