/*
 * Seed table; the seed manager and windows look seeds up by item number through Find.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomSeedItemData : DatTable<GuildRoomSeedItemElement>
{
    public GuildRoomSeedItemElement Find(int a0) { return FindRow(a0); }
}
