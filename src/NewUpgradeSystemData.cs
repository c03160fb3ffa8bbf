/*
 * Keeps upgrade state per player profile with BinaryFormatter as two lists, string ids and bool
 * arrays. Save writes the object. Load returns the stored object or, when no file exists, one
 * whose lists are both empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewUpgradeSystemData
{
    public List<string> id;
    /// <summary>
    /// Each element is a whole bool array, stored by BinaryFormatter inside the generic list.
    /// </summary>
    public List<bool[]> unlocked;
    public bool Save(int playerID, string fileName = "upgrades.dat")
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

    public NewUpgradeSystemData Load(int playerID, string fileName = "upgrades.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewUpgradeSystemData));
            FileStream fileStream = File.Open(path, FileMode.Open);
            // Exceptions from a damaged file are not caught here and reach the caller.
            NewUpgradeSystemData result = (NewUpgradeSystemData) binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        return new NewUpgradeSystemData 
        { 
            id = new List<string>(),
            unlocked = new List<bool[]>()
        };
    }
}
