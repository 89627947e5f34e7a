/*
 * One emotion effect row: its id and a float play time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EmotionEffectElement
{
    public string effect_id;
    public float play_time;
}
