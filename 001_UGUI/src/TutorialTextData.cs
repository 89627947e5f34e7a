using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextData : DatTable<TutorialTextElement>
{
    public TutorialTextElement find(string a0) { return FindRow(a0); }
}
