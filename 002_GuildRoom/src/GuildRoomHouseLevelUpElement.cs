using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseLevelUpElement
{
    public int level;
}
