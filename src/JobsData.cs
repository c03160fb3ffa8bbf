using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

// This class is stored in JobsData and needs to be serializable
[System.Serializable]
public class JobWrapper
{
	public int id;
	public int carLoaderID;
    public int forXP;
	public string carFile = string.Empty;
    public int configVersion;

	public float[] carColor;
    public float timeToEnd;
    public bool[] jobType;
    public bool[,] jobSubType;
    public JobPartsWrapper[] jobParts;
    public int jobPartsCount;

    public int Mileage;
    public float globalCondition = 1.0f;
    public float otherPartsCondition = 1.0f;
    public bool BonusToExp;
    public bool BonusToMoney;

	public string LocalizationID = string.Empty;

	// MISSION
	public bool IsMission;
	public int MissionID;

    public JobWrapper()
    {
        jobType = new bool[6];
        jobSubType = new bool[6, 10];
    }
}

[System.Serializable]
public class JobPartsWrapper
{
	public string type;
	public string subtype;
	public int partsCount;
    public List<string> partList;
    public string desc = string.Empty;
	public bool easyMode;
	// Budget mode part
	public bool _done;
	public bool[] _partdone;
	public bool[] _partfound;
	public string[] _name;
}

// Job Data
[System.Serializable]
public class JobsData
{
    public List<JobWrapper> jobs;
    public List<JobWrapper> selectedJobs;
    public float orderTimer; // Timer Value
    public float nextOrderTime; // When to add a new order to "jobs"
    public int LastUId;
	public bool CurrentMissionDone;

    public JobsData()
    {
        jobs = new List<JobWrapper>();
        selectedJobs = new List<JobWrapper>();
		CurrentMissionDone = true;
    }

    // Try to load the desired file
    public virtual JobsData Load(int playerId, string fileName)
    {
        string path = Application.persistentDataPath + "/profile" + playerId + "/" + fileName;
        JobsData dataWrapper = new JobsData();

        if (File.Exists (path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(JobsData), typeof(JobWrapper), typeof(JobPartsWrapper));
            FileStream file = File.Open(path, FileMode.Open);

            // Try reading the file
            try
            {
                dataWrapper = (JobsData)bf.Deserialize(file); // Besides translating it to a readable format, Deserialize() returns an object, so we need it to be casted to the other object type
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
