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
    public bool isDuringPeriod(DateTime a0) {  return default; }
    public bool isPermitLocale;
    public string name;
    public static class HIDE_PATTERN
    {
        public const int DELETE = 0;
        public const int HIDE_BEFORE_CLEAR = 1;
    }
}
