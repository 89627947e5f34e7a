using System;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectData : DatTable<FieldObjectElement>
{
    public string[] GetResourcePaths(int a0, DateTime a1, string a2) {  return default; }
}
