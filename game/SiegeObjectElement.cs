using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeObjectElement
{
    public int fieldNo;
    public int id;
    public int portalNo;
    public UnityEngine.Vector3 pos;
    public int rot;
    /// <summary>What the object is (e.g. GuildGardian, Gardian, GateDef).</summary>
    public string var_name;
}
