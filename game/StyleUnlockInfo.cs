/*
 * Pairs a style number with a style level for unlocking a style.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StyleUnlockInfo
{
    public int style_lv;
    public int style_no;
}
