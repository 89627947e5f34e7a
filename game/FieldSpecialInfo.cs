using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A special place of a field (a row of FieldSpecials): the system fields the code goes to by name
/// (SystemFieldLoby, ...), and spots such as where the challenge dungeon's reward boxes stand.
/// </summary>
public struct FieldSpecialInfo
{
    public static FieldSpecialInfo SystemFieldLoby = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldLobyB = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldLobyC = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldPvpReception = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldQueDunReception = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldSiegeReception = new FieldSpecialInfo();
    /// <summary>The name of a system field (as the static members above), empty for other rows.</summary>
    public string name;
    public FieldSpecialInfo.FieldSpecialType type;
    public int fieldId;
    public UnityEngine.Vector3 pos;
    public enum FieldSpecialType
    {
        NONE,
        CHALLE_DUN_REWARD_BOX
    }
}
