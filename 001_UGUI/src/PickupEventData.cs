using System;
using System.Collections.Generic;
using System.Linq;

public class PickupEventData : DatTable<PickupEventElement>
{
    public List<PickupEventElement> eventLists;
}
