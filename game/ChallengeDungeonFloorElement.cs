/*
 * One floor row of a challenge dungeon, holding its floor id and field number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChallengeDungeonFloorElement
{
    public int field_no;
    public int floor_id;
}
