/*
 * Defense table row: id, join count, level and reincarnation bounds, a time limit in seconds and a
 * shop number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DefenseElement
{
    public int id;
    public int join_num;
    public int limit_lv_max;
    public int limit_lv_min;
    public int limit_reincarnation_max;
    public int limit_reincarnation_min;
    public int limit_time_sec;
    public int shop_no;
}
