using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextElement
{
    public string text;
}
