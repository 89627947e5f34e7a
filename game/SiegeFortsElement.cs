/*
 * One fort row: its number, name, owner icon path, and two arrays of field numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeFortsElement
{
    public int[] fort_field_no;
    public string fort_name;
    public int fort_no;
    public string owner_icon_path;
    public int[] released_field_no;
}
