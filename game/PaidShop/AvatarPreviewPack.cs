/*
 * Holds a player index, an array of PlayerInfo and sexNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaidShop
{
public class AvatarPreviewPack
{
    public int playerIndex;
    public PlayerInfo[] playerInfo;
    public int sexNo;
}
}
