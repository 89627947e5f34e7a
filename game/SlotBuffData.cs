/*
 * Table of slot buff rows, looked up by number through find.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SlotBuffData : DatTable<SlotBuffElement>
{
    public SlotBuffElement find(int a0) { return FindRow(a0); }
}
