using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

// This class is the one we want to save
[System.Serializable]
public class UnlockedPosition
{
	public bool[] position;

    // Try to load the desired file
    public virtual UnlockedPosition Load(int playerId, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerId + "/" + fileName;
        UnlockedPosition dataWrapper = new UnlockedPosition();

        if (File.Exists (path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(UnlockedPosition));
            FileStream file = File.Open(path, FileMode.Open);

            // Try reading the file
            try
            {
                dataWrapper = (UnlockedPosition)bf.Deserialize(file); // Besides translating it to a readable format, Deserialize() returns an object, so we need it to be casted to the other object type
                file.Close();
                return dataWrapper;
            }
            catch
            {
                file.Close();
                return null;
            }
        }

        // If not, return null which in our case means no file was available
        return null;
    }
}
