/*
 * Housing status record with no fields; Dispose releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomHousingStatusData
{
    public void Dispose() {  }
}
