/*
 * Looks up NPC rows by their number through the table's FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NPCData : DatTable<NPCElement>
{
    public NPCElement find(int npc_no) { return FindRow(npc_no); }
}
