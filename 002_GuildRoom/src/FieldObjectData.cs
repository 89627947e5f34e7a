using System;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectData
{
    public void Dispose() {  }
    public string[] GetResourcePaths(int a0, DateTime a1, string a2) {  return default; }
}
