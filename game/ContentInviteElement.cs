/*
 * One table row: a help book id and an enable flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct ContentInviteElement
{
    public int help_book_id;
    public bool isEnable;
}
