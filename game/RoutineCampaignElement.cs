/*
 * Campaign row: an id plus dpMagnification, the DP percent RoutineCampaignUtil applies (cost 10 at
 * 50 shows 5).
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class RoutineCampaignElement
{
    public int dpMagnification;
    public int id;
}
