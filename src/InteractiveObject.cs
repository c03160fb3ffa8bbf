using System.Collections.Generic;
using System.Linq;
using HighlightingSystem;
using UnityEngine;

/// <summary>
/// Something the player can point at and click: a body panel or interior item ("#hood"), a
/// system of parts (an engine, a suspension) or a machine (specialType). Clicks are only taken
/// while on is set.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
	public string type = string.Empty;
	public bool on = true;
	public IOSpecialType specialType;

	private string id = string.Empty;
	private bool dummyIO;
	private bool mouseOver;
	// Body parts that have to come off before this one (the car's bodyconfig "blockedby").
	private List<string> blockedBy = new List<string>();

	public string GetID()
	{
		return id;
	}

	public void SetID(string newID)
	{
		id = newID;
	}

	public void SetSpecialType(IOSpecialType newType)
	{
		specialType = newType;
	}

	/// <summary>
	/// Body and details are dummies: part of the car but never taken off.
	/// </summary>
	public void SetDummyIO(bool b)
	{
		dummyIO = b;
	}

	public void AddToBlockedBy(string partName)
	{
		if (!blockedBy.Contains(partName))
		{
			blockedBy.Add(partName);
		}
	}

	public void SetMouseOver(bool b)
	{
		mouseOver = b && on && !dummyIO;
	}

	/// <summary>
	/// Turns the highlight off.
	/// </summary>
	public void HOOff()
	{
		mouseOver = false;
	}

	public void ReinitMaterials()
	{
		Highlighter highlighter = GetComponent<Highlighter>();
		if (highlighter)
		{
			highlighter.ReinitMaterials();
		}
	}

	/// <summary>
	/// A taken-off object is shown see-through, a fitted one solid.
	/// </summary>
	public void ReplaceShader(bool b)
	{
		CarHelper.SetXrayAlpha(gameObject, b ? GlobalData.XrayPartHide : GlobalData.XrayPartNormal);
		ReinitMaterials();
	}

	public void SetLayerRecursively(int layer)
	{
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// The fitted parts of this object, leaving out hidden ones (special group 1).
	/// </summary>
	public int GetMountedItemsAmount()
	{
		return GetComponentsInChildren<PartScript>(true).Count(p => !p.IsUnmounted() && GameInventory.Get().GetItemProperty(p.GetID()).SpecialGroup != 1);
	}

	/// <summary>
	/// An object of parts counts as taken off once none of its parts is fitted.
	/// </summary>
	public bool IsUnmounted()
	{
		return GetComponentsInChildren<PartScript>(true).Length > 0 && GetMountedItemsAmount() == 0;
	}

	/// <summary>
	/// The ID of a fitted part outside this object that still blocks one of its parts, or an empty
	/// string when the whole object can come off.
	/// </summary>
	public string CanUnmountGroup()
	{
		PartScript blocker = OutsideBlocker();
		return blocker ? blocker.GetID() : string.Empty;
	}

	/// <summary>
	/// The localisation key of a part that must be off before this object can be put in, or an
	/// empty string.
	/// </summary>
	public string CanMountGroup()
	{
		PartScript blocker = OutsideBlocker();
		return blocker ? "!" + blocker.GetID() : string.Empty;
	}

	/// <summary>
	/// Takes off a random share of the object's parts, perc out of 100, as an auction car lacks them.
	/// </summary>
	public void GenerateForAuction(int perc)
	{
		foreach (PartScript part in GetComponentsInChildren<PartScript>(true))
		{
			if (GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup != 1 && Random.Range(0, 100) < perc)
			{
				part.HideBySavegame(false);
			}
		}
	}

	private PartScript OutsideBlocker()
	{
		PartScript[] parts = GetComponentsInChildren<PartScript>(true);
		foreach (PartScript part in transform.root.GetComponentsInChildren<PartScript>(true))
		{
			if (!part.IsUnmounted() && !parts.Contains(part) && parts.Any(p => part.unblockOnUnmount.Contains(p) || part.unblockOnUnmountName.Any(n => part.LookForPart(n) == p)))
			{
				return part;
			}
		}
		return null;
	}
}
