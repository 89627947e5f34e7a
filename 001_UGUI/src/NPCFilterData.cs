using System;
using System.Collections.Generic;
using System.Linq;

public class NPCFilterData
{
    public void Dispose() {  }
    public bool IsDisplay(object a0, int a1, int a2, short a3) {  return default; }
}
