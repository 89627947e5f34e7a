/*
 * One book item and the category and sub-category it is sorted under.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CollectBookItemElement
{
    public int item_no;
    public string cat1_name;
    public string cat2_name;
}
