using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomSeedItemElement
{
    public string name;
}
