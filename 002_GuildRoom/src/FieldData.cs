using System;
using System.Collections.Generic;
using System.Linq;

public class FieldData : DatTable<FieldElement>
{
    public bool IsInternationalSpecialMap(int a0) {  return default; }
    public FieldElement find(int a0) { return FindRow(a0); }
}
