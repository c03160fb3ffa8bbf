/*
 * Singleton holding a temporary list of inventory items and totalling their prices scaled by a
 * modifier. Most accessors recreate the list if it is null. CleanListOfItems replaces it with a
 * new empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TempInventory : Singleton<TempInventory>
{
	private List<NewInventoryItem> ListOfItems = new List<NewInventoryItem>();

	public List<NewInventoryItem> GetListOfItems()
	{
		if (ListOfItems == null)
		{
			ListOfItems = new List<NewInventoryItem>();
		}
		return ListOfItems;
	}

	public void AddItem(NewInventoryItem item)
	{
		if (ListOfItems == null)
		{
			ListOfItems = new List<NewInventoryItem>();
		}
		ListOfItems.Add(item);
	}

	public void RemoveItem(NewInventoryItem item)
	{
		if (ListOfItems == null)
		{
			ListOfItems = new List<NewInventoryItem>();
		}
		// Removes only the first matching entry. An item not in the list is ignored.
		ListOfItems.Remove(item);
	}

	public void CleanListOfItems()
	{
		ListOfItems = new List<NewInventoryItem>();
	}

	public int GetItemsPrice(float mod)
	{
		int num = 0;
		foreach (NewInventoryItem listOfItem in ListOfItems)
		{
			// Each item is scaled and truncated before summing. Two items at 99 with mod 0.5 give
			// 49 + 49 = 98, not 99.
			num += (int)((float)Helper.GetPrice(listOfItem) * mod);
		}
		return num;
	}

	public int GetItemsCount()
	{
		if (ListOfItems == null)
		{
			ListOfItems = new List<NewInventoryItem>();
		}
		return ListOfItems.Count;
	}

	public int GetItemPrice(NewInventoryItem item, float mod)
	{
		return (int)((float)Helper.GetPrice(item) * mod);
	}
}
