/*
 * Tests garage features kept in profile saves: expansion levels switched by the garage upgrade, a
 * garage look restored only with DLC 6, and a jukebox playing stations of music files. Each test
 * loads the workshop, changes something, saves, resets the player and loads again to see what was
 * kept. Helpers build the objects a scene needs inside the load callback, so they exist when the
 * loader reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : ProfileTest
{
	GameObject[] levels;

	// The garage with the object sets of the four expansion levels (inspector lists of GarageLevel).
	GameLoader LoadWithLevels()
	{
		// A field, so Active reads the objects made for the latest load.
		levels = Enumerable.Range(0, 4).Select(i => new GameObject("Level" + i)).ToArray();
		return WorkshopScene.Load(0, gl =>
		{
			// Each level list gets one object, so the one active object shows the current level.
			for (int i = 0; i < 4; i++) Rig.Set(gl.garageLevel, "level" + i + "ObjectsToActivate", new List<GameObject> { levels[i] });
		});
	}

	bool[] Active() { return levels.Select(l => l.activeSelf).ToArray(); }

	[Fact]
	public void UnlockingTheGarageUpgradeSwitchesToTheNextLevelAndTheLevelIsKeptOnLoad()
	{
		GameLoader gl = LoadWithLevels();
		Assert.Equal(new[] { true, false, false, false }, Active());
		// Unlocking upgrade level 1 switches from the Level0 objects to the Level1 objects within
		// 200 frames.
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 1);
		Player.RunFrames(200);
		Assert.Equal(new[] { false, true, false, false }, Active());
		gl.Save();

		// Reset and a fresh load show that the level came back from the save.
		Player.Reset();
		LoadWithLevels();
		Assert.Equal(new[] { false, true, false, false }, Active());
	}

	// A garage wall section with three looks; the chosen one is the material in GarageLookOptions.
	static Renderer Wall(GameLoader gl)
	{
		Renderer wall = new GameObject("Wall").AddComponent<MeshRenderer>();
		// The wall starts with Plaster, entry 0 of the section's projectMaterials.
		wall.sharedMaterials = new[] { new Material((Shader)null) { name = "Plaster" } };
		GarageLook.Get().Sections = new List<Section> { new Section { name = "Walls", meshRenderer = new[] { wall },
			projectMaterials = new[] { "Plaster", "Brick", "Wood" }, numberMaterialToChange = new[] { "0" } } };
		// The other two looks are put among the resources so they can be loaded by name.
		foreach (string m in new[] { "Brick", "Wood" }) Resources.assets["GarageLookOptions/" + m] = new Material((Shader)null) { name = m };
		return wall;
	}

	// The look is restored on load only with DLC 6.
	[Fact]
	public void ASavedGarageLookIsRestoredOnlyWithDlc6()
	{
		GameLoader gl = WorkshopScene.Load();
		Renderer wall = Wall(gl);
		// Two steps from Plaster reach Wood.
		GarageLook.Get().NextMaterial();
		GarageLook.Get().NextMaterial();
		Assert.Equal("Wood", wall.sharedMaterials[0].name);
		// Marks Wood as chosen before the save.
		GarageLook.Get().SetChoosedMaterial();
		gl.Save();

		Player.Reset();
		WorkshopScene.Load(0, g => wall = Wall(g));
		// Without DLC 6 the wall keeps Plaster and the section's saved index reads 0.
		Assert.Equal("Plaster", wall.sharedMaterials[0].name);
		Assert.Equal(0, GarageLook.Get().Sections[0].saveMaterial);

		Player.Reset();
		SteamApps.ownedDlc.Add(6);
		try
		{
			WorkshopScene.Load(0, g => wall = Wall(g));
			Assert.Equal("Wood", wall.sharedMaterials[0].name);
		}
		finally
		{
			SteamApps.ownedDlc.Remove(6);
		}
	}

	// An Ogg Vorbis file holding only the headers the player reads: 44100 Hz, the given length.
	static void Song(string path, int seconds)
	{
		var b = new byte[58];
		"OggS"u8.CopyTo(b);
		// The cast makes the product a long, written as 8 bytes; 180 seconds gives 7,938,000.
		BitConverter.GetBytes((long)seconds * 44100).CopyTo(b, 6);
		b[26] = 1;
		b[27] = 30;
		b[28] = 1;
		"vorbis"u8.CopyTo(b.AsSpan(29));
		b[39] = 2;
		BitConverter.GetBytes(44100).CopyTo(b, 40);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, b);
	}

	[Fact]
	public void TheJukeboxPlaysSkipsTurnsOffChangesStationAndResumesTheStationOnLoad()
	{
		// The game's data with two music stations of the player's own: Music0 (a, b, c) and Music1 (d).
		string data = Path.Combine(SaveDir, "Assets");
		// Read before GAME_DATA_PATH is set, so it still names the real assets, which are linked
		// into the new data folder.
		string assets = Application.dataPath;
		Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
		// Links give the game its real resources, cars and localizations, while the music folders
		// are the test's own.
		Directory.CreateSymbolicLink(Path.Combine(data, "Resources"), Path.Combine(assets, "Resources"));
		foreach (string d in new[] { "Cars", "Localizations" })
			Directory.CreateSymbolicLink(Path.Combine(data, "StreamingAssets", d), Path.Combine(assets, "StreamingAssets", d));
		foreach (string song in new[] { "Music0/a", "Music0/b", "Music0/c", "Music1/d" })
			Song(Path.Combine(data, "StreamingAssets", "Music", song + ".ogg"), 180);
		// A third, Music2, holds only a file that does not decode.
		Directory.CreateDirectory(Path.Combine(data, "StreamingAssets", "Music", "Music2"));
		// An empty file stands in for a song that does not decode.
		File.WriteAllText(Path.Combine(data, "StreamingAssets", "Music", "Music2", "e.ogg"), "");
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		try
		{
			Text nowPlaying = null;
			Action<GameLoader> jukebox = gl =>
			{
				Jukebox box = (Jukebox)WorkshopScene.Add("Jukebox", typeof(Jukebox), typeof(AudioSource));
				box.radioMenu = (RadioMenu)WorkshopScene.Add("RadioStations", typeof(RadioMenu));
				nowPlaying = WorkshopScene.Tree(box.radioMenu.transform, "RadioControls/ValueNowPlaying:Text").GetComponentInChildren<Text>();
			};
			GameLoader garage = WorkshopScene.Load(0, jukebox);
			// a is Music0's first song.
			Assert.Equal("a", nowPlaying.text);
			// Three skips go through b and c and come back to a.
			Jukebox.Get().NextSong();
			Jukebox.Get().NextSong();
			Jukebox.Get().NextSong();
			Assert.Equal("a", nowPlaying.text);
			// While the jukebox is off, skipping keeps a and the source stays silent.
			Jukebox.Get().TurnOffOrOn();
			Jukebox.Get().NextSong();
			Assert.Equal("a", nowPlaying.text);
			Assert.False(Jukebox.Get().GetComponent<AudioSource>().isPlaying);
			// Changing the station plays again, from d, its only song.
			Jukebox.Get().ChangeStation(1);
			Assert.Equal("d", nowPlaying.text);
			Assert.True(Jukebox.Get().GetComponent<AudioSource>().isPlaying);
			garage.Save();

			Player.Reset();
			WorkshopScene.Load(0, jukebox);
			// The reload resumes station 1 with d.
			Assert.Equal("d", nowPlaying.text);

			// Choosing the station already playing keeps the next song due when the track ends.
			Jukebox.Get().ChangeStation(0);
			Assert.Equal("a", nowPlaying.text);
			// 181 * 50 frames is one second past the 180-second song at 50 frames a second.
			Jukebox.Get().ChangeStation(0);
			Player.RunFrames(181 * 50);
			Assert.NotEqual("a", nowPlaying.text);
			// A song that does not decode leaves the radio without a title.
			Jukebox.Get().ChangeStation(2);
			// The undecodable e.ogg leaves the title empty.
			Assert.Equal("", nowPlaying.text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		}
	}

	[Fact]
	public void WithNoSongsOnTheStationsTheJukeboxStaysSilentAndTheGarageLoads()
	{
		WorkshopScene.Load(0, g =>
		{
			Jukebox box = (Jukebox)WorkshopScene.Add("Jukebox", typeof(Jukebox), typeof(AudioSource));
			box.radioMenu = (RadioMenu)WorkshopScene.Add("RadioStations", typeof(RadioMenu));
		});
		// With no songs on the stations, skipping and picking station 3 find nothing to play.
		Jukebox.Get().NextSong();
		Jukebox.Get().ChangeStation(3);
		Assert.False(Jukebox.Get().GetComponent<AudioSource>().isPlaying);
		Assert.Equal("", Jukebox.Get().GetAudioName());
	}
}
