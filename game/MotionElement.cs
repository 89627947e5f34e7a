/*
 * One MotionData row, pairing mot_anim_name with prefab_path_anim_name strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MotionElement
{
    public string mot_anim_name;
    public string prefab_path_anim_name;
}
