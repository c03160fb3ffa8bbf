/*
 * Checks that booting to the menu rewrites each profile's old-format saves as the New* types. Old
 * writes the old files with BinaryFormatter, and the tests read the results back with the New*
 * Load methods. Item builds an inventory item carrying a quality parameter. BootToMenu resets the
 * player, boots, runs until the Menu scene and asserts that no exceptions were thrown. The tests
 * cover the field values carried across, profiles other than 0, a second boot that logs no
 * conversion, and a machines file with its battery charger slot left unset.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using Xunit;

public class SaveConversionTests : GameTest
{
	// Writes a save file of the old format, as the earlier game version did.
	void Old(int profile, string file, object data)
	{
		string dir = Path.Combine(SaveDir, "profile" + profile);
		// The profile folder is created first, since File.Create fails when the directory is
		// missing.
		Directory.CreateDirectory(dir);
		using FileStream s = File.Create(Path.Combine(dir, file));
		// The using declaration closes the stream when the method returns, so the file is complete
		// before the boot reads it.
		new BinaryFormatter().Serialize(s, data);
	}

	static InventoryItem Item(string id, int uid)
	{
		// Condition 0.5 and a quality of 3 in extraParameters; the conversion must carry the
		// quality, which is checked later through GetItemQuality.
		var item = new InventoryItem(id, 0.5f, true) { UId = uid };
		item.extraParameters["Quality"] = 3;
		return item;
	}

	void BootToMenu()
	{
		// Reset comes first so each boot starts from a fresh player; calling this twice runs two
		// boots over the same files.
		Player.Reset();
		Player.Boot();
		Assert.Equal("Menu", Player.Run(Player.FrameCap));
		Scene.NoExceptions();
	}

	[Fact]
	public void BootConvertsOldSavesOfEveryProfileToTheNewTypes()
	{
		Old(0, "GlobalData.dat", new GlobalDataWrapper { playerMoney = 1234, PlayerLevel = 5, playerExp = 77, MissionsFinished = 2 });
		// lastUId is 9, the highest UId in the list, and must survive the conversion unchanged.
		Old(0, "inventory.dat", new InventoryData { inventoryList = new List<InventoryItem> { Item("filtrOleju_1", 8), Item("swieca_1", 9) }, lastUId = 9 });
		Old(0, "groupInventory.dat", new GroupInventoryData { inventoryList = new List<GroupItem> { new GroupItem("wheel", new List<InventoryItem> { Item("rim_17", 4) }, Vector3.zero) { UId = 4 } }, lastUId = 4 });
		Old(0, "#CarLoader2.dat", new CarData { carToLoad = "Coupe", mileage = 1500 });
		// Profile 3 is written while profiles 1 and 2 are absent, so the boot must reach it past
		// the missing ones.
		Old(3, "jukebox.fm", new JukeboxData { currentMusicStation = 2, currentVolume = 0.4f, isEnable = true });
		Old(3, "JobData.dat", new JobsData { jobs = new List<JobWrapper> { new JobWrapper { id = 6, carFile = "Coupe" } }, LastUId = 6 });

		BootToMenu();

		NewGlobalDataWrapper global = new NewGlobalDataWrapper().Load(0);
		Assert.Equal((1234, 5, 77, 2), (global.playerMoney, global.PlayerLevel, global.playerExp, global.MissionsFinished));
		NewInventoryData inv = new NewInventoryData().Load(0, "inventory.dat");
		Assert.Equal(new[] { "filtrOleju_1", "swieca_1" }, inv.inventoryList.ConvertAll(i => i.ID));
		Assert.Equal(3, inv.inventoryList[1].GetItemQuality());
		Assert.Equal(9, inv.lastUId);
		NewGroupItem group = new NewGroupInventoryData().Load(0, "groupInventory.dat").inventoryList[0];
		Assert.Equal(("wheel", 4, "rim_17"), (group.GroupName, group.UId, group.ItemList[0].ID));
		NewCarData car = new NewCarData().Load(0, "#CarLoader2.dat");
		Assert.Equal(("Coupe", 1500), (car.carToLoad, car.mileage));
		NewJukeboxData jukebox = new NewJukeboxData().Load(3);
		Assert.Equal((2, 0.4f), (jukebox.currentMusicStation, jukebox.currentVolume));
		NewJobsData jobs = new NewJobsData().Load(3);
		Assert.Equal((6, "Coupe", 6), (jobs.jobs[0].id, jobs.jobs[0].carFile, jobs.LastUId));
		// This log line proves the conversion ran for GlobalData.dat; the second test expects it
		// to be absent.
		Assert.Contains("Change JS->CS /GlobalData.dat", UnityEngine.Debug.lines);
	}

	[Fact]
	public void ASecondBootLeavesConvertedSavesAsTheyAre()
	{
		Old(1, "GlobalData.dat", new GlobalDataWrapper { playerMoney = 900 });
		BootToMenu();
		// The second boot finds only converted files, so it must log no conversion and keep the
		// money at 900.
		BootToMenu();
		Assert.DoesNotContain("Change JS->CS /GlobalData.dat", UnityEngine.Debug.lines);
		Assert.Equal(900, new NewGlobalDataWrapper().Load(1).playerMoney);
	}

	[Fact]
	public void AnEmptyBatteryChargerConvertsAndTheLaterProfilesToo()
	{
		GroupItem wheel = new GroupItem("wheel", new List<InventoryItem> { Item("rim_17", 4) }, Vector3.zero) { UId = 4 };
		// ItemOnBatteryCharger is never set, so the converter must handle the empty slot, keep it
		// null and still go on to profile 1.
		Old(0, "machines.dat", new Machines { GroupOnWheelBalancer = wheel, EngineStandAngle = 30f });
		Old(1, "GlobalData.dat", new GlobalDataWrapper { playerMoney = 700 });
		BootToMenu();
		NewMachines machines = new NewMachines().Load(0);
		Assert.Null(machines.ItemOnBatteryCharger);
		Assert.Equal(("rim_17", 30f), (machines.GroupOnWheelBalancer.ItemList[0].ID, machines.EngineStandAngle));
		Assert.Equal(700, new NewGlobalDataWrapper().Load(1).playerMoney);
	}
}
