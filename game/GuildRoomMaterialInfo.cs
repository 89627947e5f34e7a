/*
 * One guild material count; MiningManager compares these before and after a dig.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomMaterialInfo
{
    public int item_count;
    public int item_id;
}
