using System.Collections.Generic;

/// <summary>A dictionary of the game's resources (motions, sounds, ...) that can also be walked as its pairs.</summary>
public class CompactDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public IEnumerable<KeyValuePair<TKey, TValue>> GetEnumerable()
	{
		return this;
	}

	/// <summary>The values in the order their keys were added.</summary>
	public new List<TValue> Values
	{
		get { return new List<TValue>(base.Values); }
	}
}
