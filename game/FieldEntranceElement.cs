/*
 * Entrance row: field number, integer x, y, z position and angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FieldEntranceElement
{
    public int angle;
    public int field_no;
    public int position_x;
    public int position_y;
    public int position_z;
}
