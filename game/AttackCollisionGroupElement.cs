/*
 * Group row; AttackCollisionGroupInstance.Create reads hit_area_no from the first group and sends
 * it with each hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AttackCollisionGroupElement
{
    public int hit_area_no;
}
