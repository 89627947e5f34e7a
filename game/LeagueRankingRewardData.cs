/*
 * A class with no fields; its Dispose method has an empty body.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LeagueRankingRewardData
{
    public void Dispose() {  }
}
