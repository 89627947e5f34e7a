/// <summary>The fields whose shortcuts are fixed to the map set (table file FixedShortcutSettingsData: field_no).</summary>
public class FixedShortcutSettingsData : DatTable<FixedShortcutSettingsData.Row>
{
	public class Row
	{
		public int field_no;
	}

	/// <summary>The field number when the field uses the map set, else null.</summary>
	public int? find(int fieldNo)
	{
		return FindRowIndex(fieldNo) >= 0 ? fieldNo : (int?)null;
	}
}
