/*
 * Table of collision rows, each looked up by one key through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectCollisionData : DatTable<ObjectCollisionElement>
{
    public ObjectCollisionElement Find(object a0) { return FindRow(a0); }
}
