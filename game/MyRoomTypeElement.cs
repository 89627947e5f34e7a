/*
 * Room type row whose only field is cost_money.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomTypeElement
{
    public int cost_money;
}
