/*
 * Pairs a recipe number with a remaining time span; holds data only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CreationBonusInfo
{
    public int recipe_no;
    public System.TimeSpan rest_time;
}
