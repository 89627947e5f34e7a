using System;
using System.Collections.Generic;
using System.Linq;

public class ItemData : DatTable<ItemElement>
{
    public static int CalcRankIconIndex(int a0) {  return default; }
    public List<ItemElement> FindAll(Predicate<ItemElement> match) { return new List<ItemElement>(Array.FindAll(elements, match)); }
    public void GetElementType(object a0) {  }
    public string[] GetModelName(int a0, int a1) {  return default; }
    public static bool IsTwoHanded(ItemElement a0) {  return default; }
    public static int LankDispMax;
    public static int[] LankIconName;
    public ItemElement find(int a0) { return FindRow(a0); }
    public void findAll(object a0, object a1) {  }
    public bool hasUpperItemsLevel;
}
