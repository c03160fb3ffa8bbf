/*
 * Keeps a list of part groups, each a named set of inventory items with a size, and mirrors every
 * add and delete into the inventory UI panel through UIManager. Other code reaches the live
 * instance through Get, which Awake sets and OnDestroy clears only if it still points here. Save
 * and Load move the list and LastUId to and from groupInventory.dat in the selected profile. Query
 * methods filter the list by name, shop group or wheel values read from each item's
 * extraParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroupInventory : MonoBehaviour
{
    public int LastUId = 0;
    static GroupInventory m_instance;

    /// <summary>
    /// The live list: GetGroupInventory() and Save hand out this same object, so changes made
    /// through them affect the inventory directly.
    /// </summary>
    List<NewGroupItem> groupList = new List<NewGroupItem>();

    void Awake()
    {
        m_instance = this;
    }

    public void Add(string _GroupName, List<NewInventoryItem> _ItemList, Vector3 _GroupSize)
    {
        groupList.Add(new NewGroupItem(_GroupName, _ItemList, _GroupSize));

        // The hash is built from alternating key/value pairs and refers to the group just
        // appended, read back as the last list entry.
        UIManager.Get().AddGroup(groupList[groupList.Count - 1], "CanvasInventory/Inventory/Content/ScrollRect/Content", new NewHash(
            new object[] { "WindowType", "Inventory",
            "UId", groupList[groupList.Count-1].UId,
            "ItemType", "Group",
            "Item", groupList[groupList.Count-1],
            "Type", "SellItem" }), UIManager.Get().GetInventorySortType());
    }

    public void Add(NewGroupItem group)
    {
        // Stores a new NewGroupItem built from group rather than group itself, and the UI entry
        // refers to that new object.
        groupList.Add(new NewGroupItem(group));

        UIManager.Get().AddGroup(groupList[groupList.Count - 1], "CanvasInventory/Inventory/Content/ScrollRect/Content", new NewHash(
            new object[] { "WindowType", "Inventory",
            "UId", groupList[groupList.Count-1].UId,
            "ItemType", "Group",
            "Item", groupList[groupList.Count-1],
            "Type", "SellItem" }), UIManager.Get().GetInventorySortType());
    }

    public void Add(string _GroupName, InteractiveObject _Parent, Vector3 _GroupSize)
    {
        // Each PartScript under the parent becomes one item, with an ID looked up from the part's
        // object name plus its condition and examined flag; the group is named after the parent
        // object.
        PartScript[] Parts = _Parent.gameObject.GetComponentsInChildren<PartScript>();
        List<NewInventoryItem> _PartsCondition = new List<NewInventoryItem>();

        foreach (PartScript Part in Parts)
        {
            string _Name = Part.gameObject.name;

            _PartsCondition.Add(new NewInventoryItem(GameInventory.Get().WhatIsMyID(_Name), Part.GetCondition(), Part.IsExamined()));

        }

        groupList.Add(new NewGroupItem(_Parent.gameObject.name, _PartsCondition, _GroupSize));

        UIManager.Get().AddGroup(groupList[groupList.Count - 1], "CanvasInventory/Inventory/Content/ScrollRect/Content", new NewHash(
            new object[] { "WindowType", "Inventory",
            "UId", groupList[groupList.Count-1].UId,
            "ItemType", "Group",
            "Item", groupList[groupList.Count-1],
            "Type", "SellItem" }), UIManager.Get().GetInventorySortType());
    }

    public void Delete(int UId)
    {
        // Only the first group with a matching UId is removed; an unknown UId logs a warning and
        // leaves both the list and the UI unchanged.
        int index = groupList.FindIndex(groupItem => groupItem.UId == UId);
        if (index == -1)
        {
            Debug.LogWarning("Group with Uid:" + UId + " does not exist");
            return;
        }
        groupList.RemoveAt(index);
        Debug.LogWarning("GroupInventory delete:" + UId);

        UIManager.Get().DeleteGroup(UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
    }

    //Saving
    public bool Save()
    {
        NewGroupInventoryData saveFile = new NewGroupInventoryData();

        // The list is passed over as is, and the method reports true unless Save throws.
        saveFile.inventoryList = groupList;
        saveFile.lastUId = LastUId;
        saveFile.Save(ProfileManager.Get().GetSelectedProfile(), "groupInventory.dat");

        return true;
    }

    //Loading
    public void Load()
    {
        NewGroupInventoryData loadFile = new NewGroupInventoryData();
        loadFile = loadFile.Load(ProfileManager.Get().GetSelectedProfile(), "groupInventory.dat");

        // Replaces the list wholesale; this method adds no UI entries for the loaded groups.
        groupList = loadFile.inventoryList;

        if (loadFile.lastUId != 0)
        {
            LastUId = loadFile.lastUId;
        }
        else
        {
            LastUId = 0;
        }

        // Walks backward so RemoveAt does not shift entries not yet checked; dropping empty groups
        // keeps the ItemList[0] reads in the wheel queries from hitting an empty list.
        for (int x = groupList.Count - 1; x >= 0; x--)
        {
            if (groupList[x].ItemList == null || groupList[x].ItemList.Count == 0)
            {
                groupList.RemoveAt(x);
            }
        }
    }

    public NewGroupItem GetGroup(int _UId)
    {
        // Yields the default value when no group has that UId.
        return groupList.Find(groupItem => groupItem.UId == _UId);
    }

    public List<NewGroupItem> GetGroupInventory()
    {
        return groupList;
    }

    public int GetGroupInventorySize()
    {
        return (groupList.Count);
    }

    public List<NewGroupItem> GetGroupInventory(string id)
    {
        List<NewGroupItem> rim = new List<NewGroupItem>();

        //show articles from each category
        if (id.Contains("-all"))
        {
            string[] split = id.Split('-');
            rim = groupList.Where(groupItem => GameInventory.Get().GetItemProperty(groupItem.GroupName).ShopGroup == split[0]).ToList();
            return rim;
        }

        //show left, right and spare wheels
        if (id == "rim")
        {
            rim = groupList.Where(groupItem => groupItem.GroupName.Contains(id)).ToList();
            return rim;
        }

        //show separate amortyzators
        if (id == "amortyzator-separate")
        {
            rim = groupList.Where(groupItem => groupItem.GroupName.Contains("amortyzator")).ToList();
            return rim;
        }

        // Any other id needs an exact group name match.
        rim = groupList.Where(groupItem => groupItem.GroupName == id).ToList();
        return rim;
    }

    public List<NewGroupItem> GetUnbalancedWheels()
    {
        List<NewGroupItem> rim = new List<NewGroupItem>();
        // Reads IsBalanced from the first item only, so each group with "rim" in its name needs at
        // least one item carrying that key.
        rim = groupList.Where(groupItem =>
                groupItem.GroupName.Contains("rim") &&
                (bool)groupItem.ItemList[0].extraParameters.GetFromKey("IsBalanced") == false
            ).ToList();
        return rim;
    }

    public List<NewGroupItem> GetRimsWithSizeGreaterOrEqualThanAndLessThan(int minRimSize, float maxSize) {
        List<NewGroupItem> rim = new List<NewGroupItem>();
        // && short-circuits, so ItemList[1] is read only after Count > 1 holds; item 0 must be
        // balanced and item 1 holds the rim dimensions. With minRimSize 15, a Size of 15 or 16
        // passes and 14 fails.
        rim = groupList.Where(groupItem =>{
            var defaultValue = true;
                return groupItem.GroupName.Contains("rim") && 
                groupItem.ItemList != null && 
                groupItem.ItemList.Count > 1 &&
                (bool)groupItem.ItemList[0].extraParameters.GetFromKey("IsBalanced") == defaultValue &&
                (int)groupItem.ItemList[1].extraParameters.GetFromKey("Size") >= minRimSize &&
                CheckRim(groupItem.ItemList[1].extraParameters, maxSize);
            }
        ).ToList();
        return rim;
    }

    public bool CheckRim(NewHash hash, float maxSize) {
        int _Size = (int)hash.GetFromKey("Size");
        int _Width = (int)hash.GetFromKey("Width");
        int _Profile = (int)hash.GetFromKey("Profile");

        float _WheelRadius = CarHelper.GetWheelRadius(_Size, _Width, _Profile);

        // Inclusive: a radius equal to maxSize passes.
        return _WheelRadius <= maxSize;
    }

    public void ListGroups()
    {
        foreach (NewGroupItem group in groupList)
        {
            Debug.Log("Group " + group.GroupName);
            foreach (NewInventoryItem item in group.ItemList)
            {
                Debug.Log(item.ID + " " + item.Condition);
            }
        }
    }

    public static GroupInventory Get()
    {
        return m_instance;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
