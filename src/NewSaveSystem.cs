/*
 * Exists is true only when the .dat file under persistentDataPath exists and its text is neither
 * empty nor "-".
 */
using System.IO;
using Rewired;
using UnityEngine;

public class NewSaveSystem : Singleton<NewSaveSystem>
{
    public static bool Exists(string path)
    {
        path = Application.persistentDataPath + "/" + path + ".dat";
        return File.Exists(path) && !string.IsNullOrEmpty(Helper.ReadAllText(path)) && Helper.ReadAllText(path) != "-";
    }
}
