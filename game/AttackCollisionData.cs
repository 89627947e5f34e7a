/*
 * Table of attack collision rows; find looks up one row by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AttackCollisionData : DatTable<AttackCollisionElement>
{
    public AttackCollisionElement find(int a0) { return FindRow(a0); }
}
