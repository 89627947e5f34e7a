/*
 * Names a cleared quest by its quest_id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestClearInfo
{
    public int quest_id;
}
