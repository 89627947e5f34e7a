using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomSizeData : DatTable<MyRoomSizeElement>
{
    public void Find(int a0) {  }
}
