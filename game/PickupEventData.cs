using System;
using System.Collections.Generic;
using System.Linq;

public class PickupEventData : DatTable<PickupEventElement>
{
    public List<PickupEventElement> eventLists;

    /// <summary>The events of the data, in its order.</summary>
    protected override void OnLoaded()
    {
        eventLists = elements.ToList();
    }
}
