/*
 * A value type with one field, round_no; each copy is independent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct TournamentData
{
    public int round_no;
}
