// Stand-in for the INI reader plug-in (namespace INI): INI text read and written through the IniParser package.
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using IniParser.Model;
using IniParser.Parser;
using UnityEngine;

namespace INI
{
	public static class INIFile
	{
		public static INIContent Read(string path)
		{
			return new INIContent { data = Parse(File.ReadAllText(path)) };
		}

		public static INIContent ReadTextAssets(TextAsset asset)
		{
			return new INIContent { data = Parse(asset.text) };
		}

		public static void Write(string path, INIContent content)
		{
			File.WriteAllText(path, content.data.ToString());
		}

		// Lines starting with ; or # are comments; a repeated key keeps its last value.
		internal static IniData Parse(string text)
		{
			var parser = new IniDataParser();
			parser.Configuration.CommentRegex = new Regex("^[;#](.*)");
			parser.Configuration.SkipInvalidLines = true;
			parser.Configuration.AllowDuplicateKeys = true;
			parser.Configuration.OverrideDuplicateKeys = true;
			parser.Configuration.AllowDuplicateSections = true;
			return parser.Parse(text);
		}
	}

	public class INIContent
	{
		internal IniData data = new IniData();

		/// <summary>
		/// The value of key in section, or defaultValue (empty) when either is missing.
		/// </summary>
		public string GetString(string key, string section, string defaultValue = "")
		{
			KeyDataCollection keys = data.Sections[section];
			return keys?[key] ?? defaultValue;
		}

		public INIUnity ToINIUnity()
		{
			return new INIUnity { data = data };
		}
	}

	public class INIUnity : INIContent
	{
		public int GetInt(string key, string section, int defaultValue = 0)
		{
			int value;
			return int.TryParse(GetString(key, section), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public float GetFloat(string key, string section, float defaultValue = 0f)
		{
			float value;
			return float.TryParse(GetString(key, section), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// true/false in any case, or 1/0.
		/// </summary>
		public bool GetBool(string key, string section, bool defaultValue = false)
		{
			string value = GetString(key, section);
			bool result;
			if (value == "1" || value == "0")
			{
				return value == "1";
			}
			return bool.TryParse(value, out result) ? result : defaultValue;
		}

		/// <summary>
		/// Vectors are written "x,y" and "x,y,z", optionally in brackets.
		/// </summary>
		public Vector2 GetVector2(string key, string section, Vector2 defaultValue = default(Vector2))
		{
			float[] v = GetFloats(key, section, 2);
			return v == null ? defaultValue : new Vector2(v[0], v[1]);
		}

		public Vector3 GetVector3(string key, string section, Vector3 defaultValue = default(Vector3))
		{
			float[] v = GetFloats(key, section, 3);
			return v == null ? defaultValue : new Vector3(v[0], v[1], v[2]);
		}

		private float[] GetFloats(string key, string section, int count)
		{
			string value = GetString(key, section);
			if (value == null)
			{
				return null;
			}
			string[] parts = value.Trim('(', ')', ' ').Split(',');
			float[] result = new float[count];
			for (int i = 0; i < count; i++)
			{
				if (i >= parts.Length || !float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
				{
					return null;
				}
			}
			return result;
		}

		/// <summary>
		/// Number of keys in the section, 0 when it is missing.
		/// </summary>
		public int GetSectionElementsCount(string section)
		{
			KeyDataCollection keys = data.Sections[section];
			return keys == null ? 0 : keys.Count;
		}

		/// <summary>
		/// Sets key in section, adding either when missing.
		/// </summary>
		public void Change(string key, string value, string section)
		{
			data.Sections.AddSection(section);
			data.Sections[section][key] = value;
		}

		public INIContent ToINIContent()
		{
			return new INIContent { data = data };
		}
	}
}
