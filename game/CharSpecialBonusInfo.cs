/*
 * Three remaining times in seconds, one each for the dropup, expup and statusup bonuses, carried
 * by CharSpecialBonusInfoResponsePacket.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CharSpecialBonusInfo
{
    public float dropup_rest_sec;
    public float expup_rest_sec;
    public float statusup_rest_sec;
}
