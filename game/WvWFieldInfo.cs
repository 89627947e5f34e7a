using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A field of world-vs-world (a row of WvWFieldData, and what the server lists).</summary>
public class WvWFieldInfo
{
    public int field_no;
    /// <summary>The team (force) whose lobby room the field is; 0 for other fields.</summary>
    public int lobby_team;
    /// <summary>Whether the core field's state reaches this field.</summary>
    public bool affected_by_core;
}
