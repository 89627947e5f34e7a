using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomTypeData : DatTable<MyRoomTypeElement>
{
    public MyRoomTypeElement Find(int a0) { return FindRow(a0); }
}
