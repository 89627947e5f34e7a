/*
 * Field entrance table, looked up by an int and a byte key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FieldEntranceData : DatTable<FieldEntranceElement>
{
    public FieldEntranceElement find(int a0, byte a1) { return FindRow(a0, a1); }
}
