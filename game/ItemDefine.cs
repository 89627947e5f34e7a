/*
 * Groups two item enums: kinds BOO and SHIELD, sub kind MAGIC_PAPER.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ItemDefine
{
    public enum ITEM_KIND
    {
        BOO,
        SHIELD
    }
    public enum ITEM_SUB_KIND
    {
        MAGIC_PAPER
    }
}
