/*
 * A room row of three ints: limitTimeSec, roomID and waitTimeSec.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TotalPointRankingEventRoomElement
{
    public int limitTimeSec;
    public int roomID;
    public int waitTimeSec;
}
