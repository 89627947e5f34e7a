using System;
using System.Collections.Generic;
using System.Linq;

public class QuestData : DatTable<QuestElement>
{
    public QuestElement find(int a0) { return FindRow(a0); }
}
