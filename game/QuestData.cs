/*
 * A table of QuestElement rows; find passes a quest id to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestData : DatTable<QuestElement>
{
    public QuestElement find(int quest_id) { return FindRow(quest_id); }
}
