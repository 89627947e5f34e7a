/*
 * Row table of ReincarnationTriggerElement, looked up by an int key through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationTriggerData : DatTable<ReincarnationTriggerElement>
{
    public ReincarnationTriggerElement find(int a0) { return FindRow(a0); }
}
