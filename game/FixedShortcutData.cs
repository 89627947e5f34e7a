/// <summary>
/// The fixed shortcut sets that some fields impose (table file FixedShortcutData: no, index, kind, id).
/// Set 0 is the one of the fields listed in FixedShortcutSettingsData.
/// </summary>
public class FixedShortcutData : DatTable<FixedShortcutElement>
{
	public const int MAP_SHORTCUT_NO = 0;

	/// <summary>The slots of a set, or null when the set has none.</summary>
	public FixedShortcutElement[] Find(int shortcutNo)
	{
		var rows = FindRows(shortcutNo);
		return rows.Count > 0 ? rows.ToArray() : null;
	}

	public FixedShortcutElement[] fixedMapShortcut { get { return Find(MAP_SHORTCUT_NO); } }
}
