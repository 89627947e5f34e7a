/*
 * Holds no fields; Clear takes no arguments and returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TechnicalBattleRankingRewardData
{
    public void Clear() {  }
}
