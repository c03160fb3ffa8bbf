/*
 * Keeps a list of NewGroupItem entries and a lastUId counter for a player profile with
 * BinaryFormatter. Save writes the whole object to the file the caller names. Load reads it back,
 * or returns an empty list with lastUId 0 when the file is absent. Deserialization errors are not
 * caught, so a damaged file throws out of Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewGroupInventoryData
{
    public List<NewGroupItem> inventoryList = new List<NewGroupItem>();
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

    public NewGroupInventoryData Load(int playerID, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // The binder is built with the container and each item-related type expected in the
            // stored graph: NewGroupItem, NewInventoryItem, NewHash and PaintType.
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewGroupInventoryData), typeof(NewGroupItem), typeof(NewInventoryItem), typeof(NewHash), typeof(PaintType));
            FileStream fileStream = File.Open(path, FileMode.Open);
            NewGroupInventoryData result = (NewGroupInventoryData)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        return new NewGroupInventoryData();
    }
}
