/*
 * GetEnumerable() for any collection, as CompactDictionary has it: the loops over a plain
 * Dictionary or List (AssetBundleManager.CommonTextureData, PetFoodChooseMenu's chosen foods)
 * walk the collection itself.
 */
using System.Collections.Generic;

public static class EnumerableExtension
{
	public static IEnumerable<T> GetEnumerable<T>(this IEnumerable<T> source)
	{
		return source;
	}
}
