/*
 * Records what sits on each workshop machine, together with the mounting flags and the engine
 * stand angle, and keeps it per profile with BinaryFormatter. The machines are the wheel balancer,
 * tire changer, spring clamp, engine stand and battery charger. When no file exists, Load returns
 * an object whose machine fields are all null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewMachines
{
    public NewGroupItem GroupOnWheelBalancer;

    public NewGroupItem GroupOnTireChanger;
    /// <summary>
    /// Each mounting flag describes the group stored just above it.
    /// </summary>
    public bool GroupOnTireChangerIsMounting;

    public NewGroupItem GroupOnSpringClamp;
    public bool GroupOnSpringClampIsMounting;

    public NewGroupItem GroupOnEngineStand;
    public float EngineStandAngle;

    public NewInventoryItem ItemOnBatteryCharger;

    public bool Save(int playerID, string fileName = "machines.dat")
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

    public NewMachines Load(int playerID, string fileName = "machines.dat")
    {
        string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
        if (File.Exists(path))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // The binder covers the machine record and the item types its fields hold, down to
            // NewHash and PaintType.
            binaryFormatter.Binder = new SaveDataBinder(typeof(NewMachines), typeof(NewGroupItem), typeof(NewInventoryItem), typeof(NewHash), typeof(PaintType));
            FileStream fileStream = File.Open(path, FileMode.Open);
            NewMachines result = (NewMachines)binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return result;
        }
        // No file: every group and item field stays null, both flags are false and the angle is 0.
        NewMachines newMachines = new NewMachines();
        return newMachines;
    }
}
