/*
 * Keeps two per-slot integer arrays, position and specialState, for a player profile with
 * BinaryFormatter. Save writes the object as it is. Load returns the stored object, or falls back
 * to eight slots when the file is missing or cannot be deserialized. In the fallback every
 * position is -1 and every specialState is zero. A stored object whose specialState is null gets
 * eight zeros filled in.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Rewired;
using UnityEngine;

[Serializable]
public class NewCarLoaderData
{
    public int[] position;
    public int[] specialState;
    public bool Save(int playerID, string fileName = "carloaderdata.dat")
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

    public NewCarLoaderData Load(int playerID, string fileName = "carloaderdata.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewCarLoaderData));
            FileStream fileStream = File.Open(path, FileMode.Open);
            // Created before the try so the catch block has an object to fill in if Deserialize
            // throws.
            NewCarLoaderData newCarLoaderData = new NewCarLoaderData();
            try
            {
                newCarLoaderData = (NewCarLoaderData)binaryFormatter.Deserialize(fileStream);
            }
            catch (Exception ex)
            {
                Debug.LogError("ERROR!!!:" + ex.Message + " - POZYCJE AUT ZOSTAJA USTAWIONE AUTOMATYCZNIE");
                // Fallback layout: eight slots, each position set to -1 and each specialState left
                // at 0.
                newCarLoaderData.position = new int[8];
                newCarLoaderData.specialState = new int[8];
                for (int i = 0; i < newCarLoaderData.position.Length; i++)
                {
                    newCarLoaderData.position[i] = -1;
                }
            }
            // A file that reads cleanly may still carry a null specialState; replacing it with
            // eight zeros lets callers index it without a null check.
            if (newCarLoaderData.specialState == null)
            {
                newCarLoaderData.specialState = new int[8];
            }
            fileStream.Close();
            return newCarLoaderData;
        }
        // No file yet: same result as the error path, eight positions of -1 and eight zero special
        // states.
        NewCarLoaderData result = new NewCarLoaderData();
        result.position = new int[8];
        result.specialState = new int[8];
        for (int j = 0; j < result.position.Length; j++)
        {
            result.position[j] = -1;
        }
        return result;
    }
}
