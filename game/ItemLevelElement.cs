/*
 * One item level row, holding an exp value and a needExp value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemLevelElement
{
    public int exp;
    public int needExp;
}
