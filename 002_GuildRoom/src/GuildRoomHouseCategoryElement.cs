using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseCategoryElement
{
    public int category;
    public string name;
}
