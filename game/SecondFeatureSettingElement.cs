using System;
using System.Collections.Generic;
using System.Linq;

public class SecondFeatureSettingElement
{
    public bool IsStoneUnlockOk;
    public List<int> needMasterJobIDList = new List<int>();
    /// <summary>Item number -> how many of it unlocking takes.</summary>
    public Dictionary<int, int> unlockItemDict = new Dictionary<int, int>();
    public int unlockLevel;
}
