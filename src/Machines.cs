using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

// This class is the one we want to save
[System.Serializable]
public class Machines
{
	// Machines
	public GroupItem GroupOnWheelBalancer;
	public GroupItem GroupOnTireChanger;
	public bool GroupOnTireChangerIsMounting;
	public GroupItem GroupOnSpringClamp;
	public bool GroupOnSpringClampIsMounting;
	public GroupItem GroupOnEngineStand;
	public float EngineStandAngle;
	public InventoryItem ItemOnBatteryCharger;

    // Try to load the desired file
    public virtual Machines Load(int playerId, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerId + "/" + fileName;
        Machines dataWrapper = new Machines();

        if (File.Exists (path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(Machines), typeof(GroupItem), typeof(InventoryItem), typeof(Boo.Lang.Hash), typeof(PaintType));
            FileStream file = File.Open(path, FileMode.Open);

            // Try reading the file
            try
            {
                dataWrapper = (Machines)bf.Deserialize(file); // Besides translating it to a readable format, Deserialize() returns an object, so we need it to be casted to the other object type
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
