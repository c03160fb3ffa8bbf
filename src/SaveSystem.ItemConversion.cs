using System.Collections;

public partial class SaveSystem
{
	/// <summary>
	/// Copies an item of the old save format into the new type, with its extra parameters;
	/// an empty slot (null) stays null.
	/// </summary>
	NewInventoryItem InventoryItemToNewInventoryItem(InventoryItem item)
	{
		if (item == null)
		{
			return null;
		}
		NewInventoryItem newItem = new NewInventoryItem();
		newItem.ID = item.ID;
		newItem.Index = item.Index;
		newItem.Condition = item.Condition;
		newItem.ItemColor = item.ItemColor;
		newItem.paintType = item.paintType;
		newItem.Group = item.Group;
		newItem.Amount = item.Amount;
		newItem.IsExamined = item.IsExamined;
		newItem.RepairAmount = item.RepairAmount;
		newItem.Size = item.Size;
		newItem.UId = item.UId;
		if (item.extraParameters != null)
		{
			foreach (DictionaryEntry entry in item.extraParameters)
			{
				newItem.extraParameters[entry.Key] = entry.Value;
			}
		}
		return newItem;
	}
}
