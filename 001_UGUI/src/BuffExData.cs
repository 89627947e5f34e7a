using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExData : DatTable<BuffExElement>
{
    public BuffExElementList find(int a0) {  return default; }
}
