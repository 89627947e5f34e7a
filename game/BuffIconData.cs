/*
 * A table of BuffIconElement rows; find passes both keys to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuffIconData : DatTable<BuffIconElement>
{
    public BuffIconElement find(byte a0, bool a1) { return FindRow(a0, a1); }
}
