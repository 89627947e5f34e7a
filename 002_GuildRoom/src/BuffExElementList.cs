using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExElementList
{
    public List<int> list;
}
