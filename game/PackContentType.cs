/*
 * Holds one item of a shop pack, filled from a string-to-string dictionary. Numeric fields are
 * parsed with Int32.TryParse, which leaves 0 when parsing fails; text fields go through
 * CommonApiBase.GetWebAPIResponseText. A missing key, or a null dictionary, leaves a field at its
 * default.
 */
using System;

[System.Serializable]
public class PackContentType
{
	public int product_id;

	/// <summary>
	/// Filled from the product_name key, not from a key called name.
	/// </summary>
	public string name;

	public string game_id;

	public int icon_id;

	public string refine;

	public string grade;

	public string slot;

	public string explain1;

	public string explain2;

	public string explain3;

	public int stack;

	/// <summary>
	/// Leaves every field at its default, which is 0 or null.
	/// </summary>
	public PackContentType()
	{
		
	}

	public PackContentType(CompactDictionary<string, string> dictionary)
	{
		if (dictionary != null)
		{
			if (dictionary.ContainsKey("product_id"))
			{
				// A value that is not an integer gives 0 here rather than an error; the same holds
				// for icon_id and stack.
				Int32.TryParse(dictionary["product_id"], out product_id);
			}

			if (dictionary.ContainsKey("product_name"))
			{
				name = CommonApiBase.GetWebAPIResponseText(dictionary["product_name"]);
			}

			if (dictionary.ContainsKey("game_id"))
			{
				game_id = CommonApiBase.GetWebAPIResponseText(dictionary["game_id"]);
			}

			if (dictionary.ContainsKey("icon_id"))
			{
				Int32.TryParse(dictionary["icon_id"], out icon_id);
			}

			if (dictionary.ContainsKey("refine"))
			{
				refine = CommonApiBase.GetWebAPIResponseText(dictionary["refine"]);
			}

			if (dictionary.ContainsKey("grade"))
			{
				grade = CommonApiBase.GetWebAPIResponseText(dictionary["grade"]);
			}

			if (dictionary.ContainsKey("slot"))
			{
				slot = CommonApiBase.GetWebAPIResponseText(dictionary["slot"]);
			}

			if (dictionary.ContainsKey("explain1"))
			{
				explain1 = CommonApiBase.GetWebAPIResponseText(dictionary["explain1"]);
			}

			if (dictionary.ContainsKey("explain2"))
			{
				explain2 = CommonApiBase.GetWebAPIResponseText(dictionary["explain2"]);
			}

			if (dictionary.ContainsKey("explain3"))
			{
				explain3 = CommonApiBase.GetWebAPIResponseText(dictionary["explain3"]);
			}

			if (dictionary.ContainsKey("stack"))
			{
				Int32.TryParse(dictionary["stack"], out stack);
			}
		}
	}

	public void SetParameters(CompactDictionary<string, string> dictionary)
	{
	}
}
