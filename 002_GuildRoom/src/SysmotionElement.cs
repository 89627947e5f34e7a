using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SysmotionElement
{
    public void GetAnimationClip(System.Action a0) {  }
    public AnimationClip animClip;
    public string motion_name;
    public string motion_type;
    public int sex_no;
    public int voiceStartTime;
    public string voiceType;
    public byte weapon_category;
}
