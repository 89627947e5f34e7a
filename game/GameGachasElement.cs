using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One gacha of the game's own coins (table GameGachasData): its number and name, the coin item and how many of
/// them one draw costs, and the items it draws from (lineup, which the server answers to GameGachaListRequest).
/// </summary>
public class GameGachasElement
{
    public int gacha_no;
    public string name;
    public int cost_item_no;
    public int cost_count;
    public int[] lineup = new int[0];
}
