/*
 * One transport level: its name, price text, DP cost, map, shop and id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MainTowerTransportElement
{
    public int cost_dp;
    public int mapId;
    public string name;
    public string price;
    public int shop_no;
    public int transportId;
}
