/*
 * Field and force numbers; WvWGetAreaInfoResponse carries an array of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWAreaInfo
{
    public int field_no;
    public int force_no;
}
