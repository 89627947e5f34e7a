using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomSizeData : DatTable<MyRoomSizeElement>
{
    public MyRoomSizeElement Find(int a0) { return FindRow(a0); }
}
