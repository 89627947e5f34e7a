/*
 * Text length counted as on a fixed-width screen: East Asian wide and full-width characters count
 * two, the others one. Substring cuts a text to at most a number of such columns.
 */
public static class EastAsianWidth
{
    static bool IsWide(char c)
    {
        return (c >= '\u1100' && c <= '\u115F')
            || (c >= '\u2E80' && c <= '\uA4CF')
            || (c >= '\uAC00' && c <= '\uD7A3')
            || (c >= '\uF900' && c <= '\uFAFF')
            || (c >= '\uFE30' && c <= '\uFE4F')
            || (c >= '\uFF00' && c <= '\uFF60')
            || (c >= '\uFFE0' && c <= '\uFFE6');
    }

    public static int GetStringByte(string text)
    {
        int count = 0;
        if (text != null)
        {
            foreach (char c in text)
            {
                count += IsWide(c) ? 2 : 1;
            }
        }
        return count;
    }

    /// <summary>The longest part of text from start whose width is at most maxWidth.</summary>
    public static string Substring(int start, int maxWidth, string text)
    {
        if (string.IsNullOrEmpty(text) || start >= text.Length)
        {
            return string.Empty;
        }
        int width = 0;
        int end = start;
        while (end < text.Length)
        {
            int w = IsWide(text[end]) ? 2 : 1;
            if (width + w > maxWidth)
            {
                break;
            }
            width += w;
            end++;
        }
        return text.Substring(start, end - start);
    }
}
