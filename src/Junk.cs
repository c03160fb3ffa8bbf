using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items lying in a junk pile, moved to and from the inventory through ItemsExchangeMenu.
/// </summary>
public class Junk : MonoBehaviour
{
	public List<NewInventoryItem> ItemsInTrash = new List<NewInventoryItem>();

	/// <summary>
	/// Fills the pile with one to five random parts, unexamined, in a condition between
	/// minCondition and maxCondition.
	/// </summary>
	public void AddRandomItems(float minCondition, float maxCondition)
	{
		int amount = Random.Range(1, 6);
		for (int i = 0; i < amount; i++)
		{
			NewInventoryItem item = GameInventory.Get().GetRandomItem();
			item.Condition = Random.Range(minCondition, maxCondition);
			item.IsExamined = false;
			ItemsInTrash.Add(item);
		}
	}

	public void AddSpecialCase()
	{
		ItemsInTrash.Add(new NewInventoryItem("specialCase", 1f, Inventory.SetColor(Color.white), true));
	}
}
