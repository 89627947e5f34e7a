/*
 * Model room data holder without fields; its Dispose is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomModelRoomData
{
    public void Dispose() {  }
}
