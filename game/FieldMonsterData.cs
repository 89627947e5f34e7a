using System.Collections.Generic;

/// <summary>The monsters placed in each field (table file FieldMonsterData: field_no, monster_no, ...).</summary>
public class FieldMonsterData : DatTable<FieldMonster>
{
	public List<FieldMonster> GetMobsInField(int fieldNo)
	{
		return FindRows(fieldNo);
	}
}
