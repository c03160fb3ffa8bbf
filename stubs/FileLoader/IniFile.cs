// Stand-in for the FileLoader ini reader plug-in: key=value text read into groups (sections), read one group at a time.
using System.Collections.Generic;
using System.IO;
using IniParser.Model;
using UnityEngine;

namespace FileLoader
{
	public class IniFile
	{
		public class IniValue
		{
			public string key;
			public string value;
		}

		private IniData data = new IniData();

		private KeyDataCollection keys;

		/// <summary>
		/// The keys of the current group, in file order; outside any group, the keys before the first section.
		/// </summary>
		public List<IniValue> values = new List<IniValue>();

		public IniFile()
		{
			EndGroup();
		}

		public IniFile(TextAsset asset)
		{
			Load(new StringReader(asset.text));
		}

		public void Load(TextReader reader)
		{
			data = INI.INIFile.Parse(reader.ReadToEnd());
			EndGroup();
		}

		public void BeginGroup(string name)
		{
			Use(data.Sections[name] ?? new KeyDataCollection());
		}

		public void EndGroup()
		{
			Use(data.Global);
		}

		private void Use(KeyDataCollection group)
		{
			keys = group;
			values = new List<IniValue>();
			foreach (KeyData k in keys)
			{
				values.Add(new IniValue { key = k.KeyName, value = k.Value });
			}
		}

		public bool ContainsKey(string key)
		{
			return keys.ContainsKey(key);
		}

		/// <summary>
		/// The key's value in the current group, or defaultValue when it is missing or empty.
		/// </summary>
		public string GetString(string key, string defaultValue = "")
		{
			string value = keys[key];
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}
