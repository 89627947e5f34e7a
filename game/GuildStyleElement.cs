/*
 * One guild style row: its number, description, two effect values and unlock information.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildStyleElement
{
    public float effect_value1;
    public float effect_value2;
    public string style_description;
    public int style_no;
    public StyleUnlockInfo unlock_info = new StyleUnlockInfo();
}
