/*
 * What one field frame of the guild room holds: its number, its state (1 empty, 2 growing, 3 ready to
 * harvest), the seed planted, when it finishes growing, and what can be harvested from it.
 */
using System;
using System.Collections.Generic;

public class FrameSituation
{
    public int index;
    public int state;
    public int seed_id;
    public DateTime finish_time;
    public List<HarvestInfo> harvest_items = new List<HarvestInfo>();

    public bool is_empty
    {
        get { return state == 1; }
    }
}
