/*
 * Declares a type whose one member is a parameterless dispose method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomRentalSectionData
{
    public void dispose() {  }
}
