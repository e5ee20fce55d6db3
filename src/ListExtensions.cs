using System;
using System.Collections.Generic;

/// <summary>
/// Helpers on lists.
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// The index of the first item that matches, skipping the item at the excepted index; -1 when
	/// no other item matches.
	/// </summary>
	public static int FindIndexExcept<T>(this List<T> list, Predicate<T> match, int except)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (i != except && match(list[i]))
			{
				return i;
			}
		}
		return -1;
	}
}
