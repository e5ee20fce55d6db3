/*
 * Compares and hashes collections by their elements, descending into nested collections, for use
 * by generated code.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Thrift.Collections
{
	
	using C=System.Collections;

	/*
	 * Helper functions for generated code to use with collections
	 */
	public class TCollections
	{
		/**
		 * Determines whether the contents of one list are equal to the other
		 */
		public static bool Equals (System.Collections.IEnumerable first, System.Collections.IEnumerable second)
		{
			if ((first == null) && (second == null))
			{
				return true;
			}
			if ((first == null) ||(second == null))
			{
				return false;
			}

			C.IEnumerator firstEnumerator = first.GetEnumerator();
			C.IEnumerator secondEnumerator = second.GetEnumerator();
			bool firstAdvanced = firstEnumerator.MoveNext();
			bool secondAdvanced = secondEnumerator.MoveNext();
			// Walks both sequences in step. Nested enumerables are compared recursively, an
			// enumerable paired with a non-enumerable is unequal, and other elements use
			// object.Equals.
			while (firstAdvanced && secondAdvanced)
			{
				IEnumerable firstEnumerable = firstEnumerator.Current as IEnumerable;
				IEnumerable secondEnumerable = secondEnumerator.Current as IEnumerable;
				if ((firstEnumerable != null) && (secondEnumerable != null))
				{
					if (!Equals(firstEnumerable, secondEnumerable))
					{
						return false;
					}
				}
				else
				{
					if ((firstEnumerable == null)^(secondEnumerable == null))
					{
						return false;
					}
					if (!object.Equals(firstEnumerator.Current, secondEnumerator.Current))
					{
						return false;
					}
				}
				firstAdvanced = firstEnumerator.MoveNext();
				secondAdvanced = secondEnumerator.MoveNext();
			}
			// Equal only if both ran out together, so [1,2] and [1,2,3] differ.
			return firstAdvanced == secondAdvanced;
		}

		/**
		 * Gets the hashcode of a list
		 */
		public static int GetHashCode (System.Collections.IEnumerable enumerable)
		{
			if (enumerable == null)
			{
				return 0;
			}
			// A null collection hashes to 0. Each element's hash, recursive for nested
			// collections, is folded in as hash times 397 XOR value; elements hashing to 1 and 2
			// give 1, then 397 XOR 2 = 399.
			int hashCode =0;
			foreach (object obj in enumerable)
			{
				IEnumerable enumerable1 = obj as IEnumerable;
				int hashCodeValue = (enumerable1 == null) ?obj.GetHashCode() : GetHashCode (enumerable1);
				hashCode = (hashCode * 397) ^ hashCodeValue;
			}
			return hashCode;
		}
	}
}
