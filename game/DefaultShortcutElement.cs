/// <summary>One row of DefaultShortcutData: a slot of the shortcuts a new character starts with, and its emotion.</summary>
public class DefaultShortcutElement : IShortcutElement, IEmotionShortcutElement
{
	public int id { get; set; }
	public int index { get; set; }
	public byte kind { get; set; }
	public int emoId { get; set; }
}
