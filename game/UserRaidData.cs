/*
 * Table of UserRaidElement rows; find forwards its single key a0 to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserRaidData : DatTable<UserRaidElement>
{
    public UserRaidElement find(object a0) { return FindRow(a0); }
}
