/// <summary>One shortcut slot that a shortcut table sets up: what (kind, id) goes to which slot (index).</summary>
public interface IShortcutElement
{
	int id { get; set; }
	int index { get; set; }
	byte kind { get; set; }
}
