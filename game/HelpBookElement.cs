/*
 * One help book entry: number, item name, released flag, URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HelpBookElement
{
    public string helpItemName;
    public byte helpNo;
    public bool released;
    public string url;
}
