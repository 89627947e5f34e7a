/*
 * A style number; the style list greys any style lacking one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct GuildStyleEnableInfo
{
    public int style_no;
}
