using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GlobalDataWrapper
{

    public int playerMoney;
	public int PlayerLevel;
	public int playerExp;

    // Shed info
    public int ShedsAvailable;
    public bool[] ShedsVisible = new bool[21];

    public int MissionsFinished;
    public bool CurrentMissionDone;

    public GlobalDataWrapper()
    {
        CurrentMissionDone = true;
    }

    // Try to load the desired file
    public virtual GlobalDataWrapper Load(int playerId, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerId + "/" + fileName;
        GlobalDataWrapper dataWrapper = new GlobalDataWrapper();

        if (File.Exists (path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(GlobalDataWrapper));
            FileStream file = File.Open(path, FileMode.Open);

            // Try reading the file
            try
            {
                dataWrapper = (GlobalDataWrapper)bf.Deserialize(file); // Besides translating it to a readable format, Deserialize() returns an object, so we need it to be casted to the other object type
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
