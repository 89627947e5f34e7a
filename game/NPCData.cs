using System;
using System.Collections.Generic;
using System.Linq;

public class NPCData : DatTable<NPCElement>
{
    public NPCElement find(int a0) { return FindRow(a0); }
}
