/*
 * One pickup event row: title, text, banner and details links, gacha and NPC numbers, locale,
 * level range, and start, end and display dates as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PickupEventElement
{
    public string bannerImageURL;
    public string description;
    public string detailsWebURL;
    public string dispEndDate;
    public int dispMaxLv;
    public int dispMinLv;
    public string dispStartDate;
    public string endDate;
    public int eventNo;
    public int gachaId;
    public string locale;
    public int npcNo;
    public string startDate;
    public string title;
    public string titleSize;
}
