using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared formatting, pricing, colour packing and file helpers. Conditions are fractions from 0
/// to 1 and qualities whole levels, 0 meaning none.
/// </summary>
public static class Helper
{
	/// <summary>
	/// Whole money with " $", e.g. 120.4 shows "120 $". TakenItemsSummary parses the number back
	/// by dropping the last two characters, so no thousands separator is added.
	/// </summary>
	public static string MoneyToString(float money)
	{
		return Mathf.RoundToInt(money) + " $";
	}

	/// <summary>
	/// Rounded percentage, e.g. 0.734 shows "73%", the same text UIManager builds with Math.Round.
	/// </summary>
	public static string ConditionToString(float condition)
	{
		return Math.Round(condition * 100f) + "%";
	}

	/// <summary>
	/// Red at 0, yellow at 0.5 and green at 1.
	/// </summary>
	public static Color ConditionToColor(float condition)
	{
		condition = Mathf.Clamp01(condition);
		if (condition < 0.5f)
		{
			return Color.Lerp(Color.red, Color.yellow, condition * 2f);
		}
		return Color.Lerp(Color.yellow, Color.green, (condition - 0.5f) * 2f);
	}

	/// <summary>
	/// Two decimals, so 0.304 counts as 0.3 when selling by condition.
	/// </summary>
	public static float RoundCondition(float condition)
	{
		return Mathf.Round(condition * 100f) / 100f;
	}

	public static string QualityToText(int quality)
	{
		return "+" + quality;
	}

	/// <summary>
	/// Quality 1 white, 2 green, 3 blue, 4 purple, 5 and up orange.
	/// </summary>
	public static Color QualityToColor(int quality)
	{
		switch (quality)
		{
		case 1:
			return Color.white;
		case 2:
			return Color.green;
		case 3:
			return new Color(0.2f, 0.5f, 1f, 1f);
		case 4:
			return new Color(0.7f, 0.3f, 1f, 1f);
		default:
			return quality > 4 ? (Color)GlobalData.CMS_ORANGE : Color.gray;
		}
	}

	public static float GetAvargeGroupCondition(NewGroupItem group)
	{
		if (group.ItemList == null || group.ItemList.Count == 0)
		{
			return 0f;
		}
		float sum = 0f;
		foreach (NewInventoryItem item in group.ItemList)
		{
			sum += item.Condition;
		}
		return sum / group.ItemList.Count;
	}

	/// <summary>
	/// "?" while any item of the group is unexamined; otherwise the average as a percentage.
	/// </summary>
	public static string GetGroupCondition(NewGroupItem group)
	{
		if (group.ItemList == null || group.ItemList.Exists(x => !x.IsExamined))
		{
			return "?";
		}
		return ConditionToString(GetAvargeGroupCondition(group));
	}

	/// <summary>
	/// Repair-table success chance in percent: higher for better condition and for a higher "fix"
	/// upgrade (1 to 6). E.g. condition 0.5 with fix 1 gives 33.
	/// </summary>
	public static int GetFixChance(float condition)
	{
		float fix = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fix");
		return Mathf.Clamp(Mathf.RoundToInt(condition * 50f + fix * 8f), 0, 100);
	}

	/// <summary>
	/// Catalogue price scaled by condition; each quality level adds 4%, as CarLoader prices wheels.
	/// </summary>
	public static int GetPrice(string id, float condition, int quality)
	{
		return PriceFor(GameInventory.Get().GetItemProperty(id).Price, condition, quality);
	}

	public static int GetPrice(PartScript part)
	{
		return GetPrice(part.GetIDWithTuned(), part.GetCondition(), part.GetQuality());
	}

	/// <summary>
	/// Tires and rims are priced by the size kept in the item's parameters.
	/// </summary>
	public static int GetPrice(NewInventoryItem item)
	{
		GameInventory.PartProperty property = GameInventory.Get().GetItemProperty(item.ID);
		int price = property.Price;
		if (property.SpecialGroup == 6)
		{
			price = GetTirePrice(item.ID, ItemSize(item, "Width", 135), ItemSize(item, "Profile", 20), ItemSize(item, "Size", 12));
		}
		else if (property.SpecialGroup == 7)
		{
			price = GetRimPrice(item.ID, ItemSize(item, "Size", 12), ItemSize(item, "ET", 0));
		}
		return PriceFor(price, item.Condition, item.GetItemQuality());
	}

	public static int GetPrice(NewGroupItem group)
	{
		int price = 0;
		foreach (NewInventoryItem item in group.ItemList)
		{
			price += GetPrice(item);
		}
		return price;
	}

	/// <summary>
	/// The catalogue price is for the smallest tire, width 135 on 12 inches, and grows with both.
	/// </summary>
	public static int GetTirePrice(string id, int width, int profile, int size)
	{
		return Mathf.RoundToInt(GameInventory.Get().GetItemProperty(id).Price * (width / 135f) * (size / 12f));
	}

	/// <summary>
	/// The catalogue price is for a 12 inch rim with ET 0; each inch and each 10 of ET add to it.
	/// </summary>
	public static int GetRimPrice(string id, int size, int et)
	{
		return Mathf.RoundToInt(GameInventory.Get().GetItemProperty(id).Price * (size / 12f) * (1f + et / 100f));
	}

	public static int GetMinTirePrice(string id)
	{
		return GetTirePrice(id, 135, 20, 12);
	}

	public static int GetMinRimPrice(string id)
	{
		return GetRimPrice(id, 12, 0);
	}

	/// <summary>
	/// Tuning gain of a part: its power scaled by condition, plus 4% per quality level.
	/// </summary>
	public static float GetTuningValue(float power, float condition, int quality)
	{
		return power * condition * (1f + quality * 0.04f);
	}

	public static string GetTextTuningValueWithQualityMod(float power, float condition, int quality)
	{
		return "+" + GetTuningValue(power, condition, quality).ToString("0.#");
	}

	/// <summary>
	/// Speeds and distances are kept in km; imperial units show miles.
	/// </summary>
	public static float GetDistance(float km)
	{
		return GameSettings.MetricUnits ? km : km * 0.621371f;
	}

	public static string DistanceToString(int km)
	{
		return Mathf.RoundToInt(GetDistance(km)) + (GameSettings.MetricUnits ? " km" : " mi");
	}

	/// <summary>
	/// Moves value towards target at speed units per second.
	/// </summary>
	public static float FloatGoTo(float value, float target, float speed)
	{
		return Mathf.MoveTowards(value, target, speed * Time.deltaTime);
	}

	/// <summary>
	/// True from lower up to upper; when upper is below lower the range wraps past 360, so
	/// (d, 35, 305) holds for 305 to 360 and 0 to 35.
	/// </summary>
	public static bool Between(float value, float upper, float lower)
	{
		if (lower <= upper)
		{
			return value >= lower && value <= upper;
		}
		return value >= lower || value <= upper;
	}

	/// <summary>
	/// Slope of the line from (x1, y1) to (x2, y2) in degrees.
	/// </summary>
	public static float Angle(float x1, float y1, float x2, float y2)
	{
		return Mathf.Atan2(y2 - y1, x2 - x1) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Packs the colour as [r, g, b, a].
	/// </summary>
	public static float[] SetColor(Color color)
	{
		return new float[4] { color.r, color.g, color.b, color.a };
	}

	public static Color GetColor(float[] color)
	{
		return new Color(color[0], color[1], color[2], color[3]);
	}

	public static float[] SetGroupSize(Vector3 size)
	{
		return new float[3] { size.x, size.y, size.z };
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without '#'; alpha defaults to opaque.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : byte.MaxValue;
		return new Color32(byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber), a);
	}

	/// <summary>
	/// A shop window name that is not a ShopID gives RimsShop, the default value.
	/// </summary>
	public static ShopID GetShopIDFromName(string name)
	{
		ShopID shopID;
		Enum.TryParse(name, out shopID);
		return shopID;
	}

	public static string ReadAllText(string path)
	{
		return File.ReadAllText(path);
	}

	public static void DeleteFileIfExists(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static int PriceFor(float price, float condition, int quality)
	{
		price *= condition;
		if (quality > 0)
		{
			price += price * (quality * 4 * 0.01f);
		}
		return Mathf.RoundToInt(price);
	}

	private static int ItemSize(NewInventoryItem item, string key, int fallback)
	{
		return item.extraParameters.ContainsKey(key) ? Convert.ToInt32(item.extraParameters.GetFromKey(key)) : fallback;
	}
}
