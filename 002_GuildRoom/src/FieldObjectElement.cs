using System;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectElement
{
    public string icon_name;
    public int id;
    public int quest_no;
}
