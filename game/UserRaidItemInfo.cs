/*
 * One item of a user raid reward, listed in UserRaidRewardInfo.item_infoS.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserRaidItemInfo
{
    public int id;
    public int num;
    public bool send_bag;
    public int unique_id;
}
