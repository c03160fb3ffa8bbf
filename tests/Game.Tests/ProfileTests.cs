/*
 * Exercises the settings screen's profile list and profile 0's backup against real files. The
 * constructor points GAME_PERSISTENT_DATA_PATH at a "save" folder under SaveDir, and
 * MenuScene.Profile writes profile files there. ProfileMenu opens the menu and presses
 * ProfilesSettings, settling the scene before and after. Tests select a row with ClickRow, press
 * items by name, answer the ask window with Accept, then check both the files on disk and the
 * texts the menu shows. Backup finds the backup folder by its " Backup" suffix beside the saves,
 * so it only works after a garage load has created one.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : GameTest
{
	// The saves sit one folder down, so the backup folder beside them stays inside this test's folder.
	readonly string save;

	public ProfileTests()
	{
		// xUnit builds a new instance for each test, so each test gets this folder set afresh
		// before its body runs.
		save = Path.Combine(SaveDir, "save");
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", save);
	}

	// The backup folder the game names after itself, beside the saves.
	string Backup(string file)
	{
		// Takes the first folder in SaveDir ending in " Backup"; indexing [0] throws if no backup
		// has been made yet.
		return Path.Combine(Directory.GetDirectories(SaveDir, "* Backup")[0], "profile0backup", file);
	}

	static MenuScene ProfileMenu()
	{
		var menu = new MenuScene();
		// The press sits between two settles, so the menu is up when ProfilesSettings is pressed
		// and the profile screen is built when this returns.
		MenuScene.Settle();
		menu.Press("ProfilesSettings");
		MenuScene.Settle();
		return menu;
	}

	[Fact]
	public void ProfilesAreCreatedSelectedAndDeletedFromTheSettings()
	{
		MenuScene.Profile(0, "name.txt", "Anna");
		MenuScene.Profile(0, "lastSave.txt", "2026-03-01 9:15:00");
		// Slot 1 has game files but no name.txt, so its row reads "Empty slot". Deleting that slot
		// later must still remove all three files.
		MenuScene.Profile(1, "tutorial.dat", "x");
		MenuScene.Profile(1, "difficulty.txt", "1");
		MenuScene.Profile(1, "upgrades.dat", "x");
		MenuScene menu = ProfileMenu();
		Assert.Equal(("Anna", "Empty slot"), (menu.RowText(0), menu.RowText(1)));

		// The new profile is created in the selected row, so it lands in the profile1 folder.
		menu.ClickRow(1);
		menu.Click("M_NewProfile");
		menu.Ask.GetChild(0).Find("InputField").GetComponent<InputField>().text = "Bob";
		menu.Accept();
		Assert.Equal("Bob", File.ReadAllText(Path.Combine(save, "profile1", "name.txt")));
		Assert.Equal(1, PlayerPrefs.GetInt("selectedProfile"));
		// A fresh profile has no lastSave.txt, so the menu shows "-" for its last save.
		Assert.Equal(("Bob", "-"), (menu.ProfileName.text, menu.LastSave.text));
		Assert.Equal("Bob", menu.RowText(1));

		menu.ClickRow(0);
		menu.Click("M_SelectProfile");
		Assert.Equal(0, PlayerPrefs.GetInt("selectedProfile"));
		Assert.Equal(("Anna", "2026-03-01 9:15:00"), (menu.ProfileName.text, menu.LastSave.text));

		menu.ClickRow(1);
		// Deleting row 1 must remove every file of profile 1 while profile 0's name.txt stays.
		menu.Click("M_DeleteProfile");
		menu.Accept();
		Assert.False(MenuScene.Exists(1, "name.txt"));
		Assert.False(MenuScene.Exists(1, "tutorial.dat"));
		Assert.False(MenuScene.Exists(1, "difficulty.txt"));
		Assert.False(MenuScene.Exists(1, "upgrades.dat"));
		Assert.True(MenuScene.Exists(0, "name.txt"));
		Assert.Equal("Empty slot", menu.RowText(1));
		Scene.NoExceptions();
	}

	[Fact]
	public void ABackupIsRestoredFromTheProfileOptions()
	{
		MenuScene.Profile(0, "name.txt", "Anna");
		MenuScene.Profile(0, "lastSave.txt", "2026-02-02 8:00:00");
		// Every load of the garage ends by backing the profile up, replacing the last backup.
		WorkshopScene.Load();
		Host.Player.RunFrames(200);
		// This file exists only in the first backup. The reset and second garage load must replace
		// the backup folder wholesale, not merge into it.
		File.WriteAllText(Backup("stale.dat"), "old");
		Host.Player.Reset();
		WorkshopScene.Load();
		Host.Player.RunFrames(200);
		string saved = File.ReadAllText(Path.Combine(save, "profile0", "tutorial.dat"));
		Assert.Equal(saved, File.ReadAllText(Backup("tutorial.dat")));
		Assert.False(File.Exists(Backup("stale.dat")));

		Host.Player.Reset();
		// The save is corrupted and lastSave.txt is removed, so the menu shows "-". The question
		// below still takes its date from the backup.
		MenuScene.Profile(0, "tutorial.dat", "broken");
		File.Delete(Path.Combine(save, "profile0", "lastSave.txt"));
		MenuScene menu = ProfileMenu();
		Assert.Equal("-", menu.LastSave.text);
		menu.ClickRow(0);
		menu.Click("M_Backup_Recover");
		Assert.Equal("Restore the backup from 2026-02-02 8:00:00?", menu.Ask.GetChild(menu.Ask.childCount - 1).Find("Text").GetComponent<Text>().text);
		menu.Accept();
		Assert.Equal(saved, File.ReadAllText(Path.Combine(save, "profile0", "tutorial.dat")));
		Assert.Equal("2026-02-02 8:00:00", menu.LastSave.text);
		Scene.NoExceptions();
	}

	[Fact]
	public void WithoutABackupTheRowIsDisabledAndRecoveryKeepsTheSave()
	{
		MenuScene.Profile(0, "name.txt", "Anna");
		MenuScene.Profile(0, "GlobalData.dat", "current");
		MenuScene menu = ProfileMenu();
		menu.ClickRow(0);
		Assert.False(menu.Items.Find("M_Backup_Recover").GetComponent<SettingsItemVertical>().Interactable);
		// Called directly because the disabled row cannot be pressed. With no backup, the save
		// file keeps its content and the running flag ends false.
		ProfileManager.Get().TryRecoverSave();
		Assert.Equal("current", File.ReadAllText(Path.Combine(save, "profile0", "GlobalData.dat")));
		Assert.False(ProfileManager.Get().RecoverBackupIsRuning);
	}
}
