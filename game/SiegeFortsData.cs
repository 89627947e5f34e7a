/*
 * A table of SiegeFortsElement rows; Find returns whatever FindRow gives for a0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeFortsData : DatTable<SiegeFortsElement>
{
    public SiegeFortsElement Find(int a0) { return FindRow(a0); }
    public int element_count;
}
