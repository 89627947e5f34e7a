/*
 * Reward of a user raid, returned as UserRaidRewardResponsePacket.reward_info, with its items in
 * item_infoS.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserRaidRewardInfo
{
    public int add_exp;
    public int add_jexp;
    public int add_money;
    public UserRaidItemInfo[] item_infoS;
    public int reward_rank;
}
