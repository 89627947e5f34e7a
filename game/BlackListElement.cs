/*
 * One black-list entry from BlackListGetResponsePacket.infoS; BlackListManager adds its
 * charactor_no to its set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BlackListElement
{
    public int charactor_no;
}
