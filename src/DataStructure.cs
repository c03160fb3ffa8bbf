/*
 * Defines the serializable save records for one player profile: inventory items and item groups,
 * car state, jukebox state, garage materials, warehouses and a car lifter. Each record class has
 * an instance Load that builds the path persistentDataPath/profile{playerId}/{fileName}, opens it
 * and deserializes it with a BinaryFormatter whose Binder is a SaveDataBinder built from the types
 * in that record's saved graph. Load returns the deserialized object, or null when the file is
 * missing or deserialization throws. Load never reads the instance it is called on, so any
 * instance can be used to call it. Colors are stored as float arrays and turned into Unity Color
 * values by getter methods.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// A named group of inventory items with a size and a unique id; lists of these make up
/// GroupInventoryData and each warehouse group list.
/// </summary>
[System.Serializable]
public class GroupItem
{
    public string GroupName;
    public System.Collections.Generic.List<InventoryItem> ItemList;
    public float[] GroupSize;
    /// <summary>
    /// The initializer runs in every constructor, so only the copy constructor can produce false by
    /// copying it from the source group.
    /// </summary>
    public bool IsNormalGroup = true;
    public int UId;

    /// <summary>
    /// GroupSize comes from Helper.SetGroupSize applied to the Vector3; UId is left at 0.
    /// </summary>
    public GroupItem(string _GroupName, System.Collections.Generic.List<InventoryItem> _ItemList, Vector3 _GroupSize)
    {
        GroupName = _GroupName;
        ItemList = _ItemList;
        GroupSize = Helper.SetGroupSize(_GroupSize);
    }

    /// <summary>
    /// Copies references, so the copy and the source share the same ItemList and GroupSize array;
    /// adding an item through one shows up in the other.
    /// </summary>
    public GroupItem(GroupItem group)
    {
        GroupName = group.GroupName;
        ItemList = group.ItemList;
        GroupSize = group.GroupSize;
        UId = group.UId;
        IsNormalGroup = group.IsNormalGroup;
    }

    /// <summary>
    /// Leaves GroupName, ItemList and GroupSize null.
    /// </summary>
    public GroupItem() {}
}

/// <summary>
/// One stored item, identified by ID, with optional extra attributes kept in extraParameters.
/// </summary>
[System.Serializable]
public class InventoryItem
{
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

    /// <summary>
    /// Read by the getters below under the keys "Livery", "LiveryStrength", "Quality" and
    /// "NormalID"; a missing key makes the getter return its fallback.
    /// </summary>
    [SerializeField]
    public Hash extraParameters;

    /// <summary>
    /// Every constructor sets Amount to 1 and, apart from the copy constructor, creates a fresh
    /// empty Hash.
    /// </summary>
    public InventoryItem(string _ID, float _Condition, float[] _ItemColor, bool _IsExamined)
    {
        ID = _ID;
        Condition = _Condition;
        ItemColor = _ItemColor;
        Amount = 1;
        IsExamined = _IsExamined;
        extraParameters = new Hash();
        RepairAmount = 0;
    }

    /// <summary>
    /// ItemColor is left null here, so GetItemColor returns its zero fallback for items built this
    /// way.
    /// </summary>
    public InventoryItem(string _ID, float _Condition, bool _IsExamined)
    {
        ID = _ID;
        Condition = _Condition;
        Amount = 1;
        IsExamined = _IsExamined;
        extraParameters = new Hash();
        RepairAmount = 0;
    }

    /// <summary>
    /// Condition is left at 0 and ItemColor at null.
    /// </summary>
    public InventoryItem(string _ID, bool _IsExamined)
    {
        ID = _ID;
        Amount = 1;
        IsExamined = _IsExamined;
        extraParameters = new Hash();
        RepairAmount = 0;
    }

    /// <summary>
    /// Amount is reset to 1 rather than copied. extraParameters and ItemColor are shared with the
    /// source, not duplicated. Index, Group, paintType and Size keep their defaults.
    /// </summary>
    public InventoryItem(InventoryItem copy)
    {
        ID = copy.ID;
        Condition = copy.Condition;
        Amount = 1;
        IsExamined = copy.IsExamined;
        UId = copy.UId;
        extraParameters = copy.extraParameters;
        ItemColor = copy.ItemColor;
        RepairAmount = copy.RepairAmount;
    }
    public virtual void SetSize(double size) { Size = size; }
    public virtual void SetRepairAmount(int amount) { RepairAmount = amount; }

    public virtual string GetItemLivery()
    {
        // A missing key gives an empty string; a stored value that is not a string gives null
        // through the as cast.
        return extraParameters.ContainsKey("Livery") ? extraParameters["Livery"] as string : string.Empty;
    }

    public virtual float GetItemLiveryStrength()
    {
        // A missing key gives 1.0; a stored value such as the int 2 is converted to 2.0f.
        return extraParameters.ContainsKey("LiveryStrength") ? System.Convert.ToSingle(extraParameters["LiveryStrength"]) : 1.0f;
    }

    public virtual int GetItemQuality()
    {
        // A missing key gives quality 0.
        return extraParameters.ContainsKey("Quality") ? System.Convert.ToInt32(extraParameters["Quality"]) : 0;
    }

    public virtual string GetNormalID()
    {
        // Falls back to the item's own ID; either value passes through as string, so a non-string
        // NormalID yields null.
        return (extraParameters.ContainsKey("NormalID") ? extraParameters["NormalID"] : ID) as string;
    }

    public virtual Color GetItemColor()
    {
        Color color = new Color();
        // A null ItemColor or one with fewer than four entries throws inside the try, and the
        // item's color is then the default Color (0, 0, 0, 0).
        try
        {
            color = new Color(ItemColor[0], ItemColor[1], ItemColor[2], ItemColor[3]);
        }
        catch (System.Exception) { }
        return color;
    }
}

/// <summary>
/// Full saved state of one car: per-part condition, paint and quality lists, wheel sizes, license
/// plates, engine curve values and body and factory colors.
/// </summary>
[System.Serializable]
public class CarData
{
    public List<bool> switchedList;
    public List<float> conditionList;
    public List<bool> unmountedList;
    public List<string> tunedList;
    public string carToLoad;
    public int place;
    public float[] color;
    public float[] factoryColor;
    public bool customerCar;
    public int orderConnection;
    public float carOilLevel;
    public float carOilCondition;

    public List<float[]> carBodyPartsColors;
    public List<int> paintTypeList;
    public List<string> liveryList;
    public List<float> liveryStrengthList;
    public List<bool> outsaidRustEnabledList;
    public List<int> qualityList;

    public int carFrom;

    public List<string> partsPathList;
    public List<bool> partsExaminedList;
    public List<float> partsConditionList;
    public List<bool> partsUnmountedList;
    public List<int> partsQualityList;
    public List<string> partsTunedList;

    public List<string> partsGroupPath;
    public List<float[]> partsGroupSize;

    public int[] tiresET;
    public int[] wheelsWidth;
    public int[] rimsSize;
    public int[] tiresSize;
    public int mileage;

    public string licensePlateNumberFront;
    public string licensePlateNumberRear;
    public string factoryLicensePlateNumber;

    public int configVersion;

    //license plate texture path
    public string licensePlateFrontTex;
    public string licensePlateRearTex;

    public float idleRpm;
    public float idleRpmTorque;
    public float idleRpmCurveBias;
    public float peakRpm;
    public float peakRpmTorque;
    public float peakRpmCurveBias;
    public float maxRpm;
    public float inertia;
    public float engineFrictionTorque;
    public float engineFrictionRotational;
    public float engineFrictionViscous;
    public float limiterTriggerRpm;

    /// <summary>
    /// BinaryFormatter does not run constructors while deserializing, so these defaults (mileage
    /// -1, "California" plate textures) only apply to instances created with new.
    /// </summary>
    public CarData()
    {
        mileage = -1;

        //set default texs        
        licensePlateFrontTex = "California";
        licensePlateRearTex = "California";            
    }

    public virtual CarData Load(int playerId, string fileName)
    {
        // For example, playerId 2 and fileName "car1" give persistentDataPath + "/profile2/car1".
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        CarData data = new CarData();
        // Unlike the other Load methods, an existing file whose text is empty or exactly "-" is
        // treated as having no save and gives null. The text is read once for each check.
        if (File.Exists(saveFilePath) && !string.IsNullOrEmpty(Helper.ReadAllText(saveFilePath)) && Helper.ReadAllText(saveFilePath) != "-")
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(CarData));
            // File.Open runs outside the try, so a failure to open the file reaches the caller
            // instead of returning null.
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (CarData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch(System.Exception)
            {
                file.Close();
                // Any deserialization error gives null; the CarData created at the start is never
                // returned.
                return null;
            }
        }
        return null;
    }
    /// <summary>
    /// Always allocates a new array, so arrays handed out earlier are not changed. The x, y, z, w
    /// parts map to r, g, b, a.
    /// </summary>
    public virtual void SetColor(Vector4 rgba)
    {
        color = new float[4];
        color[0] = rgba.x;
        color[1] = rgba.y;
        color[2] = rgba.z;
        color[3] = rgba.w;
    }
    public virtual void SetColor(Color color)
    {
        this.color = new float[4];
        this.color[0] = color.r;
        this.color[1] = color.g;
        this.color[2] = color.b;
        this.color[3] = color.a;
    }
    public virtual Color GetColor()
    {
        // A null or short array is replaced by four zeros and kept in the field, so this getter
        // can change color and then returns (0, 0, 0, 0).
        if (color == null || color.Length < 4)
            color = new float[4];
        return new Color(color[0], color[1], color[2], color[3]);
    }

    public virtual void SetFactoryColor(Vector4 rgba)
    {
        factoryColor = new float[4];
        factoryColor[0] = rgba.x;
        factoryColor[1] = rgba.y;
        factoryColor[2] = rgba.z;
        factoryColor[3] = rgba.w;
    }
    public virtual void SetFactoryColor(Color color)
    {
        factoryColor = new float[4];
        factoryColor[0] = color.r;
        factoryColor[1] = color.g;
        factoryColor[2] = color.b;
        factoryColor[3] = color.a;
    }
    public virtual Color GetFactoryColor()
    {
        // Without a stored factory color it returns this fixed Color, and unlike GetColor it does
        // not write anything back to the field.
        if (factoryColor == null)
            return new Color(204, 204, 204, 255);
        Color color = new Color(factoryColor[0], factoryColor[1], factoryColor[2], factoryColor[3]);
        return color;
    }
}

[System.Serializable]
public class JukeboxData
{
    public float time;
    public int currentSongNumber;
    public int prepareSongNumber;
    public bool isEnable;
    public int currentMusicStation;
    public float currentVolume;

    /// <summary>
    /// Any existing file is deserialized, with no check on its text content.
    /// </summary>
    public virtual JukeboxData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        JukeboxData data = new JukeboxData();

        if (File.Exists(saveFilePath))
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(JukeboxData));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (JukeboxData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch(System.Exception)
            {
                file.Close();
                return null;
            }
        }
        else
            return null;
    }
}

/// <summary>
/// Holds the saved material index chosen for each garage slot.
/// </summary>
[System.Serializable]
public class GarageLookData
{
    public int[] savedIndexesOfMaterials;


    public virtual GarageLookData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        GarageLookData data = new GarageLookData();

        if (File.Exists(saveFilePath))
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(GarageLookData));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (GarageLookData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch(System.Exception)
            {
                file.Close();
                return null;
            }
        }
        else
            return null;
    }
}

/// <summary>
/// Holds the player's inventory items along with lastUId.
/// </summary>
[System.Serializable]
public class InventoryData
{
    public List<InventoryItem> inventoryList;
    public int lastUId;

    public InventoryData()
    {
        inventoryList = new List<InventoryItem>();
    }

    public virtual InventoryData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        InventoryData data = new InventoryData();
        if (File.Exists(saveFilePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder receives every type in the saved graph: the container, its items, their
            // Hash of extra parameters and PaintType.
            bf.Binder = new SaveDataBinder(typeof(InventoryData), typeof(InventoryItem), typeof(Hash), typeof(PaintType));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (InventoryData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch
            {
                file.Close();
                return null;
            }            
        }
        else return null;
    }   
}

/// <summary>
/// Wraps one warehouse's item list, so WarehouseData can hold a list of these with one entry per
/// warehouse.
/// </summary>
[System.Serializable]
public class ListInventoryItemWrapper
{
    public List<InventoryItem> myList;
}

/// <summary>
/// Wraps one warehouse's group list in the same way for warehouseGroupList.
/// </summary>
[System.Serializable]
public class ListGroupItemWrapper
{
    public List<GroupItem> myList;
}

/// <summary>
/// Stores the item and group lists for each warehouse, their names and how many are unlocked.
/// </summary>
[System.Serializable]
public class WarehouseData
{
    public List<ListInventoryItemWrapper> warehouseList;
    public int amountOfUnlockedWarehouses;

    public List<ListGroupItemWrapper> warehouseGroupList;

    public string[] warehouseNames;

    public WarehouseData()
    {
        warehouseList = new List<ListInventoryItemWrapper>();
        warehouseGroupList = new List<ListGroupItemWrapper>();
        // A new instance starts with eight null name slots; a loaded instance has whatever array
        // was saved.
        warehouseNames = new string[8];
    }

    public virtual WarehouseData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        WarehouseData data = new WarehouseData();
        if (File.Exists(saveFilePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder receives the nested types too, because each wrapper holds InventoryItem
            // or GroupItem objects, which in turn hold Hash and PaintType values.
            bf.Binder = new SaveDataBinder(typeof(WarehouseData), typeof(ListInventoryItemWrapper), typeof(ListGroupItemWrapper), typeof(GroupItem), typeof(InventoryItem), typeof(Hash), typeof(PaintType));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (WarehouseData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch
            {
                file.Close();
                return null;
            }            
        }
        else return null;
    }  
}

/// <summary>
/// Holds the player's item groups along with lastUId.
/// </summary>
[System.Serializable]
public class GroupInventoryData
{
    public List<GroupItem> inventoryList;
    public int lastUId;

    public GroupInventoryData()
    {
        inventoryList = new List<GroupItem>();
    }

    public virtual GroupInventoryData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        GroupInventoryData data = new GroupInventoryData();
        if (File.Exists(saveFilePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(GroupInventoryData), typeof(GroupItem), typeof(InventoryItem), typeof(Hash), typeof(PaintType));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (GroupInventoryData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch
            {
                file.Close();
                return null;
            }
        }
        else return null;
    }
}

/// <summary>
/// Holds one int of lifter state, loaded the same way as the other records.
/// </summary>
[System.Serializable]
public class CarLifterData
{
    public int lifterData;
    public virtual CarLifterData Load(int playerId, string fileName)
    {
        string saveFilePath = Application.persistentDataPath + "/" + "profile" + playerId + "/" + fileName;
        CarLifterData data = new CarLifterData();

        if (File.Exists(saveFilePath))
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(CarLifterData));
            FileStream file = File.Open(saveFilePath, FileMode.Open);
            try
            {
                data = (CarLifterData)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch(System.Exception)
            {
                file.Close();
                return null;
            }
        }
        else
            return null;
    }
}
