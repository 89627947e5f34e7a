/*
 * Struct that carries a single integer, mob_no, and has no behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct GuardianGetData
{
    public int mob_no;
}
