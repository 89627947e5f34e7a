/*
 * Table whose rows are house slots: index, recipe, state and time left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseSlotData : DatTable<GuildRoomHouseSlotInfo>
{

}
