/*
 * Stores tutorial completion flags per player profile with BinaryFormatter. Load has three
 * outcomes. It returns the stored flags when the file reads. It returns twenty flags all set to
 * true when the file cannot be deserialized. It returns twenty false flags when no file exists.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewTutorialManagerData
{
    /// <summary>
    /// Empty on construction; Load replaces it with twenty entries on both fallback paths.
    /// </summary>
    public bool[] tutorials = new bool[0];

    public bool Save(int playerID, string fileName = "tutorial.dat")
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

    public NewTutorialManagerData Load(int playerID, string fileName = "tutorial.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        // Created before the file check so the error path and the missing-file path both fill the
        // same object.
        NewTutorialManagerData newTutorialManagerData = new NewTutorialManagerData();
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewTutorialManagerData));
            FileStream fileStream = File.Open(path, FileMode.Open);
            try
            {
                newTutorialManagerData = (NewTutorialManagerData)binaryFormatter.Deserialize(fileStream);
            }
            catch (Exception ex)
            {
                Debug.LogError("ERROR!!!:" + ex.Message + " - TUTORIAL ZOSTAJE ZAKONCZONY");
                // A damaged file yields twenty flags, each set to true.
                newTutorialManagerData.tutorials = new bool[20];
                for (int i = 0; i < 20; i++)
                {
                    newTutorialManagerData.tutorials[i] = true;
                }
            }
            fileStream.Close();
            return newTutorialManagerData;
        }
        Debug.Log("Nie ma save dla tutoriala wiec laduje puste");
        // A missing file yields twenty false flags, the opposite of the damaged-file case.
        newTutorialManagerData.tutorials = new bool[20];
        return newTutorialManagerData;
    }
}
