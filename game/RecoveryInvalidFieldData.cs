using System;
using System.Collections.Generic;
using System.Linq;

public class RecoveryInvalidFieldData : DatTable<RecoveryInvalidFieldElement>
{
    public RecoveryInvalidFieldElement find(int a0) { return FindRow(a0); }
}
