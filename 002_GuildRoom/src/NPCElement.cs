using System;
using System.Collections.Generic;
using System.Linq;

public class NPCElement
{
    public bool CheckDispTime(object a0) {  return default; }
    public bool ContainShopNo(object a0) {  return default; }
    public CustomNPCElement custom_element;
    public int directionY;
    public int fieldNo;
    public string iconAdjust;
    public string iconName;
    public bool isPermitLocale;
    public bool is_custom_npc;
    public string message1;
    public string message2;
    public string modelPath;
    public string name;
    public int npcNo;
    public int npcType;
    public int objType;
    public bool receive_damage;
    public string resident_effect_id;
}
