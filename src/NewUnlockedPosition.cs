/*
 * Keeps an array of unlocked position flags per player profile with BinaryFormatter. Load returns
 * the stored array when the file reads. If the file is missing or fails to deserialize, Load
 * returns a fresh eight-entry array where only indexes 0 and 2 are true. The stream is closed
 * inside both the try and the catch, so it is released on either outcome.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class NewUnlockedPosition
{
    public bool[] position;

    public bool Save(int playerID, string fileName = "unlockedPositions.dat")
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

    public NewUnlockedPosition Load(int playerID, string fileName = "unlockedPositions.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        NewUnlockedPosition newUnlockedPosition;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewUnlockedPosition));
            FileStream fileStream = File.Open(path, FileMode.Open);
            try
            {
                newUnlockedPosition = (NewUnlockedPosition)binaryFormatter.Deserialize(fileStream);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                fileStream.Close();
                Debug.LogError("ERROR!!!:" + ex.Message + " - POZYCJE AUT ZOSTAJA USTAWIONE AUTOMATYCZNIE");
                newUnlockedPosition = new NewUnlockedPosition();
                // Default unlocks are entries 0 and 2 of eight. The same pattern is repeated below
                // for a missing file, so both copies must change together.
                newUnlockedPosition.position = new bool[8];
                newUnlockedPosition.position[0] = true;
                newUnlockedPosition.position[2] = true;
            }
            return newUnlockedPosition;
        }
        // No file yet: same starting unlocks as the error path.
        newUnlockedPosition = new NewUnlockedPosition();
        newUnlockedPosition.position = new bool[8];
        newUnlockedPosition.position[0] = true;
        newUnlockedPosition.position[2] = true;
        return newUnlockedPosition;
    }
}
