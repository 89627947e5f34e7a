/// <summary>One slot of a fixed shortcut set (FixedShortcutData).</summary>
public class FixedShortcutElement : IShortcutElement
{
	public int id { get; set; }
	public int index { get; set; }
	public byte kind { get; set; }
}
