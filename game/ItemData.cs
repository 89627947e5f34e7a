using System;
using System.Collections.Generic;

/// <summary>
/// The items (table file ItemData: itemNo, jpName, itemKind, itemsubKind, rare, modelGroupID, ... one column a field of ItemElement).
/// Items of one modelGroupID are the levels of one item.
/// </summary>
public class ItemData : DatTable<ItemElement>
{
	/// <summary>Number of rank icons shown; ranks above share the last icon.</summary>
	public static int LankDispMax = 5;
	public static string[] LankIconName = { "icon_rank_1", "icon_rank_2", "icon_rank_3", "icon_rank_4", "icon_rank_5" };

	/// <summary>Whether findAll also gives the items of higher levels than the one asked for.</summary>
	public bool hasUpperItemsLevel = true;

	readonly Dictionary<int, ItemElement> byNo = new Dictionary<int, ItemElement>();

	protected override void OnLoaded()
	{
		byNo.Clear();
		foreach (var item in elements) byNo[item.itemNo] = item;
	}

	public ItemElement find(int itemNo)
	{
		ItemElement item;
		return byNo.TryGetValue(itemNo, out item) ? item : null;
	}

	public List<ItemElement> FindAll(Predicate<ItemElement> match)
	{
		return new List<ItemElement>(Array.FindAll(elements, match));
	}

	/// <summary>The levels of an item (same modelGroupID): all of them, or from the item's own level up.</summary>
	public List<ItemElement> findAll(int itemNo, bool upperLevels)
	{
		var result = new List<ItemElement>();
		var item = find(itemNo);
		if (item == null) return result;
		foreach (var e in elements)
		{
			if (e.modelGroupID != item.modelGroupID) continue;
			if (!upperLevels && e.itemLv > item.itemLv) continue;
			result.Add(e);
		}
		return result;
	}

	/// <summary>The model paths of an item for a sex, or null for an unknown item.</summary>
	public string[] GetModelName(int itemNo, int sexNo)
	{
		var item = find(itemNo);
		return item == null ? null : new[] { item.GetModelPath(sexNo) };
	}

	/// <summary>The rank icon of a rarity (0 based), the last one for rarities beyond LankDispMax.</summary>
	public static int CalcRankIconIndex(int rare)
	{
		return Math.Max(0, Math.Min(rare, LankDispMax) - 1);
	}

	/// <summary>The element an element item gives (its generalValue1), NORMAL for an unknown item.</summary>
	public ElementType GetElementType(int itemNo)
	{
		var item = find(itemNo);
		return item == null ? ElementType.NORMAL : (ElementType)item.generalValue1;
	}

	/// <summary>A weapon that takes both hands.</summary>
	public static bool IsTwoHanded(ItemElement item)
	{
		return item != null && item.isWeapon && item.dualEquip;
	}
}
