/*
 * One guild message: its text, a name and when it was updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildMessageElement
{
    public string message;
    public string name;
    public DateTime update_date;
}
