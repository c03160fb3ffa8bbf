/*
 * Represents one inventory item: an id, condition, color, examined flag and counts, plus a NewHash
 * of optional extras read through typed getters. Each getter has a fixed fallback when its key is
 * absent: empty livery, strength 1, not painted, quality 0, the plain ID, and Metallic paint.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class NewInventoryItem
{
	public NewInventoryItem(string _ID, float _Condition, float[] _ItemColor, bool _IsExamined)
	{
		ID = _ID;
		Condition = _Condition;
		ItemColor = _ItemColor;
		Amount = 1;
		IsExamined = _IsExamined;
		extraParameters = new NewHash();
		RepairAmount = 0;
	}

	public NewInventoryItem(string _ID, float _Condition, bool _IsExamined)
	{
		ID = _ID;
		Condition = _Condition;
		Amount = 1;
		IsExamined = _IsExamined;
		extraParameters = new NewHash();
		RepairAmount = 0;
	}

	public NewInventoryItem(string _ID, bool _IsExamined)
	{
		ID = _ID;
		Amount = 1;
		IsExamined = _IsExamined;
		extraParameters = new NewHash();
		RepairAmount = 0;
	}

	/// <summary>
	/// The copy always has Amount 1, whatever the source holds. It shares the source's
	/// extraParameters and ItemColor objects rather than duplicating them, and leaves Index, Group
	/// and Size at their defaults.
	/// </summary>
	public NewInventoryItem(NewInventoryItem copy)
	{
		ID = copy.ID;
		Condition = copy.Condition;
		Amount = 1;
		IsExamined = copy.IsExamined;
		UId = copy.UId;
		extraParameters = copy.extraParameters;
		ItemColor = copy.ItemColor;
		RepairAmount = copy.RepairAmount;
		paintType = copy.paintType;
	}

	public NewInventoryItem()
	{
		extraParameters = new NewHash();
	}

	public void SetSize(double size)
	{
		Size = size;
	}

	public void SetRepairAmount(int amount)
	{
		RepairAmount = amount;
	}

	public string GetItemLivery()
	{
		return (!extraParameters.ContainsKey("Livery")) ? string.Empty : (extraParameters.GetFromKey("Livery") as string);
	}

	public float GetItemLiveryStrength()
	{
		// Convert.ToSingle accepts any numeric stored type, so a stored int 1 gives 1f. A missing
		// key gives full strength 1.
		return (!extraParameters.ContainsKey("LiveryStrength")) ? 1f : Convert.ToSingle(extraParameters.GetFromKey("LiveryStrength"));
	}

	public bool IsPainted()
	{
		return extraParameters.ContainsKey("IsPainted") && (bool)extraParameters.GetFromKey("IsPainted");
	}

	public int GetItemQuality()
	{
		return (!extraParameters.ContainsKey("Quality")) ? 0 : Convert.ToInt32(extraParameters.GetFromKey("Quality"));
	}

	public string GetNormalID()
	{
		return (!extraParameters.ContainsKey("NormalID")) ? ID : ((string)extraParameters.GetFromKey("NormalID"));
	}

	public Color GetItemColor()
	{
		Color result = default(Color);
		// An absent color array, or one shorter than four entries, yields default(Color), with all
		// four channels zero.
		if (ItemColor == null || ItemColor.Length < 4)
		{
			return result;
		}
		try
		{
			result = new Color(ItemColor[0], ItemColor[1], ItemColor[2], ItemColor[3]);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
		return result;
	}

	public PaintType GetPaintType()
	{
		return (!extraParameters.ContainsKey("PaintType")) ? PaintType.Metallic : ((PaintType)extraParameters.GetFromKey("PaintType"));
	}

	public string ID;

	public int Index;

	public float Condition;

	public float[] ItemColor;

	public PaintType paintType;

	public int Group;

	public int Amount;

	public bool IsExamined;

	public int RepairAmount;

	public double Size;

	public int UId;

	[SerializeField]
	public NewHash extraParameters;
}
