using System;
using System.Collections.Generic;
using System.Linq;

public class EmotionData : DatTable<EmotionElement>
{
    public bool IsDebugEmotionMode;
    /// <summary>The emotion of the number (the same row whether the player or another player shows it).</summary>
    public EmotionElement find(int a0, bool a1 = default) { return FindRow(a0); }
    public EmotionElement findItem(object a0) { return FindRow(a0); }
    public EmotionElement findShop(int a0, bool a1) { return FindRow(a0, a1); }
    public EmotionElement findTargetUnRelease(object a0) { return FindRow(a0); }
    /// <summary>Marks as released exactly the emotions whose numbers the server returned.</summary>
    public void IsReleaseCheck(int[] releasedEmotionNos)
    {
        foreach (var emotion in elements)
        {
            emotion.release = releasedEmotionNos != null && Array.IndexOf(releasedEmotionNos, emotion.emotion_no) >= 0;
        }
    }
}
