using System.Collections;
using System.Collections.Generic;

/// <summary>The item numbers of the gear a new character is shown in (table file CharacterCreateEquipData: item_id).</summary>
public class CharacterCreateEquipData : DatTable<CharacterCreateEquipData.Row>, IEnumerable<int>
{
	public class Row
	{
		public int item_id;
	}

	public IEnumerator<int> GetEnumerator()
	{
		foreach (var row in elements) yield return row.item_id;
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
