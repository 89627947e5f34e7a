using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A piece of furniture placed in a my room: the furniture item (its number and unique number in the owner's
/// bag), where it stands and which way it faces.</summary>
public class MyRoomLayoutInfo
{
    public int ItemNo;
    public long ItemUniqueNo;
    public UnityEngine.Vector3 Position;
    public int Direction;
}
