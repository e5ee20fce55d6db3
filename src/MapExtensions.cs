using System;
using System.Collections.Generic;

/// <summary>
/// Helpers on dictionaries.
/// </summary>
public static class MapExtensions
{
	/// <summary>
	/// Removes every entry that the predicate picks.
	/// </summary>
	public static void RemoveIf<TKey, TValue>(this Dictionary<TKey, TValue> map, Func<KeyValuePair<TKey, TValue>, bool> predicate)
	{
		List<TKey> picked = new List<TKey>();
		foreach (KeyValuePair<TKey, TValue> entry in map)
		{
			if (predicate(entry))
			{
				picked.Add(entry.Key);
			}
		}
		foreach (TKey key in picked)
		{
			map.Remove(key);
		}
	}
}
