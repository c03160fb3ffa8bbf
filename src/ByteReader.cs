/*
 * Reads UTF-8 text line by line from bytes or a text asset and parses key=value lines into a
 * dictionary; mOffset is the shared read position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for easy reading of files or streams.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	public ByteReader (byte[] bytes) { mBuffer = bytes; }
	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return System.Text.Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Skips leading bytes below 32, so blank lines and leading tabs vanish, then reads up to the
	/// next CR or LF. For "ab\ncd" it returns "ab", then "cd", then null.
	/// </summary>
	public string ReadLine ()
	{
		int max = mBuffer.Length;

		// Skip control characters
		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		int end = mOffset;

		if (end < max)
		{
			for (;;)
			{
				if (end < max)
				{
					int c = mBuffer[end++];
					if (c != '\n' && c != '\r') continue;
				}
				else ++end;

				string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
				mOffset = end;
				return line;
			}
		}
		mOffset = max;
		return null;
	}

	/// <summary>
	/// The split is at the first = only. A line with an empty side is dropped, later keys overwrite
	/// earlier ones, and a literal \n becomes a newline.
	/// </summary>
	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;
			if (line.StartsWith("//")) continue;

			// Split the line using an equals sign as a separator
			string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);

			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim().Replace("\\n", "\n");
				dict[key] = val;
			}
		}
		return dict;
	}
}
