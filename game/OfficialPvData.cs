using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvData : DatTable<OfficialPvElement>
{
    public OfficialPvElement find(int tournament_no) { return FindRow(tournament_no); }
    /// <summary>The tournaments running at a time whose entries one of the shops takes.</summary>
    public OfficialPvElement[] GetTournamentsBeingHeld(DateTime now, int[] shopNos)
    {
        return Array.FindAll(elements, e => e.tournament_start_date <= now && now <= e.tournament_end_date && Array.IndexOf(shopNos, e.shop_no) >= 0);
    }

    /// <summary>The tournaments whose icon is shown at a time.</summary>
    public OfficialPvElement[] GetTournamentIconPeriod(DateTime now)
    {
        return Array.FindAll(elements, e => e.icon_start_date <= now && now <= e.icon_end_date);
    }
}
