/*
 * One prize drawn from a gacha: the item (game_id), its real rarity and the rarity the drawing
 * shows first (dispRare, lower for a surprise).
 */
using System;

[Serializable]
public class GachaProductObtain
{
    public int game_id;
    public int rare;
    public int dispRare;
}
