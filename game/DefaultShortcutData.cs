/// <summary>The shortcuts a character starts with (table file DefaultShortcutData: index, kind, id, emoId).</summary>
public class DefaultShortcutData : DatTableBase
{
	public DefaultShortcutElement[] elements = new DefaultShortcutElement[0];

	public DefaultShortcutData() : base("DefaultShortcutData") { }

	public override void Load(string text)
	{
		elements = ReadRows<DefaultShortcutElement>(text).ToArray();
	}

	public void Clear() { elements = new DefaultShortcutElement[0]; }

	public void dispose() { Clear(); }

	public void Dispose() { Clear(); }
}
