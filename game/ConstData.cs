using System.Collections.Generic;
using System.Globalization;

/// <summary>The game's named constants (ConstData.txt: const_name, value; a value may list several parts split at ',').</summary>
public class ConstData : DatTable<ConstElement>
{
	public ConstElement Find(string constName)
	{
		return FindRow(constName);
	}

	public List<ConstElement> FindList(string constName)
	{
		return FindRows(constName);
	}

	/// <summary>The first part of a constant as a number, or null when it is missing or not a number.</summary>
	public int? GetIntValueTry(string constName)
	{
		var elem = Find(constName);
		int value;
		if (elem == null || elem.value == null || elem.value.Length == 0) return null;
		return int.TryParse(elem.value[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
	}

	/// <summary>The item number of the everyday login bonus of a day (1 = first), from the constant EverydayLoginBonus.</summary>
	public int GetEverydayLoginBonus(int day)
	{
		var elem = Find("EverydayLoginBonus");
		int value;
		if (elem == null || elem.value == null || day < 1 || day > elem.value.Length) return 0;
		return int.TryParse(elem.value[day - 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}
}
