/*
 * One music station: the .ogg files in StreamingAssets/Music/<stName>. PreaparePaths must run
 * first. It sets the extension list and the path, sets exist from whether the folder exists, then
 * calls ReloadSounds. ReloadSounds falls back to Music/Music0 when the folder is missing and fills
 * soundFiles and countSongs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Stations
{
	public enum SeekDirection
	{
		Zero,
		Forward,
		Backward
	}

	[SerializeField]
	public int currentIndex;

	private List<string> validExtensions;

	private string absolutePath;

	public FileInfo[] soundFiles;

	private AudioSource source;

	public string stName;

	public int currentSound;

	public int countSongs;

	public bool exist;

	public void ReloadSounds()
	{
		if (!Directory.Exists(absolutePath))
		{
			absolutePath = Application.streamingAssetsPath + "/Music/Music0/";
		}
		DirectoryInfo directoryInfo = new DirectoryInfo(absolutePath);
		soundFiles = (from f in directoryInfo.GetFiles()
			where IsValidFileType(((FileSystemInfo)f).Name)
			select f).ToArray();
		countSongs = soundFiles.Length;
		// exist is only cleared here. It is set to true only in PreaparePaths.
		if (countSongs <= 0)
		{
			exist = false;
		}
	}

	public bool IsValidFileType(string fileName)
	{
		// Matching is exact and case-sensitive, so "a.OGG" is rejected.
		return validExtensions.Contains(Path.GetExtension(fileName));
	}

	public void PreaparePaths()
	{
		validExtensions = new List<string>((IEnumerable<string>)new string[1] { ".ogg" });
		absolutePath = Application.streamingAssetsPath + "/Music/" + stName + "/";
		if (Application.isEditor)
		{
			absolutePath = Application.streamingAssetsPath + "/Music/" + stName + "/";
		}
		if (!Directory.Exists(absolutePath))
		{
			exist = false;
		}
		else
		{
			exist = true;
		}
		ReloadSounds();
	}

	public void ClearStation()
	{
		// After this, IsValidFileType rejects every name until PreaparePaths runs again.
		validExtensions.Clear();
		absolutePath = null;
		GC.Collect();
	}
}
