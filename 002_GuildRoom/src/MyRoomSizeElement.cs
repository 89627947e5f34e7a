using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomSizeElement
{
    public void GetResourcePath(FurnitureElement a0) {  }
}
