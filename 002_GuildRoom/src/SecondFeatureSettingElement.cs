using System;
using System.Collections.Generic;
using System.Linq;

public class SecondFeatureSettingElement
{
    public bool IsStoneUnlockOk;
    public int[] needMasterJobIDList;
    public int[] unlockItemDict;
    public int unlockLevel;
}
