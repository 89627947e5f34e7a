/*
 * One listed auction item, the element type of AuctionDisplayListRespons.infoS; its display_no has
 * the same type that AuctionDownloadRequest takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AuctionDisplayInfo
{
    public int build_count;
    public int current_item_count;
    public AuctionDisplayNo display_no;
    public int first_item_count;
    public int item_no;
    public bool premium_flg;
    public int rest_hour;
}
