using System;
using System.Collections.Generic;
using System.Linq;

public class LoginBonussElement
{
    public void GetBonusDetailInfo(bool a0, ref int a1, ref int a2, ref int a3, ref int a4) {  }
    public int day;
    public int gain_gacha_ticket;
    public int gain_shop_coin;
    public int item_no;
    public int item_num;
}
