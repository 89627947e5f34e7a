using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomHouseCategoryElement
{
    public int category;
    public string name;
    /// <summary>The stone and wood a furniture of the category takes.</summary>
    public int stone;
    public int wood;
}
