/*
 * Finds a gacha's row of the gacha table by its gacha number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GameGachasData : DatTable<GameGachasElement>
{
    public GameGachasElement find(int gachaNo) { return FindRow(gachaNo); }
}
