/*
 * One achievement's clear record: its number and whether its reward was taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct AchieveClearInfo
{
    public int achive_no;
    public bool gained;
}
