/*
 * Room size table; Find looks up a size by its id through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomSizeData : DatTable<MyRoomSizeElement>
{
    public MyRoomSizeElement Find(int size_id) { return FindRow(size_id); }
}
