global using Mk2.Scripting;
using System;
using System.Collections;
using System.Runtime.Serialization;

// Callers write both NewHash and Mk2.Scripting.NewHash; the global using above makes the short
// name reach this one class from every file.
namespace Mk2.Scripting;

/// <summary>
/// Key/value message of a button or window, e.g. { "WindowType", "Shop", "Type", "BuyItem" }.
/// Items keep their extra parameters in one, so it is saved with them.
/// </summary>
[Serializable]
public class NewHash : Hashtable
{
	/// <summary>
	/// Keys and values alternate; a later copy of a key replaces the earlier value.
	/// </summary>
	public NewHash(params object[] keysAndValues)
	{
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
		{
			this[keysAndValues[i]] = keysAndValues[i + 1];
		}
	}

	protected NewHash(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	/// <summary>
	/// Sets the value, replacing one already under the key (callers add "Item", "Sender" or
	/// "IsBalanced" again to a hash that may hold them).
	/// </summary>
	public override void Add(object key, object value)
	{
		this[key] = value;
	}

	/// <summary>
	/// Copies every entry of other into this one, replacing values under the same key.
	/// </summary>
	public void Add(NewHash other)
	{
		foreach (DictionaryEntry entry in other)
		{
			this[entry.Key] = entry.Value;
		}
	}

	/// <summary>
	/// Null when the key is missing.
	/// </summary>
	public object GetFromKey(string key)
	{
		return this[key];
	}

	public void ChangeKeyValue(string key, object value)
	{
		this[key] = value;
	}

	public Hashtable GetHashTable()
	{
		return this;
	}
}
