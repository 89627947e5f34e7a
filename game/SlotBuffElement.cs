/*
 * Slot buff row holding only the buff's info text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SlotBuffElement
{
    public string buff_info_text;
}
