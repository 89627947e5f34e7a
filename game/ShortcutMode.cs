/// <summary>What the shortcut bar shows: the normal shortcuts (the first, as a character starts), the emotions, or a boarded weapon's skills.</summary>
public enum ShortcutMode
{
    Normal,
    Emotion,
    Boarding
}
