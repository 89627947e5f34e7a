/*
 * One production slot: its index, recipe number, state and time left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseSlotInfo
{
    public int left_time;
    public int recipe_no;
    public int slot_index;
    public GuildRoomHouseSloteState state;
}
