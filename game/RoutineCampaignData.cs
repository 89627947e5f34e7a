/*
 * Campaign table that RoutineCampaignUtil searches by quest id, dungeon key item or NPC number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class RoutineCampaignData : DatTable<RoutineCampaignElement>
{
    public RoutineCampaignElement Find(object a0) { return FindRow(a0); }
}
