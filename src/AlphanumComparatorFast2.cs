/*
 * Orders strings shorter first, then by string comparison for equal lengths, so "a9" comes before
 * "a10" and "a10" before "a11".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlphanumComparatorFast2 : IComparer<string>
{
	public int Compare(string x, string y)
	{
		string s1 = x;
		string s2 = y;

		if (s1 == null)
		{
			if (s2 == null) { return 0; }
			return -1;
		}
		if (s2 == null) { return 1; }

		int lenS1 = s1.Length;
		int lenS2 = s2.Length;
		int result = lenS1.CompareTo(lenS2);
		if (result != 0) return result;

		return (s1.CompareTo(s2));
	}
}
