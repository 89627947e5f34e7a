using System;
using System.Collections.Generic;
using System.Linq;

public class ChallengeDungeonElement
{
    /// <summary>The dungeon's number: the table's key, and the mission a room of it is made for.</summary>
    public int mission_no;
    public ChallengeDungeonElement.Category category;
    public ChallengeDungeonElement.ConsumeType consumeType;
    public string dispMessage;
    public string dungeon_name;
    public bool isGuildOnly;
    public int key_item_no;
    public int limit_inspection;
    public double limit_time;
    public int open_fee;
    public float open_fee_scale;
    public string person_num;
    public bool pet_box_check;
    public int portal_pop_pos;
    public string supposition_inspection;
    public int use_dp;
    /// <summary>Kinds 1 to 6, and ALL (7) for the lists of every kind.</summary>
    public enum Category
    {
        WILD = 1,
        ADVENT = 2,
        ALL = 7
    }
    public enum ConsumeType
    {
        KeyItem
    }
}
