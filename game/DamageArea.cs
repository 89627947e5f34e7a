/*
 * One hit area of a monster: a sphere of damage_radius around a bone (bone_name), shifted by
 * position_x/y/z; an empty bone name puts it at the monster's position.
 */
using System;

[Serializable]
public class DamageArea
{
    public string bone_name;
    public float position_x;
    public float position_y;
    public float position_z;
    public float damage_radius;
}
