using System;
using System.Collections.Generic;
using System.Linq;

public class FieldSpecialInfo
{
    public static FieldSpecialInfo SystemFieldLoby = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldLobyB = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldLobyC = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldPvpReception = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldQueDunReception = new FieldSpecialInfo();
    public static FieldSpecialInfo SystemFieldSiegeReception = new FieldSpecialInfo();
    public int fieldId;
    public enum FieldSpecialType
    {
        CHALLE_DUN_REWARD_BOX
    }
}
