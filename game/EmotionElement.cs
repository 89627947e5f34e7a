/*
 * One emotion row: its number, names, icon, up to three motions with play times, and the weapon
 * display settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EmotionElement
{
    public EmotionEffectElement GetRandomStartEffect(int a0) {  return default; }
    public string action_tag_name;
    public float break_time;
    public int clear_quest;
    public string emotion_Description;
    public string emotion_name;
    public int emotion_no;
    public string iconPath;
    public bool loopFlag;
    public float motion1_playTime;
    public float motion3_playTime;
    public string motion_type1;
    public string motion_type2;
    public string motion_type3;
    /// <summary>
    /// EmotionData.IsReleaseCheck sets this to whether the server's list holds emotion_no.
    /// </summary>
    public bool release;
    public bool weapon_Disp;
    public int weapon_category;
}
