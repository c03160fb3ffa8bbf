/*
 * Stores jukebox playback state (time, song numbers, on flag, station and volume) in
 * profileN/jukebox.fm with BinaryFormatter. Load is an instance method that returns a fresh
 * object. A missing file or any deserialization error yields the same defaults: enabled, volume 1,
 * and everything else zero.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewJukeboxData
{
	public bool Save(int playerId)
	{
		string text = Application.persistentDataPath + "/profile" + playerId + "/jukebox.fm";
		// Only the profile folder is created here; the file itself comes from OpenOrCreate below.
		if (!Directory.Exists(Path.GetDirectoryName(text)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(text));
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream = File.Open(text, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
		binaryFormatter.Serialize(fileStream, this);
		fileStream.Close();
		return true;
	}

	public NewJukeboxData Load(int playerId)
	{
		string text = Application.persistentDataPath + "/profile" + playerId + "/jukebox.fm";
		if (File.Exists(text))
		{
			NewJukeboxData result;
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				// The binder only lets NewJukeboxData and primitives, strings, and their arrays or
				// lists be bound, so any other type named in the file throws into the catch.
				binaryFormatter.Binder = new SaveDataBinder(typeof(NewJukeboxData));
				FileStream fileStream = File.Open(text, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				result = (NewJukeboxData)binaryFormatter.Deserialize(fileStream);
				fileStream.Close();
			}
			catch (Exception ex)
			{
				Debug.LogError("ERROR!!!: " + ex.Message + " - Load default jukebox data");
				result = new NewJukeboxData
				{
					time = 0f,
					currentSongNumber = 0,
					prepareSongNumber = 0,
					isEnable = true,
					currentMusicStation = 0,
					currentVolume = 1f
				};
			}
			return result;
		}
		Debug.Log("File jukebox.fm does not exists");
		return new NewJukeboxData
		{
			time = 0f,
			currentSongNumber = 0,
			prepareSongNumber = 0,
			isEnable = true,
			currentMusicStation = 0,
			currentVolume = 1f
		};
	}

	public float time;

	public int currentSongNumber;

	public int prepareSongNumber;

	public bool isEnable;

	public int currentMusicStation;

	public float currentVolume;
}
