/*
 * Holds one integer and keeps it per player profile with BinaryFormatter. Save writes the whole
 * object to persistentDataPath/profile{playerID}/carlifter.dat. Load reads it back, or returns a
 * fresh instance with lifterData 0 when the file is absent.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewCarLifterData
{
    public int lifterData;

    public bool Save(int playerID, string fileName = "carlifter.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        // For playerID 3 the path is persistentDataPath + "/profile3/carlifter.dat". Creating the
        // parent folder first keeps File.Open from failing on a brand-new profile.
        if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        }
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream fileStream = File.Open(path, FileMode.OpenOrCreate);
        binaryFormatter.Serialize(fileStream, this);
        fileStream.Close();
        // Returns true unconditionally; I/O failures show up as exceptions instead.
        return true;
    }

    public NewCarLifterData Load(int playerID, string fileName = "carlifter.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewCarLifterData));
            FileStream fileStream = File.Open(path, FileMode.Open);
            // A deserialization error is not caught here and reaches the caller.
            NewCarLifterData result = (NewCarLifterData)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        return new NewCarLifterData();
    }
}
