using System;
using System.Collections.Generic;
using System.Linq;

public class LoginBonussData : DatTable<LoginBonussElement>
{
    public LoginBonussElement find(int day) { return FindRow(day); }
    /// <summary>The bonus of the calendar's last day (the row of the greatest day), or null without rows.</summary>
    public LoginBonussElement getFinalDay() { return elements.OrderByDescending(e => e.day).FirstOrDefault(); }
}
