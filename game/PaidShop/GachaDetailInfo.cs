/*
 * Data of one gacha; PaidShopWindow.GetGachaCategory reads it to pick the shop tab that sells the
 * gacha.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaidShop
{
public class GachaDetailInfo
{
    public string banner_img_url;
    public bool box_flg;
    /// <summary>
    /// GetGachaCategory casts this to GachaCategory: Equip, Item and Avatar get their own tabs,
    /// every Beginner kind goes to Beginner, and any other value goes to Other.
    /// </summary>
    public int category;
    public GachaCategoryType category_id;
    public string explain1;
    public int free_remaining;
    public int gacha_id;
    public GachaPrize[] gacha_prize;
    public int gacha_prize_count;
    public int gacha_set;
    public string icon_img_url;
    public string name;
    public int pickup_flg;
    public string probability_url;
    public int purchase_end_date;
    public string ribbon_img_url;
    public int sale_limit_date;
    public int sub_category;
    public string sub_category_explain;
    public string sub_category_img_url;
    public int sub_category_view_num;
}
}
