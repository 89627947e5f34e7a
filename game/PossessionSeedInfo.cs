/*
 * Holds one owned seed: its seed id, item uid and amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PossessionSeedInfo
{
    public int amount;
    public long item_uid;
    public int seed_id;
}
