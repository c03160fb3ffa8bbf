/*
 * Holds the warehouse contents, meaning single items, item groups, warehouse names and the count
 * of unlocked warehouses. Save writes the whole object as one binary file in the player's profile
 * folder, and Load reads it back. Load returns a new object rather than filling the one it is
 * called on, and gives an empty one when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewWarehouseData
{
    public List<NewListInventoryItemWrapper> warehouseList = new List<NewListInventoryItemWrapper>();

    public List<NewListGroupItemWrapper> warehouseGroupList = new List<NewListGroupItemWrapper>();

    public string[] warehouseNames;

    public int amountOfUnlockedWarehouses;

    public bool Save(int playerID, string fileName)
    {
        // Player 2 with "w.dat" maps to persistentDataPath + "/profile2/w.dat". The folder is
        // created first because File.Open does not create missing directories.
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        }
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream fileStream = File.Open(path, FileMode.OpenOrCreate);
        binaryFormatter.Serialize(fileStream, this);
        fileStream.Close();
        return true;
    }

    public NewWarehouseData Load(int playerID, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // The binder is given each type the saved graph holds. This includes NewHash and
            // PaintType, because items keep their extra parameters, such as a paint type, in a
            // NewHash.
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewWarehouseData), typeof(NewListInventoryItemWrapper), typeof(NewListGroupItemWrapper), typeof(NewGroupItem), typeof(NewInventoryItem), typeof(NewHash), typeof(PaintType));
            FileStream fileStream = File.Open(path, FileMode.Open);
            NewWarehouseData result = (NewWarehouseData)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        return new NewWarehouseData();
    }
}
