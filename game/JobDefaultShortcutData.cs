/*
 * Default shortcut table; Find gathers into an array every row that FindRows yields for a byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class JobDefaultShortcutData : DatTable<JobDefaultShortcutElement>
{
    public JobDefaultShortcutElement[] Find(byte a0) { return FindRows(a0).ToArray(); }
}
