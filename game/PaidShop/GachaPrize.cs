/*
 * One prize of a gacha, as listed in GachaDetailInfo.gacha_prize.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaidShop
{
public class GachaPrize
{
    public string explain1;
    public int game_id;
    public bool is_purchased;
    public int product_id;
    public string product_name;
    public string product_type;
    public string stack;
}
}
