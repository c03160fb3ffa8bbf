using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

// This class is the one we want to save
[System.Serializable]
public class TutorialManagerData
{
    public bool[] tutorials;

    public TutorialManagerData()
    {
        tutorials = new bool[0];
    }

    // Try to load the desired file
    public virtual TutorialManagerData Load(int playerId, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerId + "/" + fileName;
        TutorialManagerData dataWrapper = new TutorialManagerData();

        if (File.Exists (path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(TutorialManagerData));
            FileStream file = File.Open(path, FileMode.Open);

            // Try reading the file
            try
            {
                dataWrapper = (TutorialManagerData)bf.Deserialize(file); // Besides translating it to a readable format, Deserialize() returns an object, so we need it to be casted to the other object type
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
