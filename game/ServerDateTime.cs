using System;

/// <summary>A date and time on the server's clock (ServerTimeManager.SeverTime), usable wherever a DateTime is.</summary>
public struct ServerDateTime
{
    readonly DateTime m_Value;

    public ServerDateTime(DateTime value)
    {
        m_Value = value;
    }

    public static implicit operator ServerDateTime(DateTime value)
    {
        return new ServerDateTime(value);
    }

    public static implicit operator DateTime(ServerDateTime value)
    {
        return value.m_Value;
    }
}
