using System;
using System.Collections.Generic;
using System.Linq;

public class EmotionData : DatTable<EmotionElement>
{
    public bool IsDebugEmotionMode;
    public void IsReleaseCheck(int[] a0) {  }
    public EmotionElement find(int a0, bool a1 = default) { return FindRow(a0, a1); }
    public EmotionElement findItem(object a0) { return FindRow(a0); }
    public EmotionElement findShop(int a0, bool a1) { return FindRow(a0, a1); }
    public EmotionElement findTargetUnRelease(object a0) { return FindRow(a0); }
}
