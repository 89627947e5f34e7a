/*
 * A guild style's experience, keyed by its style number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct GuildStyleStatusInfo
{
    public int exp;
    public int style_no;
}
