/*
 * Table of guild room facility rows; Find looks one up by int key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomFacilityData : DatTable<GuildRoomFacilityElement>
{
    public GuildRoomFacilityElement Find(int a0) { return FindRow(a0); }
}
