/// <summary>One emotion shortcut slot that a shortcut table sets up.</summary>
public interface IEmotionShortcutElement
{
	int emoId { get; set; }
	int index { get; set; }
}
