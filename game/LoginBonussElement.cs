using System;
using System.Collections.Generic;
using System.Linq;

public class LoginBonussElement
{
    public int day;
    public int gain_gacha_ticket;
    public int gain_shop_coin;
    public int item_no;
    public int item_num;
    /// <summary>The bonus of the day in the second cycle of the calendar; 0 keeps the first cycle's value.</summary>
    public int item_no_2nd;
    public int item_num_2nd;
    public int gain_shop_coin_2nd;
    public int gain_gacha_ticket_2nd;

    /// <summary>Replaces the given (first cycle) values by the second cycle's ones where the row has them.</summary>
    public void GetBonusDetailInfo(bool is2ndCycle, ref int itemNo, ref int itemNum, ref int shopCoin, ref int gachaTicket)
    {
        if (!is2ndCycle) return;
        if (item_no_2nd > 0) { itemNo = item_no_2nd; itemNum = item_num_2nd; }
        if (gain_shop_coin_2nd > 0) shopCoin = gain_shop_coin_2nd;
        if (gain_gacha_ticket_2nd > 0) gachaTicket = gain_gacha_ticket_2nd;
    }
}
