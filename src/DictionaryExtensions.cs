using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helpers on dictionaries.
/// </summary>
public static class DictionaryExtensions
{
	/// <summary>
	/// The entries written out, e.g. "{1: 20, 2: 35}"; "&lt;null&gt;" for a null dictionary.
	/// </summary>
	public static string ToDebugString<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
	{
		if (dictionary == null)
		{
			return "<null>";
		}
		StringBuilder sb = new StringBuilder("{");
		foreach (KeyValuePair<TKey, TValue> pair in dictionary)
		{
			if (sb.Length > 1)
			{
				sb.Append(", ");
			}
			sb.Append(pair.Key).Append(": ").Append(pair.Value);
		}
		return sb.Append("}").ToString();
	}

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

	/// <summary>
	/// The first key in the dictionary's order.
	/// </summary>
	public static TKey FirstKey<TKey, TValue>(this Dictionary<TKey, TValue> map)
	{
		foreach (TKey key in map.Keys)
		{
			return key;
		}
		throw new InvalidOperationException("FirstKey of an empty dictionary");
	}
}
