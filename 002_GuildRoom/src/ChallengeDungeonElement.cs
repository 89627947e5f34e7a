using System;
using System.Collections.Generic;
using System.Linq;

public class ChallengeDungeonElement
{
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
    public enum Category
    {
        ADVENT,
        ALL,
        WILD
    }
    public enum ConsumeType
    {
        KeyItem
    }
}
