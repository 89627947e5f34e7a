using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Texts added to names (AddSpecialTextToName.txt); GlobalResources loads and disposes it.</summary>
public class AddSpecialTextToName : DatTable<AddSpecialTextToName.Element>
{
    public class Element
    {
        public int id;
        public string text;
    }
}
