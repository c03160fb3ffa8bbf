/*
 * Keeps the player's parts as a list of NewInventoryItem entries and mirrors every add and removal
 * into UI item containers addressed by scene paths. Each add stamps the item with a UId taken from
 * the LastUId counter of the instance returned by Get, which Awake registers. Lookups often
 * compare IDs after passing them through GameInventory.WhatIsMyID, and some match on condition and
 * extra parameters instead of UId. GetItems, GetItemsByName and GetInventory renumber each item's
 * Index to its list position, and GetCondition searches by that Index. The sell coroutines lock
 * input, remove items in batches with a frame yield between them, credit money once at the end and
 * then unlock input. Load and Save move the list and the counter through the profile's
 * "inventory.dat".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Ta klasa powinna posiadac wszystkie metody odpowiedzialne za tworzenie
/// instancji szczezgolnych czesci, ich zapis jak i dostep.
/// 
/// Klasa ta powinna posiadac takze id dla danych obiektow by operaowac
/// skutecznymi metodami na tych samych instancjach obiektów.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Live list of owned items; Load replaces it, and GetItems("All") returns this same list
    /// object, so changes through that result change the inventory.
    /// </summary>
    [SerializeField]
    private List<NewInventoryItem> inventoryItemList;
    /// <summary>
    /// Next UId to hand out. Post-increment gives the current value to the item, so with LastUId at
    /// 7 the item gets 7 and the counter becomes 8.
    /// </summary>
    public int LastUId = 0;
    /// <summary>
    /// Set by Awake, so the last instance to wake becomes the one Get returns.
    /// </summary>
    private static Inventory m_instance = null;

    /// <summary>
    /// Returns null before any Awake has run or after the registered instance is destroyed, so
    /// callers at startup must run after Awake.
    /// </summary>
    public static Inventory Get()
    {
        return m_instance;
    }

    void OnDestroy()
    {
        // The check lets a second, unregistered instance be destroyed without clearing the active
        // one.
        if(m_instance == this)
            m_instance = null;
    }

    void Awake()
    {
        m_instance = this;
    }

    public void Add(NewInventoryItem item)
    {
        // A UId of 0 counts as unassigned; an item that already has a UId keeps it, so moving an
        // item back keeps its UI identity.
        if(item.UId == 0) item.UId = Get().LastUId++;

        // A new instance built from item goes into the list, but the UI below receives the passed
        // item, so the two are separate objects sharing one UId.
        inventoryItemList.Add(new NewInventoryItem(item));
        
        // Items in special group 1 are stored but never get a UI entry or a popup in any Add
        // overload.
        if(GameInventory.Get().GetItemProperty(item.ID).SpecialGroup != 1)
            UIManager.Get().AddItem(item, true, "CanvasInventory/Inventory/Content/ScrollRect/Content", UIManager.Get().GetInventorySortType());
    }

    public void AddWithNotification(NewInventoryItem item)
    {
        // Fetched once and reused for both the popup and the UI check.
        int specialGroup = GameInventory.Get().GetItemProperty(item.ID).SpecialGroup;
        if(specialGroup != 1)
        {
            string condition = String.Empty;

            // Groups 13 and 14 show only the name; others append the condition text, for example
            // "Name (text)".
            if(specialGroup != 14 && specialGroup != 13)
                condition = " (" + Helper.ConditionToString(item.Condition) + ")";

            UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_NewItem"),
                                     GameInventory.Get().GetItemLocalizeName(item.ID) + condition,
                                     PopupType.Normal);
        }

        // The UId is assigned after the popup and before the copy, so the stored copy carries it.
        if(item.UId == 0) item.UId = Get().LastUId++;

        inventoryItemList.Add(new NewInventoryItem(item));

        if(specialGroup != 1)
            UIManager.Get().AddItem(item, true, "CanvasInventory/Inventory/Content/ScrollRect/Content", UIManager.Get().GetInventorySortType());
    }

    public void Add(List<NewInventoryItem> items)
    {
        // Unlike the single-item overloads, each item always gets a fresh UId, overwriting any it
        // had.
        foreach(NewInventoryItem i in items)
        {
            i.UId = Get().LastUId++;
            if(GameInventory.Get().GetItemProperty(i.ID).SpecialGroup != 1)
                UIManager.Get().AddItem(i, true, "CanvasInventory/Inventory/Content/ScrollRect/Content", UIManager.Get().GetInventorySortType());
        }
        
        // The passed objects themselves are stored, not copies, after all of them have been
        // numbered and shown.
        inventoryItemList.AddRange(items);
    }

    public void Add(NewInventoryItem item, bool warehouse)
    {
        // Always assigns a new UId, even when the item already has one.
        item.UId = Get().LastUId++;
        inventoryItemList.Add(new NewInventoryItem(item));

        if(GameInventory.Get().GetItemProperty(item.ID).SpecialGroup != 1)
            UIManager.Get().AddItem(item, true, "CanvasInventory/Inventory/Content/ScrollRect/Content", UIManager.Get().GetInventorySortType());
    }

    public void Add(string _ID, float _Condition, Color _ItemColor, bool _IsExamined, bool notify)
    {
        // A null ID makes the call do nothing: no popup, no item, no counter change.
        if(_ID == null) 
        {
            return; 
        }

        int specialGroup = GameInventory.Get().GetItemProperty(_ID).SpecialGroup;
        // notify only controls the popup; the UI entry below depends only on the special group.
        if(notify && specialGroup != 1)
        {
            string condition = String.Empty;
            if(specialGroup != 14 && specialGroup != 13)
                condition = " (" + Helper.ConditionToString(_Condition) + ")";
            
            UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_NewItem"),
                                    GameInventory.Get().GetItemLocalizeName(_ID) + condition,
                                    PopupType.Normal);
        }

        // The Color is stored as a four-float RGBA array through the static SetColor.
        NewInventoryItem newItem = new NewInventoryItem(_ID, _Condition, SetColor(_ItemColor), _IsExamined);

        inventoryItemList.Add(newItem);

        // Setting the UId after the list add still reaches the stored item because the list holds
        // this same reference.
        newItem.UId = Get().LastUId++;

        if(specialGroup != 1)
            UIManager.Get().AddItem(newItem, true, "CanvasInventory/Inventory/Content/ScrollRect/Content", UIManager.Get().GetInventorySortType());
    }
    
    public void Delete(NewInventoryItem item)
    {
        // Items carrying an "LPName" parameter are matched by content, since several can share ID
        // and condition; CustomLPN narrows the match further when present.
        if(item.extraParameters.ContainsKey("LPName"))
        {
            int index = -1;
            if(item.extraParameters.ContainsKey("CustomLPN"))
            {
                index = inventoryItemList.FindIndex(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == GameInventory.Get().WhatIsMyID(item.ID)
                                                                && inventoryItem.Condition == item.Condition
                                                                && inventoryItem.extraParameters.GetFromKey("CustomLPN") == item.extraParameters.GetFromKey("CustomLPN")
                                                                && inventoryItem.extraParameters.GetFromKey("LPName") == item.extraParameters.GetFromKey("LPName"));
            }
            else
            {
                // Tries UId first; if that finds nothing, falls back to matching resolved ID,
                // exact condition and LPName value.
                index = inventoryItemList.FindIndex(inventoryItem => inventoryItem.UId == item.UId);
                if(index == -1)
                    index = inventoryItemList.FindIndex(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == GameInventory.Get().WhatIsMyID(item.ID) 
                                                                && inventoryItem.Condition == item.Condition
                                                                && inventoryItem.extraParameters.GetFromKey("LPName") == item.extraParameters.GetFromKey("LPName"));
            }

            if(index != -1)
            {
                inventoryItemList.RemoveAt(index);
            }
        }
        else
        {
            int index = inventoryItemList.FindIndex(inventoryItem => inventoryItem.UId == item.UId);
            // The reference fallback only succeeds when the caller passes the very object stored
            // in the list.
            if(index == -1) // Not working UID? try find by reference
                index = inventoryItemList.IndexOf(item);

            if(index != -1)
            {
                inventoryItemList.RemoveAt(index);
            }
        }

        // The UI removal runs even when nothing was found in the list, always using the passed
        // item's UId.
        UIManager.Get().DeleteItem(item.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
    }
    
    public void Delete(string _ID, float _Condition, Color _Color, bool notify)
    {
        if(_ID == null) 
        { 
            return; 
        }
        
        // notify shows the "taken" popup, which uses the resolved ID for the name.
        if(notify && GameInventory.Get().GetItemProperty(_ID).SpecialGroup != 1)
        {
            UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_TakenItem"),
                    							   GameInventory.Get().GetItemLocalizeName(GameInventory.Get().WhatIsMyID(_ID)),
                    							   PopupType.Normal);
        }
        
        // Takes the first item whose resolved ID and exact float condition match, so with two
        // identical entries only the earlier one is removed.
        int index = inventoryItemList.FindIndex(inventoryItem => GameInventory.Get().WhatIsMyID(GameInventory.Get().WhatIsMyID(inventoryItem.ID)) == GameInventory.Get().WhatIsMyID(_ID) && inventoryItem.Condition == _Condition);

        if(index != -1)
        {
            NewInventoryItem item = inventoryItemList[index];
            // Removes the entry from both the warehouse and the inventory UI containers, since the
            // item may be shown in either.
            UIManager.Get().DeleteItem(item.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
            UIManager.Get().DeleteItem(item.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
            inventoryItemList.RemoveAt(index);
        }
        
        // Logged whether or not a match was found.
        UnityEngine.Debug.Log("Delete " + GameInventory.Get().WhatIsMyID(_ID) + " with condition " + _Condition + " from inventory.");
    }
    
    /// <summary>
    /// Unlike Delete(item), UI removal here happens only when a list entry was found.
    /// </summary>
    public void Delete(NewInventoryItem item, bool warehouse)
    {
        int index = -1;
        if(item.extraParameters.ContainsKey("LPName"))
        {
            if(item.extraParameters.ContainsKey("CustomLPN"))
            {
                index = inventoryItemList.FindIndex(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == GameInventory.Get().WhatIsMyID(item.ID)
                                                                && inventoryItem.Condition == item.Condition
                                                                && inventoryItem.extraParameters.GetFromKey("CustomLPN") == item.extraParameters.GetFromKey("CustomLPN")
                                                                && inventoryItem.extraParameters.GetFromKey("LPName") == item.extraParameters.GetFromKey("LPName"));
            }
            else
            {
                index = inventoryItemList.FindIndex(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == GameInventory.Get().WhatIsMyID(item.ID)
                                                                && inventoryItem.Condition == item.Condition
                                                                && inventoryItem.extraParameters.GetFromKey("LPName") == item.extraParameters.GetFromKey("LPName"));
            }
        }
        else
        {
            // Without LPName it tries UId first; if that fails it compares the raw ID, condition,
            // color, paint type and livery.
            index = inventoryItemList.FindIndex(inventoryItem => inventoryItem.UId == item.UId);
            if(index == -1)
                index = inventoryItemList.FindIndex(inventoryItem => inventoryItem.ID == item.ID
                                                                && inventoryItem.Condition == item.Condition
                                                                && inventoryItem.GetItemColor() == item.GetItemColor()
                                                                && inventoryItem.paintType == item.paintType
                                                                && inventoryItem.GetItemLivery() == item.GetItemLivery());
        }
        
        if(index != -1)
        {
            inventoryItemList.RemoveAt(index);
            UIManager.Get().DeleteItem(item.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
            UIManager.Get().DeleteItem(item.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
        }
    }

    /// <summary>
    /// Find returns null when no item's ID equals the resolved ID, and the assignment then throws,
    /// so the item must exist.
    /// </summary>
    public void SetCondition(string _ID, float _Condition)
    {
        inventoryItemList.Find(inventoryItem => inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID)).Condition = _Condition;
    }
    
    /// <summary>
    /// Same lookup as SetCondition: only the first match changes, and no match throws.
    /// </summary>
    public void SetColor(string _ID, Color _ItemColor)
    {
        inventoryItemList.Find(inventoryItem => inventoryItem.ID == GameInventory.Get().WhatIsMyID(_ID)).ItemColor = SetColor(_ItemColor);
    }

    /// <summary>
    /// A null ID returns 1. A missing ID or Index makes Find return null; the property access then
    /// throws, the exception is logged and caught, and 0 is returned.
    /// </summary>
    public float GetCondition(string _ID, int _Index)
    {
        if(_ID == null) 
        {
            UnityEngine.Debug.Log("_ID == null ");
            return 1;
        }
        float con = 0;
        try
        {
            // Index is only current after GetItems, GetItemsByName or GetInventory has renumbered
            // the list.
            con = inventoryItemList.Find(inventoryItem => inventoryItem.ID == _ID && inventoryItem.Index == _Index).Condition;

        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log("!!!!!!!!!!!!!!!!!! " + e.Message + "  ");
        }
        
        return con;
    }
    
    /// <summary>
    /// Sells every item whose rounded condition is at most con, at half price. Input stays disabled
    /// for the whole run and is re-enabled on both exits.
    /// </summary>
    public IEnumerator SellPerCondition(float con)
    {
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);

        Debug.Log("con: " + con);

        // Works on a copied list, so removing items from inventoryItemList inside the loop does
        // not shift this iteration.
        List<NewInventoryItem> junks = inventoryItemList.Where(inventoryItem => Helper.RoundCondition(inventoryItem.Condition) <= con).ToList();
        
        if(junks.Count <= 0) 
        {
            Singleton<InputManager>.Instance.ChangeInput(true, true, true);
            yield break;
        }
        
        int price = 0;
        for(int x = 0; x < junks.Count; x++)
        {
            NewInventoryItem junk = junks[x];
            // Input is disabled again on each step, so it stays off across the frame yields.
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            int specialGroup = GameInventory.Get().GetItemProperty(junk.ID).SpecialGroup;
            // Groups 13 and 14 are never sold and stay in the inventory.
            if(specialGroup == 14 || specialGroup == 13) continue;

            int itemPrice = Helper.GetPrice(junk);
            // The half price is truncated by the int cast, so 99 becomes 49.
            itemPrice = (int)(itemPrice*0.5f);
            price += itemPrice;

            bool deleteComplete = UIManager.Get().DeleteItem(junk.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
            
            inventoryItemList.Remove(junk);

            // Yields a frame at x = 0, 10, 20 and so on, spreading UI removal over several frames.
            if(x % 10 == 0) yield return new WaitForEndOfFrame();
        }
        
        // Money is added once, after all removals.
        GlobalData.AddPlayerMoney(price);
        
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);

        // In console mode the whole inventory UI is rebuilt after the batch removal.
        if(GameSettings.ConsoleMode) UIManager.Get().RebuildInventory(true);
        
    }

    /// <summary>
    /// Nothing is sold here: the coroutine starts only when the ask window runs the "Action"
    /// callback passed in the NewHash.
    /// </summary>
    public void SellJunk()
    {
        System.Action act = () =>
        {
            UnityEngine.Debug.Log("Try sell all junk");
            StartCoroutine(SellJunk2());
        };

        NewHash HashTable = new NewHash("WindowType", "SellJunk", "Type", "RunAction", "Action", act);
        UIManager.Get().ShowAskWindow(HashTable);
    }
    
    public IEnumerator SellJunk2()
    {
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);

        // Junk here means condition at or below 0.156, compared on the raw value with no rounding.
        List<NewInventoryItem> junks = inventoryItemList.Where(inventoryItem => inventoryItem.Condition <= 0.156f).ToList();
        
        int price = 0;
        for(int x = 0; x < junks.Count; x++)
        {
            NewInventoryItem junk = junks[x];
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            int specialGroup = GameInventory.Get().GetItemProperty(junk.ID).SpecialGroup;
            if(specialGroup == 14 || specialGroup == 13) continue;
            
            int itemPrice = Helper.GetPrice(junk);
            itemPrice *= 0;
            price += itemPrice;
            bool deleteComplete = UIManager.Get().DeleteItem(junk.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
            
            inventoryItemList.Remove(junk);
            
            // Yields every tenth position, as in SellPerCondition.
            if(x % 10 == 0) yield return new WaitForEndOfFrame();
        }
        GlobalData.AddPlayerMoney(price);
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    /// <summary>
    /// Confirmation gate for SellAll2, using the same ask window callback pattern as SellJunk.
    /// </summary>
    public void SellAll()
    {
        System.Action act = () =>
        {
            UnityEngine.Debug.Log("Try sell all items");
            StartCoroutine(SellAll2());
        };

        NewHash HashTable = new NewHash("WindowType", "SellAll", "Type", "RunAction", "Action", act);
        UIManager.Get().ShowAskWindow(HashTable);
    }

    public IEnumerator SellAll2()
    {
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        
        int price = 0;
        // Iterates the live list rather than a copy, so removals shift later items toward the
        // front.
        for(int x = 0; x < inventoryItemList.Count; x++)
        {
            NewInventoryItem item = inventoryItemList[x];
            
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            int specialGroup = GameInventory.Get().GetItemProperty(item.ID).SpecialGroup;
            // Skipped groups advance x, so those items stay and the loop moves past them.
            if(specialGroup == 14 || specialGroup == 13) continue;
            
            int itemPrice = Helper.GetPrice(item);
            itemPrice *= 0;
            price += itemPrice;
            bool deleteComplete = UIManager.Get().DeleteItem(item.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
            inventoryItemList.Remove(item);
            // Stepping back after a removal keeps the next item, which moved into index x, from
            // being skipped.
            x--;
            
            if(x % 10 == 0) yield return new WaitForEndOfFrame();
        }
        
        GlobalData.AddPlayerMoney(price);
        
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }
    
    /// <summary>
    /// Counts the items GetItems returns for the ID, using the same category and tuning rules.
    /// </summary>
    public int MakeInventoryMount(string _ID)
    {
        List<NewInventoryItem> _AmountList = GetItems(_ID);
        int _Amount = _AmountList == null ? 0 : _AmountList.Count;
        return(_Amount);
    }
    
    /// <summary>
    /// Returns the first item whose resolved ID matches and whose condition is exactly equal as a
    /// float, or null when none match.
    /// </summary>
    public NewInventoryItem GetItem(string _ID, float _Condition)
    {
        string id = GameInventory.Get().WhatIsMyID(_ID);
        
        return inventoryItemList.Find(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == id && inventoryItem.Condition == _Condition);
    }

    /// <summary>
    /// Ignores condition and returns the first item with the same resolved ID, or null.
    /// </summary>
    public NewInventoryItem GetItem(string _ID)
    {
        string id = GameInventory.Get().WhatIsMyID(_ID);
        
        return inventoryItemList.Find(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == id);
    }

    /// <summary>
    /// Both bounds are exclusive. Items named LicensePlate or with RepairGroup 0 are left out, as
    /// are those whose RepairGroup exceeds the "fix" upgrade; with fix 1, an item at 0.5 in
    /// RepairGroup 2 is excluded.
    /// </summary>
    public List<NewInventoryItem> GetItemsWithConditionBetween(float condition1, float condition2)
	{
		List<NewInventoryItem> _Item = new List<NewInventoryItem>();
        
        float fixLevel = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fix");
        _Item = inventoryItemList.Where(item => !item.ID.Contains("LicensePlate") &&  item.Condition > condition1 && item.Condition < condition2 && GameInventory.Get().GetItemProperty(item.ID).RepairGroup != 0 && fixLevel >= GameInventory.Get().GetItemProperty(item.ID).RepairGroup).ToList();

		return _Item;
	}

    public List<NewInventoryItem> GetItems(string _ID = "All")
    {
        List<NewInventoryItem> _Item;
        int index = 0;
        // Renumbers every Index to its list position before filtering, so GetCondition lookups use
        // current positions.
        foreach(NewInventoryItem inventoryItem in inventoryItemList)
        {
            inventoryItem.Index = index;
            index++;
        }

        if(_ID == "All") return inventoryItemList;
        
        // These names are shop categories and are matched against each item's ShopGroup property,
        // not its ID.
        if(_ID == "body" || _ID == "engine" || _ID == "exhaust" || _ID == "gearbox" || _ID == "rims" || _ID == "chassis" || _ID == "brakes")
        {
            _Item = inventoryItemList.Where(inventoryItem => GameInventory.Get().GetItemProperty(inventoryItem.ID).ShopGroup == _ID).ToList();
            if(_Item == null) return null;
            return _Item;
        }
        else if(_ID == "rim" || _ID == "amortyzator")
        {
            // Substring match on the raw ID, so "rim" also matches any ID that contains it.
            _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID.Contains(_ID.ToLower())).ToList();
            return _Item;
        }
        else if(_ID == "seat" || _ID == "steering_wheel")
        {
            _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID.Contains(_ID)).ToList();
            return _Item;
        }
        else if(_ID.Contains("bench_"))
        {
            int benchSpecialGroup = GameInventory.Get().GetItemProperty(_ID).SpecialGroup;
            // The && binds tighter than ||, so an exact resolved ID always matches, while tuning
            // variants also need the bench's special group.
            _Item = inventoryItemList.Where(inventoryItem => GameInventory.Get().WhatIsMyID(inventoryItem.ID) == _ID || GameInventory.Get().IsTuning( GameInventory.Get().WhatIsMyID(inventoryItem.ID), _ID) && GameInventory.Get().GetItemProperty(inventoryItem.ID).SpecialGroup == benchSpecialGroup).ToList();
            return _Item;
        }
        else
        {
            // The query is resolved, but item IDs are compared raw for equality and resolved only
            // for the tuning check.
            _ID = GameInventory.Get().WhatIsMyID(_ID);
            _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID == _ID || GameInventory.Get().IsTuning( GameInventory.Get().WhatIsMyID(inventoryItem.ID), _ID)).ToList();
            
            if(_Item == null) return null;
            return _Item;
        }
    }
    
    public List<NewInventoryItem> GetItemsBySpecialID(int specialID)
	{
		List<NewInventoryItem> _Item = new List<NewInventoryItem>();
        
        // Filters on the requested special group.
        _Item = inventoryItemList.Where(inventoryItem => GameInventory.Get().GetItemProperty(inventoryItem.ID).SpecialGroup == specialID).ToList();
        
		return _Item;
	}
    
    /// <summary>
    /// Paintable means body parts or special group 7.
    /// </summary>
    public List<NewInventoryItem> GetPartsToPaint()
    {
        List<NewInventoryItem> _Item = new List<NewInventoryItem>();
        
        _Item = inventoryItemList.Where(inventoryItem => GameInventory.Get().GetItemProperty(inventoryItem.ID).IsBody || GameInventory.Get().GetItemProperty(inventoryItem.ID).SpecialGroup == 7).ToList();
        
        return _Item;
    }
    
    public List<NewInventoryItem> GetTiresWithSize(int size)
    {
        List<NewInventoryItem> _Item = new List<NewInventoryItem>();
        
        // Items without a "Size" key are excluded; a Size value that Convert.ToInt32 cannot parse
        // throws.
        _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID.Contains("tire") && (inventoryItem.extraParameters.ContainsKey("Size") ? Convert.ToInt32(inventoryItem.extraParameters.GetFromKey("Size")) == size : false)).ToList();
        
        return _Item;
    }

    public List<NewInventoryItem> GetItemsByName(string _ID)
    {
        List<NewInventoryItem> _Item;
        int index = 0;
        // Renumbers Index before filtering, like GetItems.
        foreach(NewInventoryItem inventoryItem in inventoryItemList)
        {
            inventoryItem.Index = index;
            index++;
        }

        if(_ID == "amortyzator")
        {
            // Shock absorbers are matched against the connectable names from CarHelper using each
            // item's resolved ID.
            string[] elements = CarHelper.GetAbsorbersToConnectNames();
            _Item = inventoryItemList.Where(inventoryItem => Array.IndexOf(elements, GameInventory.Get().WhatIsMyID(inventoryItem.ID)) != -1).ToList();
        }
        else if(_ID == "rim" || _ID == "tire")
            _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID.ToLower().Contains(_ID.ToLower())).ToList();
        else
            _Item = inventoryItemList.Where(inventoryItem => inventoryItem.ID == _ID).ToList();
        
        return _Item;
    }
    
    public void DebugInventory()
    {
        UnityEngine.Debug.Log("------------------");
        UnityEngine.Debug.Log("Czesci w inventory");
        UnityEngine.Debug.Log("------------------");
        foreach(NewInventoryItem inventoryItem in inventoryItemList)
        {
            string tmp = string.Empty;

            foreach(DictionaryEntry entry in inventoryItem.extraParameters.GetHashTable())
                tmp += entry.Key + ":" + entry.Value + "\n";

            UnityEngine.Debug.Log("| " + inventoryItem.ID + " with condition " + inventoryItem.Condition + "| x" + inventoryItem.Amount
                                        + "\n" + tmp);
        }
        UnityEngine.Debug.Log("------------------");
    }
    
    /// <summary>
    /// Returns IDs in list order and refreshes each Index to match its array slot.
    /// </summary>
    public string[] GetInventory()
    {
        string[] _Inventory = new string[inventoryItemList.Count];
        int index = 0;
        foreach(NewInventoryItem inventoryItem in inventoryItemList)
        {
            inventoryItem.Index = index;
            _Inventory[index] = inventoryItem.ID;
            index++;
        }
        return(_Inventory);
    }

    public bool TryAddSpecialCase(bool addInstant)
    {
        // Base chance is 40 plus the integer part of the "luck" upgrade.
        int percent = 40;
        
        percent += (int)Singleton<UpgradeSystem>.Instance.GetUpgradeValue("luck");

        // The int overload of Random.Range excludes 101, giving 0 to 100, so percent 50 succeeds
        // for 50 of 101 values.
        if(addInstant || UnityEngine.Random.Range(0, 101) < percent)
        {
            Add("specialCase", 1, Color.white, true, true);
            return true;
        }

        return false;
    }
    public void Load()
    {
        // Starts empty, so a file with no list leaves an empty inventory and LastUId unchanged.
        inventoryItemList = new List<NewInventoryItem>();

        NewInventoryData loadInventory = new NewInventoryData();
        loadInventory = loadInventory.Load(ProfileManager.Get().GetSelectedProfile(), "inventory.dat");

        if(loadInventory.inventoryList != null)
        {
            inventoryItemList = loadInventory.inventoryList;
            LastUId = loadInventory.lastUId;
        }
    }
    
    /// <summary>
    /// Writes the live list and counter together so the next Load continues UIds from where they
    /// stopped.
    /// </summary>
    public bool Save()
    {
        NewInventoryData saveInventory = new NewInventoryData();
        saveInventory.inventoryList = inventoryItemList;
        saveInventory.lastUId = LastUId;

        return saveInventory.Save(ProfileManager.Get().GetSelectedProfile(), "inventory.dat");
    }

    /// <summary>
    /// Packs a Color as r, g, b, a in that order, the layout stored in ItemColor.
    /// </summary>
    public static float[] SetColor(Color color)
    {
		float[] temp = new float[4];

		temp[0] = color.r;
		temp[1] = color.g;
		temp[2] = color.b;
		temp[3] = color.a;

		return temp;
    }
}
