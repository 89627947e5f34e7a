/*
 * One buff entry of the buff list answer; plain data fields only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExInfo
{
    public int id;
    public int item_no;
    public int time_abs_end;
    public int time_abs_use;
    public int time_end;
    public int time_use;
}
