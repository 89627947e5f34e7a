using System.Collections.Generic;

/// <summary>A dictionary of the game's resources (motions, sounds, ...) that can also be walked as its pairs.</summary>
public class CompactDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public IEnumerable<KeyValuePair<TKey, TValue>> GetEnumerable()
	{
		return this;
	}
}
