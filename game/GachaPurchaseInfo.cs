/*
 * The prizes drawn by a purchase, each with its real and shown rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GachaPurchaseInfo
{
    public List<GachaProductObtain> gacha_prize;
}
