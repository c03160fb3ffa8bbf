/*
 * Keeps the job board state for a player profile with BinaryFormatter. That state is the order
 * timing values, the offered and selected job lists, a uid counter and a mission flag. Load
 * returns the deserialized object when the file exists, and otherwise a new instance with empty
 * lists. Read errors are not caught.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewJobsData
{
	public float nextOrderTime;

	public float orderTimer;

	public List<NewJobWrapper> jobs = new List<NewJobWrapper>();

	public List<NewJobWrapper> selectedJobs = new List<NewJobWrapper>();

	public int LastUId;

	public bool CurrentMissionDone = true;

	public bool Save(int playerID, string fileName = "JobData.dat")
	{
		string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
		if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream = File.Open(path, FileMode.OpenOrCreate);
		NewJobsData serializable = this;
		binaryFormatter.Serialize(fileStream, serializable);
		fileStream.Close();
		return true;
	}

	public NewJobsData Load(int playerID, string fileName = "JobData.dat")
	{
		string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
		NewJobsData newJobsData;
		if (File.Exists(path))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// NewJobWrapper and NewJobPartsWrapper are passed because each job holds an array of
			// part wrappers.
			binaryFormatter.Binder = new SaveDataBinder(typeof(NewJobsData), typeof(NewJobWrapper), typeof(NewJobPartsWrapper));
			FileStream fileStream = File.Open(path, FileMode.Open);
			newJobsData = (NewJobsData)binaryFormatter.Deserialize(fileStream);
			fileStream.Close();
		}
		else
		{
			newJobsData = new NewJobsData();
			// Re-assigns the lists the field initializers already created, leaving both empty.
			newJobsData.jobs = new List<NewJobWrapper>();
			newJobsData.selectedJobs = new List<NewJobWrapper>();
		}
		return newJobsData;
	}
}
