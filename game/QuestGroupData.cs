/*
 * A table of QuestGroupElement rows; its lookup copies the list from FindRows into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestGroupData : DatTable<QuestGroupElement>
{
    public QuestGroupElement[] findSameGroupListFromQuestID(object a0) { return FindRows(a0).ToArray(); }
}
