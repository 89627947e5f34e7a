using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomSeedItemElement
{
    /// <summary>The seed's item number.</summary>
    public int id;
    public string name;
}
