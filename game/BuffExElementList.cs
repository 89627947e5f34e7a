using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The effects of one buff (the rows of BuffExData with its id).</summary>
public class BuffExElementList
{
    public List<BuffExElement> list = new List<BuffExElement>();
}
