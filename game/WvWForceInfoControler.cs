/*
 * Names and icons of the world-versus-world forces: a force's name (string table
 * "WVW_FORCE_NAME_<force>"; empty for an unknown force) and the icon of a force at a rank
 * ("wvw_force_<force>_<rank>").
 */
using System;

public static class WvWForceInfoControler
{
    public static string GetForceName(int forceNo)
    {
        StringTable.TableData data;
        return Enum.TryParse("WVW_FORCE_NAME_" + forceNo, out data) ? StringTable.GetStringTable(data) : string.Empty;
    }

    public static string GetForceIconName(int forceNo, int rankId)
    {
        return "wvw_force_" + forceNo + "_" + rankId;
    }
}
