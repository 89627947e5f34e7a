/*
 * Table of attack collision groups; find returns every row for a key as a new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AttackCollisionGroupData : DatTable<AttackCollisionGroupElement>
{
    public AttackCollisionGroupElement[] find(int a0) { return FindRows(a0).ToArray(); }
}
