using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextData : DatTable<TutorialTextElement>
{
    public TutorialTextElement find(int a0) { return FindRow(a0); }
}
