using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianElement
{
    public int id;
    public GuildGuardianElement.Item[] items = new GuildGuardianElement.Item[0];
    public int mob_no;
    public string name;
    public bool rare;
    /// <summary>An item the guardian asks for and how many.</summary>
    public struct Item
    {
        public int no;
        public int amount;
    }
}
