/*
 * One default shortcut row, exposing id, index and kind through IShortcutElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class JobDefaultShortcutElement : IShortcutElement
{
    public int id { get; set; }
    public int index { get; set; }
    public byte kind { get; set; }
}
