/*
 * Orders transforms by name: shorter names come first, and names of equal length fall back to
 * string comparison, so "Item2" sorts before "Item10".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlphanumComparatorFast : IComparer<Transform>
{
	public int Compare(Transform x, Transform y)
	{
		string s1 = x.name;
		string s2 = y.name;

		if (s1 == null)
		{
			if (s2 == null) { return 0; }
			return -1;
		}
		if (s2 == null) { return 1; }

		int lenS1 = s1.Length;
		int lenS2 = s2.Length;
		// Length decides first: "Item9" (5 characters) sorts before "Item10" (6) whatever the
		// digits say.
		int result = lenS1.CompareTo(lenS2);
		if (result != 0) return result;

		//the normal case
		return (s1.CompareTo(s2));
	}


}
