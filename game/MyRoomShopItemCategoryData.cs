/*
 * Shop item category holder with no fields; Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomShopItemCategoryData
{
    public void Dispose() {  }
}
