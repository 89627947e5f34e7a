using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvData : DatTable<OfficialPvElement>
{
    public void GetTournamentIconPeriod(DateTime a0) {  }
    public void GetTournamentsBeingHeld(DateTime a0, int[] a1) {  }
    public OfficialPvElement find(int a0) { return FindRow(a0); }
}
