/*
 * One achievement row: its number, name, category, hide pattern, locale flag and the earning
 * period that isDuringPeriod checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AchievementElement
{
    public int achive_no;
    public string buff;
    public string categoryName;
    public string google_achieve_id;
    public int hide;
    public bool isPermitLocale;
    public string name;
    public static class HIDE_PATTERN
    {
        public const int DELETE = 0;
        public const int HIDE_BEFORE_CLEAR = 1;
    }
    /// <summary>When the achievement can be earned; empty ends mean no limit.</summary>
    public DateTime start_date;
    public DateTime end_date;

    /// <summary>
    /// Both ends are inclusive, so a now equal to start_date or end_date gives true; with both ends
    /// default, every now gives true.
    /// </summary>
    public bool isDuringPeriod(DateTime now)
    {
        return (start_date == default(DateTime) || start_date <= now) && (end_date == default(DateTime) || now <= end_date);
    }
}
