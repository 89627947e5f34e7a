/*
 * Table of house level rows; FindInLevel hands its key straight to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseLevelUpData : DatTable<GuildRoomHouseLevelUpElement>
{
    public GuildRoomHouseLevelUpElement FindInLevel(object a0) { return FindRow(a0); }
}
