/*
 * Keeps a flat list of NewInventoryItem entries plus a lastUId counter per player profile with
 * BinaryFormatter. Save writes to the file the caller names. Load returns the stored object, or an
 * empty one when the file does not exist, and lets deserialization exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewInventoryData
{
    public List<NewInventoryItem> inventoryList = new List<NewInventoryItem>();

    public int lastUId;

    public bool Save(int playerID, string fileName)
    {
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

    public NewInventoryData Load(int playerID, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // Unlike the group inventory loader, NewGroupItem is not in this binder's type list;
            // only plain items and their NewHash and PaintType are named.
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewInventoryData), typeof(NewInventoryItem), typeof(NewHash), typeof(PaintType));
            FileStream fileStream = File.Open(path, FileMode.Open);
            NewInventoryData result = (NewInventoryData)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        return new NewInventoryData();
    }
}
