using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseLevelUpElement
{
    public int level;
    /// <summary>The most stone and wood the house keeps at this level.</summary>
    public int stone_max;
    public int wood_max;
}
