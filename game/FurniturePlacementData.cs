/*
 * Placement data holder whose only method, dispose, does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FurniturePlacementData
{
    public void dispose() {  }
}
