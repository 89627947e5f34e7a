/*
 * One evolution dungeon row: id, name, field, key item, limit_time, person_num, use_dp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EvolutionDungeonElement
{
    public EvolutionDungeonElement.ConsumeType consumeType;
    public int dungeon_id;
    public string dungeon_name;
    public int field_no;
    public int key_item_no;
    public int limit_time;
    public int person_num;
    public string supposition_inspection;
    public int use_dp;
    public enum ConsumeType
    {
        ITEM
    }
    /// <summary>
    /// Tag has only None, which the menu bar shows empty.
    /// </summary>
    public enum Tag
    {
        None
    }
}
