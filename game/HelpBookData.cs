/*
 * Help book table; find looks a row up by its integer key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HelpBookData : DatTable<HelpBookElement>
{
    public HelpBookElement find(int a0) { return FindRow(a0); }
}
