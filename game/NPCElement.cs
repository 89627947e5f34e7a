using System;
using System.Collections.Generic;
using System.Linq;

public class NPCElement
{
    public CustomNPCElement custom_element;
    public int directionY;
    public int fieldNo;
    public UnityEngine.Vector2 iconAdjust;
    public string iconName;
    public bool isPermitLocale;
    public bool is_custom_npc;
    public string message1;
    public string message2;
    public string modelPath;
    public string name;
    public int npcNo;
    public int npcType;
    /// <summary>Where the NPC stands in its field.</summary>
    public UnityEngine.Vector3 position;
    public int objType;
    public bool receive_damage;
    public string resident_effect_id;
    /// <summary>First and last moment the NPC is shown; both empty means always.</summary>
    public DateTime dispStartTime;
    public DateTime dispEndTime;

    /// <summary>The shops the NPC keeps, split at ','.</summary>
    public int[] shopNoS = new int[0];

    /// <summary>Whether the NPC is shown at a time.</summary>
    public bool CheckDispTime(DateTime now)
    {
        if (dispStartTime != default(DateTime) && now < dispStartTime) return false;
        if (dispEndTime != default(DateTime) && now > dispEndTime) return false;
        return true;
    }

    public bool ContainShopNo(int shopNo)
    {
        return Array.IndexOf(shopNoS, shopNo) >= 0;
    }
}
