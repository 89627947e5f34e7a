/*
 * Table of WvW object rows; FindByID looks one up through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWObjectData : DatTable<WvWObjectElement>
{
    public WvWObjectElement FindByID(int a0) { return FindRow(a0); }
    public bool IsWvWMobObject(object a0) {  return default; }
}
