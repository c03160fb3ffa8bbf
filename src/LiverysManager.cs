/*
 * Indexes livery PNG files per car ID and loads their textures on demand. Prepare, run from Awake,
 * scans each folder under StreamingAssets/Cars, and also workshop item folders when enabled, for a
 * Liveries subfolder. Each PNG becomes an entry with its name, car ID and path, but no texture.
 * GetLivery loads and caches the texture on first request. RemoveLivery destroys it when no
 * CarLoader for that car ID has a part using the livery.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

/// <summary>
/// Describes one livery file. texture stays null until GetLivery loads it.
/// </summary>
[System.Serializable]
public class Livery
{
    public string Name;
    public string CarID;
    public string PathToFile;
    public Texture texture;
}

public class LiverysManager : Singleton<LiverysManager>
{
    [SerializeField] public List<Livery> Liverys;

    Texture LoadTexture(string filePath)
    {
        // Reads the whole file into memory.
        byte[] fileData = File.ReadAllBytes(filePath);
        Texture2D tex = null;
        tex = new Texture2D(177, 100, TextureFormat.DXT5, false, false);
        tex.filterMode = FilterMode.Bilinear;
        // LoadImage resizes the texture to the image's own dimensions, so the 177x100 size only
        // holds until the data is loaded.
        tex.LoadImage(fileData);
        tex.name = Path.GetFileNameWithoutExtension(filePath);
        return tex;
    }

    public void Prepare()
    {
        // Replaces the list, so entries from an earlier call are no longer kept here.
        Liverys = new List<Livery>();
        string[] carFolders = Directory.GetDirectories(Application.streamingAssetsPath + "/Cars");
        foreach (string folderPath in carFolders)
        {
            if (Directory.Exists(folderPath + "/Liveries"))
            {
                // Read the files
                foreach (string filePath in Directory.GetFiles(folderPath + "/Liveries", "*.png"))
                {
                    Livery newLivery = new Livery();
                    newLivery.Name = Path.GetFileNameWithoutExtension(filePath);
                    // A car folder named Sedan gives the CarID car_sedan, which GetLivery and
                    // RemoveLivery must match exactly.
                    newLivery.CarID = "car_" + Path.GetFileName(folderPath).ToLower();
                    newLivery.PathToFile = filePath;
                    newLivery.texture = null;
                    Liverys.Add(newLivery);
                }
            }
        }
        // Workshop folders are scanned only when this setting is on and a WorkShopTest exists in
        // the scene.
        if (DevSettings.LoadFromWorkshop)
        {
            WorkShopTest wt = FindObjectOfType<WorkShopTest>();
            if (wt)
            {
                List<string> tmpLog = wt.itemsPaths;
                for (var i = 0; i < tmpLog.Count; i++)
                {
                    if (Directory.Exists(tmpLog[i] + "/Liveries"))
                    {
                        // A workshop item needs at least one .cms file at its top level. The first
                        // file's name, without extension and with no car_ prefix, becomes the
                        // CarID.
                        var fileCms = Directory.GetFiles(tmpLog[i], "*.cms");
                        if (fileCms != null && fileCms.Length>0)
                        {
                            foreach (string filePath in Directory.GetFiles(tmpLog[i] + "/Liveries", "*.png"))
                            {
                                Livery newLivery = new Livery();
                                newLivery.Name = Path.GetFileNameWithoutExtension(filePath);
                                newLivery.CarID = Path.GetFileNameWithoutExtension(fileCms[0]);
                                newLivery.PathToFile = filePath;
                                newLivery.texture = null;
                                Liverys.Add(newLivery);
                            }
                        }
                   
                    }
                }
            }
        }

    }

    public Texture GetLivery(string carName, string liveryName)
    {
        // Both names must match exactly and case-sensitively; if there are duplicates, the first
        // entry wins.
        Livery foundLivery = Liverys.Find(x => x.CarID.Equals(carName) && x.Name.Equals(liveryName));
        if (foundLivery != null)
        {
            if (foundLivery.texture)
            {
                return foundLivery.texture;
            }
            // Load Livery
            foundLivery.texture = LoadTexture(foundLivery.PathToFile);
            return foundLivery.texture;
        }

        return null;
    }

    public void RemoveLivery(string carName, string liveryName)
    {
        // Returns without change when the name is empty, the livery is unknown, its texture is not
        // loaded, or a part of a matching car still uses it.
        if (string.IsNullOrEmpty(liveryName))
        {
            return;
        }

        Livery foundLivery = Liverys.Find(x => x.CarID.Equals(carName) && x.Name.Equals(liveryName));

        if (foundLivery == null)
        {
            return;
        }

        if (!foundLivery.texture)
        {
            return;
        }

        // Looks at every CarLoader in the scene whose carToLoad equals carName. One part using the
        // livery is enough to keep the texture.
        CarLoader[] carLoaders = FindObjectsOfType<CarLoader>();
        foreach (var carLoader in carLoaders)
        {
            if (carLoader.carToLoad == carName)
            {
                foreach (var part in carLoader.GetCarParts())
                {
                    if (part.livery == liveryName)
                    {
                        return;
                    }
                }
            }
        }

        DestroyImmediate(foundLivery.texture);
        // Clearing the reference makes the next GetLivery reload the file from disk.
        foundLivery.texture = null;
        System.GC.Collect();
    }

    public List<Livery> GetLiverysForCar(string carName)
    {
        // Returns a new list of entries for the car, which is empty when none match.
        return Liverys.FindAll(x => x.CarID.Equals(carName)).ToList();
    }

    public void Awake()
    {
        Prepare();
    }
}
