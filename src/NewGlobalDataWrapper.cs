/*
 * Holds the player's money, level, experience, shed availability and visibility, mission progress
 * and difficulty, and keeps them per profile with BinaryFormatter. Load has three outcomes: the
 * deserialized object, a starter object when no file exists, or null when the file exists but
 * cannot be deserialized. Before returning null it logs the error and shows the message on a
 * blacked-out ScreenFader, if one is present. Callers must therefore check the result for null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewGlobalDataWrapper
{
	public int playerMoney;

	public int PlayerLevel;

	public int playerExp;

	public int ShedsAvailable;

	/// <summary>
	/// Twenty-one visibility flags; the starter object built in Load also allocates 21 entries.
	/// </summary>
	public bool[] ShedsVisible = new bool[21];

	/// <summary>
	/// Starts true on new instances, and Load's starter path leaves it at this initializer.
	/// </summary>
	public bool CurrentMissionDone = true;

	public int MissionsFinished;

	public int difficultyLevel;

	public bool Save(int playerID, string fileName = "GlobalData.dat")
	{
		string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
		if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream = File.Open(path, FileMode.OpenOrCreate);
		NewGlobalDataWrapper serializable = this;
		binaryFormatter.Serialize(fileStream, serializable);
		fileStream.Close();
		return true;
	}

	public NewGlobalDataWrapper Load(int playerID, string fileName = "GlobalData.dat")
	{
		string path = Application.persistentDataPath + "/profile" + playerID + "/" + fileName;
		NewGlobalDataWrapper newGlobalDataWrapper;
		if (File.Exists(path))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new SaveDataBinder(typeof(NewGlobalDataWrapper));
			FileStream fileStream = File.Open(path, FileMode.Open);
			try
			{
				newGlobalDataWrapper = (NewGlobalDataWrapper)binaryFormatter.Deserialize(fileStream);
			}
			catch (Exception ex)
			{
				Debug.LogError("ERROR!!!: " + ex.Message + " - DANE GRACZA LADOWANE default");
				newGlobalDataWrapper = new NewGlobalDataWrapper();
				newGlobalDataWrapper.playerMoney = 4000;
				newGlobalDataWrapper.PlayerLevel = 1;
				newGlobalDataWrapper.playerExp = 0;
				newGlobalDataWrapper.ShedsAvailable = 0;
				newGlobalDataWrapper.ShedsVisible = new bool[21];
				newGlobalDataWrapper.difficultyLevel = 0;
				// The fader message is shown only when ScreenFader.Get() yields a usable instance.
				if (ScreenFader.Get())
				{
					ScreenFader.Get().SetBlack();
					ScreenFader.Get().SetFaderLabel("ERROR| Your save file has been corrupted:\n" + ex.Message);
				}
				// The stream is closed before the early return, because the Close after the try is
				// skipped on this path.
				fileStream.Close();
				return null;
			}
			fileStream.Close();
		}
		else
		{
			Debug.Log("Brak pliku GlobalData.dat wiec laduje defaulowe");
			newGlobalDataWrapper = new NewGlobalDataWrapper();
			newGlobalDataWrapper.playerMoney = 4000;
			newGlobalDataWrapper.PlayerLevel = 1;
			newGlobalDataWrapper.playerExp = 0;
			newGlobalDataWrapper.ShedsAvailable = 0;
			newGlobalDataWrapper.ShedsVisible = new bool[21];
			// New profiles start with 4000 money, level 1, and the difficulty currently set in
			// DifficultyManager rather than 0.
			newGlobalDataWrapper.difficultyLevel = (int)Singleton<DifficultyManager>.Instance.GetDifficultyLevel();
		}
		return newGlobalDataWrapper;
	}
}
