/*
 * Row table of RecoveryInvalidFieldElement; find takes a field number and returns whatever FindRow
 * gives for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class RecoveryInvalidFieldData : DatTable<RecoveryInvalidFieldElement>
{
    public RecoveryInvalidFieldElement find(int field_no) { return FindRow(field_no); }
}
