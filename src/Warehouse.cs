/*
 * Keeps item and group lists for up to eight warehouse slots, with one slot selected at a time
 * through SelectedOption, and reflects them in a dropdown and the warehouse UI canvas. Nearly
 * every item and group method reads or changes only the lists at SelectedOption, so a caller picks
 * a slot first, through SelectOption or the dropdown listener. UpgradeWarehouse and Load grow the
 * parallel warehouseList and warehouseGroupList together and refresh the dropdown from
 * warehouseNames. Load and Save move all slots to and from the selected profile's warehouse.dat,
 * and a static instance set in Awake gives other scripts access through Get.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Warehouse : MonoBehaviour
{
	[SerializeField]
	private Dropdown warehouseMenuDropdown;

	/// <summary>
	/// Shared by every instance; UpgradeWarehouse keeps it equal to warehouseList.Count, Load sets
	/// it to the maximum, and both Delete overloads do nothing while it is 0.
	/// </summary>
	public static int amountOfUnlockedWarehouses = 1;

	/// <summary>
	/// Caps UpgradeWarehouse and sets how many slots Load builds; warehouseNames needs at least
	/// this many entries because UpdateWarehouseControls indexes it by slot.
	/// </summary>
	private int CONST_MaxWarehouses = 8;

	[SerializeField]
	private List<List<NewInventoryItem>> warehouseList = new List<List<NewInventoryItem>>();

	[SerializeField]
	private List<List<NewGroupItem>> warehouseGroupList = new List<List<NewGroupItem>>();

	[SerializeField]
	private string[] warehouseNames = new string[]
	{
		"Warehouse 1",
		"Warehouse 2",
		"Warehouse 3",
		"Warehouse 4",
		"Warehouse 5",
		"Warehouse 6",
		"Warehouse 7",
		"Warehouse 8"
	};

	public int SelectedOption;

	private static Warehouse m_instance;

	private void Awake()
	{
		Warehouse.m_instance = this;
	}

	/// <summary>
	/// With remove true, every dropdown listener is cleared; with false, the listeners are cleared
	/// and SelectOption is attached, so calling it again does not stack duplicate listeners.
	/// </summary>
	public void RemoveDropdownAction(bool remove = true)
	{
		if (remove)
		{
			this.warehouseMenuDropdown.onValueChanged.RemoveAllListeners();
		}
		else
		{
			this.warehouseMenuDropdown.onValueChanged.RemoveAllListeners();
			this.warehouseMenuDropdown.onValueChanged.AddListener(new UnityAction<int>(this.SelectOption));
		}
	}

	/// <summary>
	/// Adds one empty slot to both lists, unless the cap is reached. For example, with 3 slots this
	/// makes 4, sets the shared count to 4 and logs 4/8.
	/// </summary>
	public void UpgradeWarehouse()
	{
		if (this.warehouseList.Count == this.CONST_MaxWarehouses)
		{
			return;
		}
		this.warehouseList.Add(new List<NewInventoryItem>());
		this.warehouseGroupList.Add(new List<NewGroupItem>());
		Warehouse.amountOfUnlockedWarehouses = this.warehouseList.Count;
		Debug.Log("Upgrade warehouse, at this moment you have " + Warehouse.amountOfUnlockedWarehouses + "/" + this.CONST_MaxWarehouses);
		this.UpdateWarehouseControls();
	}

	/// <summary>
	/// Only stores the index and starts the enter sequence; the index is not checked against the
	/// number of slots.
	/// </summary>
	public void SelectOption(int option)
	{
		Debug.Log("You select option " + option + " in Warehouse");
		this.SelectedOption = option;
		base.StartCoroutine(this.EnterWarehouse());
	}

	/// <summary>
	/// Assigning Dropdown.value raises onValueChanged when the value changes; while SelectOption is
	/// attached as a listener this would start a second entry, and RemoveDropdownAction(true)
	/// detaches it first.
	/// </summary>
	public void SelectOption(int option, bool changeDropdown)
	{
		this.SelectOption(option);
		if (this.warehouseMenuDropdown != null)
		{
			this.warehouseMenuDropdown.value = option;
		}
	}

	/// <summary>
	/// Disables exiting, input and the 3D cursor, waits one end of frame at a time until the
	/// fade-in stops running, and only then starts the UI manager's warehouse build; without a
	/// fader it builds at once.
	/// </summary>
	private IEnumerator EnterWarehouse()
	{
		GameScript.Get().CanExit = false;
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		Cursor3D.Get().ShowCursor(false);
		if (ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		base.StartCoroutine(UIManager.Get().CreateWarehouse(true));
		yield break;
	}

	public void ResetSelectedWarehouse()
	{
		this.SelectedOption = 0;
		if (this.warehouseMenuDropdown != null)
		{
			this.warehouseMenuDropdown.value = 0;
		}
	}

	/// <summary>
	/// Rebuilds the options from scratch, so option i always names slot i; a renamed slot appears
	/// only after this runs.
	/// </summary>
	public void UpdateWarehouseControls()
	{
		List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
		this.warehouseMenuDropdown.ClearOptions();
		for (int i = 0; i < this.warehouseList.Count; i++)
		{
			list.Add(new Dropdown.OptionData(this.warehouseNames[i]));
		}
		this.warehouseMenuDropdown.AddOptions(list);
	}

	/// <summary>
	/// Returns a fresh empty list when no slots exist or the selection is past the end; otherwise
	/// the stored list itself, so changes made by the caller alter the warehouse.
	/// </summary>
	public List<NewGroupItem> GetGroups()
	{
		if (this.warehouseGroupList.Count == 0 || this.warehouseGroupList.Count <= this.SelectedOption)
		{
			return new List<NewGroupItem>();
		}
		return this.warehouseGroupList[this.SelectedOption];
	}

	public string GetCurrentWarehouseName()
	{
		return this.warehouseNames[this.SelectedOption];
	}

	public void SetCurrentWarehouseName(string newName)
	{
		Debug.Log("Change warehouse name from " + this.warehouseNames[this.SelectedOption] + " on " + newName);
		this.warehouseNames[this.SelectedOption] = newName;
		this.UpdateWarehouseControls();
	}

	/// <summary>
	/// Stores a new NewInventoryItem built from item in the selected slot, while the UI row is
	/// created from item itself, under the warehouse content path with the current sort type.
	/// </summary>
	public void Add(NewInventoryItem item)
	{
		this.warehouseList[this.SelectedOption].Add(new NewInventoryItem(item));
		UIManager.Get().AddItem(item, true, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content", UIManager.Get().GetWarehouseSortType());
	}

	public void Add(NewGroupItem item)
	{
		Debug.Log("Utworzono nowy");
		this.warehouseGroupList[this.SelectedOption].Add(new NewGroupItem(item));
	}

	public void DebugWarehouse()
	{
	}

	/// <summary>
	/// A null ID adds nothing and shows no popup. The stored item gets the ID returned by
	/// WhatIsMyID for _ID, and the log line shows the ID as passed in.
	/// </summary>
	public void Add(string _ID, float _Condition, bool _IsExamined, bool notify)
	{
		if (_ID == null)
		{
			return;
		}
		if (notify)
		{
			UIManager.Get().ShowPopup(Localization.Instance.Get("GUI_NowyItem"), GameInventory.Get().GetItemLocalizeName(_ID), PopupType.Normal);
		}
		NewInventoryItem newInventoryItem = new NewInventoryItem(GameInventory.Get().WhatIsMyID(_ID), _Condition, _IsExamined);
		this.warehouseList[this.SelectedOption].Add(newInventoryItem);
		UIManager.Get().AddItem(newInventoryItem, true, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content", UIManager.Get().GetWarehouseSortType());
		Debug.Log("Add " + _ID + " with condition " + _Condition + " to warehouse. ");
	}

	/// <summary>
	/// Removes only the first entry whose ID and Condition both match exactly, then deletes the UI
	/// row by the UId of the argument; with no match neither list nor UI changes.
	/// </summary>
	public void Delete(NewInventoryItem item)
	{
		if (Warehouse.amountOfUnlockedWarehouses == 0)
		{
			return;
		}
		int num = this.warehouseList[this.SelectedOption].FindIndex((NewInventoryItem inventoryItem) => inventoryItem.ID == item.ID && inventoryItem.Condition == item.Condition);
		if (num != -1)
		{
			this.warehouseList[this.SelectedOption].RemoveAt(num);
			UIManager.Get().DeleteItem(item.UId, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");
		}
	}

	/// <summary>
	/// Groups are matched by UId alone; no UI is touched here.
	/// </summary>
	public void Delete(NewGroupItem group)
	{
		if (Warehouse.amountOfUnlockedWarehouses == 0)
		{
			return;
		}
		int num = this.warehouseGroupList[this.SelectedOption].FindIndex((NewGroupItem groupItem) => groupItem.UId == group.UId);
		if (num == -1)
		{
			return;
		}
		this.warehouseGroupList[this.SelectedOption].RemoveAt(num);
	}

	/// <summary>
	/// Returns null when no entry in the selected slot has the resolved ID and exactly this
	/// condition.
	/// </summary>
	public NewInventoryItem GetItem(string _ID, float _Condition)
	{
		string id = GameInventory.Get().WhatIsMyID(_ID);
		return this.warehouseList[this.SelectedOption].Find((NewInventoryItem inventoryItem) => inventoryItem.ID == id && inventoryItem.Condition == _Condition);
	}

	/// <summary>
	/// Adds amount to the first matching entry's Amount; with no match Find returns null and the
	/// access throws.
	/// </summary>
	private void SetItemAmount(string _ID, float _Condition, int amount)
	{
		string id = GameInventory.Get().WhatIsMyID(_ID);
		NewInventoryItem newInventoryItem = this.warehouseList[this.SelectedOption].Find((NewInventoryItem inventoryItem) => inventoryItem.ID == id && inventoryItem.Condition == _Condition);
		newInventoryItem.Amount += amount;
	}

	/// <summary>
	/// Changes only the first entry whose ID matches the resolved _ID, whatever its current
	/// condition.
	/// </summary>
	public void SetCondition(string _ID, float _Condition)
	{
		NewInventoryItem newInventoryItem = this.warehouseList[this.SelectedOption].Find((NewInventoryItem inventoryItem) => inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID));
		newInventoryItem.Condition = _Condition;
	}

	public void SetColor(string _ID, Color _ItemColor)
	{
		NewInventoryItem newInventoryItem = this.warehouseList[this.SelectedOption].Find((NewInventoryItem inventoryItem) => inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID));
		// Stores the color as an array of four floats, built by the private overload below.
		newInventoryItem.ItemColor = this.SetColor(_ItemColor);
	}

	/// <summary>
	/// Matches _ID as given, without WhatIsMyID, plus the Index that GetItems or GetInventory last
	/// wrote; a null _ID returns 1.
	/// </summary>
	public float GetCondition(string _ID, int _Index)
	{
		if (_ID == null)
		{
			Debug.Log("_ID == null ");
			return 1f;
		}
		float condition = this.warehouseList[this.SelectedOption].Find((NewInventoryItem inventoryItem) => inventoryItem.ID == _ID && inventoryItem.Index == _Index).Condition;
		return condition;
	}

	/// <summary>
	/// Counts the entries in the selected slot whose ID equals the resolved _ID.
	/// </summary>
	public int MakeInventoryMount(string _ID)
	{
		List<NewInventoryItem> list = (from inventoryItem in this.warehouseList[this.SelectedOption]
		where inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID)
		select inventoryItem).ToList<NewInventoryItem>();
		if (list == null)
		{
			return 0;
		}
		return list.Count;
	}

	/// <summary>
	/// If no slot exists yet, one is created first so index 0 is valid. "All" returns a new list
	/// holding the same item objects. The category names pick items by shop group "0" to "5"
	/// (Engine, Suspension, Brakes, Exhaust, Gearbox, Body) and sort them by ID.
	/// </summary>
	public List<NewInventoryItem> GetItems(string _ID = "All")
	{
		if (this.warehouseList.Count == 0)
		{
			this.UpgradeWarehouse();
		}
		List<NewInventoryItem> list;
		if (_ID == "All")
		{
			list = this.warehouseList[this.SelectedOption].ToList<NewInventoryItem>();
			return list;
		}
		if (_ID == "Engine")
		{
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "0"
			select inventoryItem).ToList<NewInventoryItem>();
			if (list == null)
			{
				return null;
			}
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
		else if (_ID == "Suspension")
		{
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "1"
			select inventoryItem).ToList<NewInventoryItem>();
			if (list == null)
			{
				return null;
			}
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
		else if (_ID == "Brakes")
		{
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "2"
			select inventoryItem).ToList<NewInventoryItem>();
			if (list == null)
			{
				return null;
			}
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
		else if (_ID == "Exhaust")
		{
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "3"
			select inventoryItem).ToList<NewInventoryItem>();
			if (list == null)
			{
				return null;
			}
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
		else if (_ID == "Gearbox")
		{
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "4"
			select inventoryItem).ToList<NewInventoryItem>();
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
		else
		{
			if (!(_ID == "Body"))
			{
				// Any other string is treated as one item ID: matches are sorted best condition
				// first and numbered 0, 1, 2 in that order, so GetCondition(_ID, 0) reads the best
				// one.
				list = (from inventoryItem in this.warehouseList[this.SelectedOption]
				where inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID)
				select inventoryItem).ToList<NewInventoryItem>();
				if (list == null)
				{
					return null;
				}
				list = (from x in list
				orderby x.Condition descending
				select x).ToList<NewInventoryItem>();
				int num = 0;
				foreach (NewInventoryItem newInventoryItem in list)
				{
					newInventoryItem.Index = num;
					num++;
				}
				return list;
			}
			list = (from inventoryItem in this.warehouseList[this.SelectedOption]
			where GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == "5"
			select inventoryItem).ToList<NewInventoryItem>();
			list = (from x in list
			orderby x.ID
			select x).ToList<NewInventoryItem>();
			return list;
		}
	}

	/// <summary>
	/// Numbers every entry by its position in the selected slot, overwriting indexes set by
	/// GetItems, and returns their IDs in that order.
	/// </summary>
	public string[] GetInventory()
	{
		string[] array = new string[this.warehouseList[this.SelectedOption].Count];
		int num = 0;
		foreach (NewInventoryItem newInventoryItem in this.warehouseList[this.SelectedOption])
		{
			newInventoryItem.Index = num;
			array[num] = newInventoryItem.ID;
			num++;
		}
		return array;
	}

	public bool Load()
	{
		NewWarehouseData newWarehouseData = new NewWarehouseData();
		// After this, warehouseList, warehouseGroupList and warehouseNames are rebuilt from the
		// result.
		newWarehouseData = newWarehouseData.Load(ProfileManager.Get().GetSelectedProfile(), "warehouse.dat");
		this.warehouseList = new List<List<NewInventoryItem>>();
		// When saved lists exist, all eight slots are created and filled from the saved ones by
		// position; slots past the saved count stay empty. Without saved lists the item list stays
		// empty.
		if (newWarehouseData.warehouseList != null)
		{
			for (int i = 0; i < this.CONST_MaxWarehouses; i++)
			{
				this.warehouseList.Add(new List<NewInventoryItem>());
				if (i < newWarehouseData.warehouseList.Count)
				{
					this.warehouseList[i] = newWarehouseData.warehouseList[i].myList;
				}
			}
		}
		else
		{
			this.warehouseList = new List<List<NewInventoryItem>>();
		}
		if (newWarehouseData.warehouseNames != null)
		{
			this.warehouseNames = newWarehouseData.warehouseNames;
		}
		// Group slots are always rebuilt to the full count, even when the item list is empty.
		this.warehouseGroupList = new List<List<NewGroupItem>>();
		for (int j = 0; j < this.CONST_MaxWarehouses; j++)
		{
			this.warehouseGroupList.Add(new List<NewGroupItem>());
			if (newWarehouseData.warehouseGroupList != null && j < newWarehouseData.warehouseGroupList.Count)
			{
				this.warehouseGroupList[j] = newWarehouseData.warehouseGroupList[j].myList;
			}
		}
		Warehouse.amountOfUnlockedWarehouses = this.CONST_MaxWarehouses;
		this.UpdateWarehouseControls();
		return true;
	}

	/// <summary>
	/// Each saved position pairs item list i with group list i, so warehouseGroupList needs at
	/// least as many slots as warehouseList.
	/// </summary>
	public bool Save()
	{
		NewWarehouseData newWarehouseData = new NewWarehouseData();
		for (int i = 0; i < this.warehouseList.Count; i++)
		{
			newWarehouseData.warehouseList.Add(new NewListInventoryItemWrapper());
			newWarehouseData.warehouseList[i].myList = this.warehouseList[i];
			newWarehouseData.warehouseGroupList.Add(new NewListGroupItemWrapper());
			newWarehouseData.warehouseGroupList[i].myList = this.warehouseGroupList[i];
		}
		newWarehouseData.amountOfUnlockedWarehouses = Warehouse.amountOfUnlockedWarehouses;
		newWarehouseData.warehouseNames = this.warehouseNames;
		return newWarehouseData.Save(ProfileManager.Get().GetSelectedProfile(), "warehouse.dat");
	}

	/// <summary>
	/// Returns the color as a four-element array in the order r, g, b, a.
	/// </summary>
	private float[] SetColor(Color color)
	{
		float[] array = new float[4];
		array[0] = color.r;
		array[1] = color.g;
		array[2] = color.b;
		array[3] = color.a;
		return array;
	}

	public static Warehouse Get()
	{
		return Warehouse.m_instance;
	}

	/// <summary>
	/// Clears the shared instance only if it still refers to this object, so destroying a second
	/// instance leaves the current one in place.
	/// </summary>
	private void OnDestroy()
	{
		if (Warehouse.m_instance == this)
		{
			Warehouse.m_instance = null;
		}
	}
}
