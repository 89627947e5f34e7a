/*
 * One campaign's name and description, which CreateDetailText joins with a line break.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UnitCampaignElement
{
    public string description;
    public string name;
}
