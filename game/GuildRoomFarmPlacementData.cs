/*
 * Declares a type whose one member is a parameterless Clear method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomFarmPlacementData
{
    public void Clear() {  }
}
