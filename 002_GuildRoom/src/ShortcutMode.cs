public enum ShortcutMode
{
    Boarding,
    Emotion,
    Normal
}
