/*
 * One tutorial text row: its id, the name TutorialTextData.find matches on, and the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextElement
{
    public int id;
    public string name;
    public string text;
}
