/*
 * All the fields of one inventory item in a single record, from amounts and level to its lock and
 * release state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FullItemInfo
{
    public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array;
    /// <summary>
    /// The only nullable number here, so an absent count can be told apart from zero.
    /// </summary>
    public byte? arousal_count;
    public int build_exp;
    public int build_lv;
    public int element_item_no;
    public int[] extend_item_noS;
    public int item_amount;
    public int item_no;
    public long item_uid;
    public bool locked;
    public int monster_type;
    public int released_character_no;
    public int slot_amount;
    public int slot_capcity;
    public int uneven_reduce;
}
