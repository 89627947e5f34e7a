/*
 * A table of TotalPointRankingEventRoomElement rows; find looks up by int key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TotalPointRankingEventRoomData : DatTable<TotalPointRankingEventRoomElement>
{
    public TotalPointRankingEventRoomElement find(int a0) { return FindRow(a0); }
}
