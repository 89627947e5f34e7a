/*
 * One farm level-up row, pairing an experience amount with its level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRoomFarmLevelUpElement
{
    public int exp;
    public int level;
}
