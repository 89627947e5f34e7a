/*
 * A table row pairing an id with an icon name, plus a Target enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuffIconElement
{
    public string icon_name;
    public int id;
    public enum Target
    {
        DROP_RATE_UP,
        ESUNA,
        EXP_UP,
        STATUS_UP
    }
}
