/*
 * A taken quest; the quest pages match its quest_id against QuestElement rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestAcceptInfo
{
    public int quest_id;
}
