/*
 * Defense table; find gives the first row whose first column matches, else null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DefenseData : DatTable<DefenseElement>
{
    public DefenseElement find(int a0) { return FindRow(a0); }
}
