/*
 * Room type table; Find returns the row for a room id through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomTypeData : DatTable<MyRoomTypeElement>
{
    public MyRoomTypeElement Find(int room_id) { return FindRow(room_id); }
}
