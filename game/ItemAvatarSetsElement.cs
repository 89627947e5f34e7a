using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A set of avatar items shown together in the shop preview.</summary>
public class ItemAvatarSetsElement
{
    /// <summary>Items a set can hold: one for each avatar slot (head, tops, bottoms, two weapons, four accessories).</summary>
    public const int ITEM_NO_MAX = 9;
    public int index;
    public int[] itemNo = new int[0];
    public string setName;
}
