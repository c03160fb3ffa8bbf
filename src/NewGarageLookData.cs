/*
 * Saves and loads an array of material indexes for a player profile under a file name the caller
 * chooses, using BinaryFormatter. Load returns the deserialized object when the file reads
 * cleanly. When the file is missing, or its contents throw during deserialization, Load returns a
 * new instance instead. The stream is closed on both the success path and the failure path.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewGarageLookData
{
    public int[] savedIndexesOfMaterials;

    /// <summary>
    /// fileName has no default, so callers must pass the same name to Save and Load for the two to
    /// meet the same file.
    /// </summary>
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

    public NewGarageLookData Load(int playerID, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewGarageLookData));
            FileStream fileStream = File.Open(path, FileMode.Open);
            // Created before the try so the catch block can return a fresh object rather than
            // null.
            NewGarageLookData result = new NewGarageLookData();
            try
            {
                result = (NewGarageLookData)binaryFormatter.Deserialize(fileStream);
                fileStream.Close();
                return result;
            }
            catch (Exception ex)
            {
                fileStream.Close();
                Debug.LogWarning("Dane Garage Look uszkodzone ! Uzupelniam automatycznie ! " + ex.Message);
                savedIndexesOfMaterials = new int[0];
                return result;
            }
        }
        NewGarageLookData newGarageLookData = new NewGarageLookData();
        savedIndexesOfMaterials = new int[0];
        return newGarageLookData;
    }
}
