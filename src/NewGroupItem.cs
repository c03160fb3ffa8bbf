/*
 * Describes a named group of inventory items with a size and an id. The first and parameterless
 * constructors post-increment GroupInventory's LastUId, so each group takes the current value and
 * the counter moves on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NewGroupItem
{
	public NewGroupItem(string _GroupName, List<NewInventoryItem> _ItemList, Vector3 _GroupSize)
	{
		GroupName = _GroupName;
		ItemList = _ItemList;
		UId = GroupInventory.Get().LastUId++;
		GroupSize = Helper.SetGroupSize(_GroupSize);
	}

	public NewGroupItem(NewGroupItem group)
	{
		GroupName = group.GroupName;
		// The copy shares the same list object, so item changes through either group show in both.
		ItemList = group.ItemList;
		GroupSize = group.GroupSize;
		UId = group.UId;
		IsNormalGroup = group.IsNormalGroup;
	}

	public NewGroupItem()
	{
		ItemList = new List<NewInventoryItem>();
		if (GroupInventory.Get() != null)
			UId = GroupInventory.Get().LastUId++;
	}
	
	public string GroupName;

	public List<NewInventoryItem> ItemList;

	public float[] GroupSize;

	public int UId;

	public bool IsNormalGroup = true;
}
