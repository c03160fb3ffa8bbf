/*
 * Converts game save data in four save slots from one set of data classes to a matching "New" set,
 * and runs as the component wakes. Awake stops GameInit from loading a new scene, runs
 * ChangeFiles, and ChangeFiles turns scene loading back on once all four slots are done. For each
 * slot, every known file is read with its old class. When the read gives an object, its fields are
 * copied into the new counterpart, which is saved under the same slot index and file name.
 * Inventory items and jobs go through helper converters, and Exists is a separate static check on
 * a file in the persistent data folder.
 */
using UnityEngine;
using System;

[Serializable]
public partial class SaveSystem : MonoBehaviour{
	/// <summary>
	/// Runs the conversion directly inside Awake, so it has finished before Awake returns and
	/// before this object's Start.
	/// </summary>
	public virtual void Awake(){
		// Scene loading stays off while files are read and rewritten. ChangeFiles sets it back to
		// true only at its end, so it stays false if an exception escapes the conversion.
		GetComponent<GameInit>().CanLoadNewScene = false;
		var ct = ChangeFiles();
	}
    /// <summary>
    /// Walks slots 0 to 3. For each slot it tries every file in turn, and a failed Load on one file
    /// does not stop the others. The loop over inventory items is the only place with a try/catch,
    /// so an exception anywhere else ends the whole method. Item and job fields are converted
    /// through InventoryItemToNewInventoryItem and JobWrapperToNewJobWrapper.
    /// </summary>
    public virtual bool ChangeFiles(){
		// Holds only the result of the most recent Save call. Each later Save overwrites it, and
		// it plays no part in the return value.
		var isSaved = true;
		
		// u is the slot index and is passed as the first argument to every Load and Save below.
		// Four iterations cover slots 0, 1, 2 and 3.
		for (int u = 0; u < 4; u++) {

			// Each old/new pair is created once per slot. For each old object, Load is called on
			// it and its return value replaces it, so the variable holds whatever Load returned,
			// including null.
			CarData carData = new CarData();
			NewCarData carDataNew = new NewCarData();
			
			CarLifterData lifter = new CarLifterData();
			NewCarLifterData newlifter = new NewCarLifterData();
			
			CarLoaderData carloaderdata = new CarLoaderData();
			NewCarLoaderData newcarloaderdata = new NewCarLoaderData();
			
			GarageLookData garageLook = new GarageLookData();
			NewGarageLookData newgarageLook = new NewGarageLookData();
			
			GlobalDataWrapper globalData = new GlobalDataWrapper();
			NewGlobalDataWrapper newglobalData = new NewGlobalDataWrapper();
			
			GroupInventoryData groupInv = new GroupInventoryData();
			NewGroupInventoryData newgroupInv = new NewGroupInventoryData();
			
			InventoryData inv = new InventoryData();
			NewInventoryData newinv = new NewInventoryData();
			
			JobsData jobsData = new JobsData();
			NewJobsData newjobsData = new NewJobsData();
			
			Machines machines = new Machines();
			NewMachines newmachines = new NewMachines();
			
			TutorialManagerData tutor = new TutorialManagerData();
			NewTutorialManagerData newtutor = new NewTutorialManagerData();
			
			UnlockedPosition unlock = new UnlockedPosition();
			NewUnlockedPosition newunlock = new NewUnlockedPosition();
			
			UpgradeSystemData upgrades = new UpgradeSystemData();
			NewUpgradeSystemData newupgrades = new NewUpgradeSystemData();
			
			WarehouseData warehouse = new WarehouseData();
			NewWarehouseData newwarehouse = new NewWarehouseData();
			
			JukeboxData jukebox = new JukeboxData();
			NewJukeboxData newjukebox = new NewJukeboxData();

			
			// i is shared by several loops in this slot: car loaders, parking, lifters, jobs,
			// machine groups and the innermost warehouse loop. Each of those loops resets it
			// before use.
			int i;

			// Car loader files are numbered from 1, so this covers #CarLoader1.dat through
			// #CarLoader5.dat.
			for (i = 1; i < 6; i++)
			{
				carData = new CarData();
				carData = carData.Load(u, "#CarLoader" + i + ".dat");
				// A null result from Load means this index has nothing to convert, and the loop
				// moves on to the next index.
				if (carData == null)
				{
					continue;
				}
				print("Change JS->CS #CarLoader" + i + ".dat");
				
				// The same carDataNew instance is reused for every loader index in this loop. Each
				// field listed here is overwritten before each Save, so a saved file holds the
				// current loader's values for these fields.
				carDataNew.switchedList = carData.switchedList;
				carDataNew.conditionList = carData.conditionList;
				carDataNew.unmountedList = carData.unmountedList;
				carDataNew.tunedList = carData.tunedList;
				carDataNew.carToLoad = carData.carToLoad;
				carDataNew.place = carData.place;
				carDataNew.color = carData.color;
				carDataNew.factoryColor = carData.factoryColor;
				carDataNew.customerCar = carData.customerCar;
				carDataNew.orderConnection = carData.orderConnection;
				carDataNew.carOilLevel = carData.carOilLevel;
				carDataNew.carOilCondition = carData.carOilCondition;
				carDataNew.carBodyPartsColors = carData.carBodyPartsColors;
				carDataNew.paintTypeList = carData.paintTypeList;
				carDataNew.liveryList = carData.liveryList;
				carDataNew.liveryStrengthList = carData.liveryStrengthList;
				carDataNew.outsaidRustEnabledList = carData.outsaidRustEnabledList;
				carDataNew.qualityList = carData.qualityList;
				carDataNew.carFrom = carData.carFrom;
				carDataNew.partsPathList = carData.partsPathList;
				carDataNew.partsExaminedList = carData.partsExaminedList;
				carDataNew.partsConditionList = carData.partsConditionList;
				carDataNew.partsUnmountedList = carData.partsUnmountedList;
				carDataNew.partsQualityList = carData.partsQualityList;
				carDataNew.partsTunedList = carData.partsTunedList;
				carDataNew.partsGroupPath = carData.partsGroupPath;
				carDataNew.partsGroupSize = carData.partsGroupSize;
				carDataNew.tiresET = carData.tiresET;
				carDataNew.wheelsWidth = carData.wheelsWidth;
				carDataNew.rimsSize = carData.rimsSize;
				carDataNew.tiresSize = carData.tiresSize;
				carDataNew.mileage = carData.mileage;
				carDataNew.licensePlateNumberFront = carData.licensePlateNumberFront;
				carDataNew.licensePlateNumberRear = carData.licensePlateNumberRear;
				carDataNew.factoryLicensePlateNumber = carData.factoryLicensePlateNumber;
				carDataNew.configVersion = carData.configVersion;
				carDataNew.licensePlateFrontTex = carData.licensePlateFrontTex;
				carDataNew.licensePlateRearTex = carData.licensePlateRearTex;
				carDataNew.idleRpm = carData.idleRpm;
				carDataNew.idleRpmTorque = carData.idleRpmTorque;
				carDataNew.idleRpmCurveBias = carData.idleRpmCurveBias;
				carDataNew.peakRpm = carData.peakRpm;
				carDataNew.peakRpmTorque = carData.peakRpmTorque;
				carDataNew.peakRpmCurveBias = carData.peakRpmCurveBias;
				carDataNew.maxRpm = carData.maxRpm;
				carDataNew.inertia = carData.inertia;
				carDataNew.engineFrictionTorque = carData.engineFrictionTorque;
				carDataNew.engineFrictionRotational = carData.engineFrictionRotational;
				carDataNew.engineFrictionViscous = carData.engineFrictionViscous;
				carDataNew.limiterTriggerRpm = carData.limiterTriggerRpm;
				// Saves under the same slot and file name that were just read, so the new-format
				// data takes the old one's place.
				isSaved = carDataNew.Save(u, "#CarLoader" + i + ".dat");
				
			}
			
			
			// Parking files are numbered from 0, so there are 168 of them,
			// #ParkingLvl1CarLoader0.dat through #ParkingLvl1CarLoader167.dat.
			for (i = 0; i < 168; i++)
			{
				carData = new CarData();
				carData = carData.Load(u, "#ParkingLvl1CarLoader" + i + ".dat");
				if (carData == null)
				{
					continue;
				}

				// Unlike the loop above, this one starts each file from a fresh NewCarData.
				carDataNew = new NewCarData();
				print("Change JS->CS #ParkingLvl1CarLoader" + i + ".dat");
				
				carDataNew.switchedList = carData.switchedList;
				carDataNew.conditionList = carData.conditionList;
				carDataNew.unmountedList = carData.unmountedList;
				carDataNew.tunedList = carData.tunedList;
				carDataNew.carToLoad = carData.carToLoad;
				carDataNew.place = carData.place;
				carDataNew.color = carData.color;
				carDataNew.factoryColor = carData.factoryColor;
				carDataNew.customerCar = carData.customerCar;
				carDataNew.orderConnection = carData.orderConnection;
				carDataNew.carOilLevel = carData.carOilLevel;
				carDataNew.carOilCondition = carData.carOilCondition;
				carDataNew.carBodyPartsColors = carData.carBodyPartsColors;
				carDataNew.paintTypeList = carData.paintTypeList;
				carDataNew.liveryList = carData.liveryList;
				carDataNew.liveryStrengthList = carData.liveryStrengthList;
				carDataNew.outsaidRustEnabledList = carData.outsaidRustEnabledList;
				carDataNew.qualityList = carData.qualityList;
				carDataNew.carFrom = carData.carFrom;
				carDataNew.partsPathList = carData.partsPathList;
				carDataNew.partsExaminedList = carData.partsExaminedList;
				carDataNew.partsConditionList = carData.partsConditionList;
				carDataNew.partsUnmountedList = carData.partsUnmountedList;
				carDataNew.partsQualityList = carData.partsQualityList;
				carDataNew.partsTunedList = carData.partsTunedList;
				carDataNew.partsGroupPath = carData.partsGroupPath;
				carDataNew.partsGroupSize = carData.partsGroupSize;
				carDataNew.tiresET = carData.tiresET;
				carDataNew.wheelsWidth = carData.wheelsWidth;
				carDataNew.rimsSize = carData.rimsSize;
				carDataNew.tiresSize = carData.tiresSize;
				carDataNew.mileage = carData.mileage;
				carDataNew.licensePlateNumberFront = carData.licensePlateNumberFront;
				carDataNew.licensePlateNumberRear = carData.licensePlateNumberRear;
				carDataNew.factoryLicensePlateNumber = carData.factoryLicensePlateNumber;
				carDataNew.configVersion = carData.configVersion;
				carDataNew.licensePlateFrontTex = carData.licensePlateFrontTex;
				carDataNew.licensePlateRearTex = carData.licensePlateRearTex;
				carDataNew.idleRpm = carData.idleRpm;
				carDataNew.idleRpmTorque = carData.idleRpmTorque;
				carDataNew.idleRpmCurveBias = carData.idleRpmCurveBias;
				carDataNew.peakRpm = carData.peakRpm;
				carDataNew.peakRpmTorque = carData.peakRpmTorque;
				carDataNew.peakRpmCurveBias = carData.peakRpmCurveBias;
				carDataNew.maxRpm = carData.maxRpm;
				carDataNew.inertia = carData.inertia;
				carDataNew.engineFrictionTorque = carData.engineFrictionTorque;
				carDataNew.engineFrictionRotational = carData.engineFrictionRotational;
				carDataNew.engineFrictionViscous = carData.engineFrictionViscous;
				carDataNew.limiterTriggerRpm = carData.limiterTriggerRpm;				
				isSaved = carDataNew.Save(u, "#ParkingLvl1CarLoader" + i + ".dat");
				
			}
			
			
			// Covers carlifter0.dat, carlifter1.dat and carlifter2.dat. The names have no "#"
			// prefix.
			for (i = 0; i < 3; i++)
			{
				lifter = new CarLifterData();
				lifter = lifter.Load(u, "carlifter" + i + ".dat");
				if (lifter == null)
				{
					continue;
				}
				print("Change JS->CS #/carlifter" + i + ".dat");
				
				// lifterData is the only field carried over, and the same newlifter object is
				// reused for every lifter index.
				newlifter.lifterData = lifter.lifterData;
				isSaved = newlifter.Save(u, "carlifter" + i + ".dat");
				
			}
			
			
			// The single-file conversions below follow one pattern: Load on the fresh instance,
			// skip if null, otherwise copy the fields and save under the same name.
			carloaderdata = carloaderdata.Load(u, "carloaderdata.dat");
			if (carloaderdata != null)
			{
				print("Change JS->CS /carloaderdata.dat");
				
				newcarloaderdata.position = carloaderdata.position;
				newcarloaderdata.specialState = carloaderdata.specialState;
				isSaved = newcarloaderdata.Save(u, "carloaderdata.dat");
				
			}
			
			
			garageLook = garageLook.Load(u, "garageLook.dat");
			if (garageLook != null)
			{
				print("Change JS->CS /garageLook.dat");
				
				newgarageLook.savedIndexesOfMaterials = garageLook.savedIndexesOfMaterials;
				isSaved = newgarageLook.Save(u, "garageLook.dat");
				
			}
			
			
			globalData = globalData.Load(u, "GlobalData.dat");
			if (globalData != null)
			{
				print("Change JS->CS /GlobalData.dat");
				
				// Money, level, experience, shed flags and mission progress are copied as they
				// are, with no change of value.
				newglobalData.playerMoney = globalData.playerMoney;
				newglobalData.PlayerLevel = globalData.PlayerLevel;
				newglobalData.playerExp = globalData.playerExp;
				newglobalData.ShedsAvailable = globalData.ShedsAvailable;
				newglobalData.ShedsVisible = globalData.ShedsVisible;
				newglobalData.MissionsFinished = globalData.MissionsFinished;
				newglobalData.CurrentMissionDone = globalData.CurrentMissionDone;
				isSaved = newglobalData.Save(u, "GlobalData.dat");
				
			}
			
			
			groupInv = groupInv.Load(u, "groupInventory.dat");
			if (groupInv != null)
			{
				print("Change JS->CS /groupInventory.dat");
				
				// The group inventory is rebuilt from scratch with its own list. A group and every
				// item in it gets a new object, while scalar fields are copied across.
				newgroupInv = new NewGroupInventoryData();
				newgroupInv.inventoryList = new System.Collections.Generic.List<NewGroupItem>();

				for (int i3 = 0; i3 < groupInv.inventoryList.Count; i3++)
				{
					var item = new NewGroupItem();
					
					item.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
					item.GroupName = groupInv.inventoryList[i3].GroupName;
					for (int j = 0; j < groupInv.inventoryList[i3].ItemList.Count; j++)
					{
						NewInventoryItem newItem = new NewInventoryItem();
						// Each item goes through the shared converter. An exception thrown here is
						// not caught, unlike in the inventory loop below.
						newItem = InventoryItemToNewInventoryItem(groupInv.inventoryList[i3].ItemList[j]);
						item.ItemList.Add(newItem);
					}
					
					item.GroupSize = groupInv.inventoryList[i3].GroupSize;
					item.IsNormalGroup = groupInv.inventoryList[i3].IsNormalGroup;
					item.UId = groupInv.inventoryList[i3].UId;
					newgroupInv.inventoryList.Add(item);
				}
				// lastUId is copied unchanged from the old file.
				newgroupInv.lastUId = groupInv.lastUId;
				isSaved = newgroupInv.Save(u, "groupInventory.dat");
				
			}
			
			
			inv = inv.Load(u, "inventory.dat");
			if (inv != null)
			{
				print("Change JS->CS /inventory.dat");
				
				// newinv.inventoryList is added to without being allocated here, so it relies on
				// whatever NewInventoryData sets up.
				NewInventoryItem item = new NewInventoryItem();
				for (int i3 = 0; i3 < inv.inventoryList.Count; i3++)
				{
					item = new NewInventoryItem();
					// Logs the index of each item before it is converted, which shows in the log
					// which item was being handled if one fails.
					print("---- "+i3);
					// An item that fails to convert is skipped; the items after it are still
					// converted, and the file is saved with the original lastUId.
					try
					{
					item = InventoryItemToNewInventoryItem(inv.inventoryList[i3]);
					newinv.inventoryList.Add(item);
					}
					catch (System.Exception)
					{
						continue;
					}
				}
				// If, say, items 0 to 4 exist and item 2 throws, the saved list holds four items
				// (old 0, 1, 3 and 4), so their positions shift.
				newinv.lastUId = inv.lastUId;
				isSaved = newinv.Save(u, "inventory.dat");
				
			}
			
			
			jobsData = jobsData.Load(u, "JobData.dat");
			if (jobsData != null)
			{
				print("Change JS->CS /JobData.dat");
				
				// Every job goes through JobWrapperToNewJobWrapper. A null job gives a null entry,
				// so the new list keeps the same count and order as the old one.
				for (i = 0; i < jobsData.jobs.Count; i++)
				{
					var jobdata = new NewJobWrapper();
					jobdata = JobWrapperToNewJobWrapper(jobsData.jobs[i]);
					newjobsData.jobs.Add(jobdata);
				}
				
				// Selected jobs are converted separately into new objects. A job that appears in
				// both lists therefore becomes two distinct new objects.
				for (i = 0; i < jobsData.selectedJobs.Count; i++)
				{
					
					var jobdata = new NewJobWrapper();
					jobdata = JobWrapperToNewJobWrapper(jobsData.selectedJobs[i]);
					newjobsData.selectedJobs.Add(jobdata);
				}
				// Order timing, the last unique id and mission state are copied directly.
				newjobsData.nextOrderTime = jobsData.nextOrderTime;
				newjobsData.orderTimer = jobsData.orderTimer;
				newjobsData.LastUId = jobsData.LastUId;
				newjobsData.CurrentMissionDone = jobsData.CurrentMissionDone;
				isSaved = newjobsData.Save(u, "JobData.dat");
				
			}
			
			
			machines = machines.Load(u, "machines.dat");
			if (machines != null)
			{
				print("Change JS->CS /machines.dat");
				
				newmachines.GroupOnTireChangerIsMounting = machines.GroupOnTireChangerIsMounting;
				newmachines.GroupOnSpringClampIsMounting = machines.GroupOnSpringClampIsMounting;
				newmachines.EngineStandAngle = machines.EngineStandAngle;
				
				i = 0;
				// A fresh group is built for each machine slot, but it is assigned only when the
				// old slot is non-null. Otherwise the new field keeps whatever value NewMachines
				// gives it.
				var item2 = new NewGroupItem();
				item2.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
				if (machines.GroupOnWheelBalancer != null)
				{
					item2.GroupName = machines.GroupOnWheelBalancer.GroupName;
					i = 0;

					// Copies every item on the wheel balancer group through the item converter, in
					// order.
					for (; i < machines.GroupOnWheelBalancer.ItemList.Count; i++)
					{
						NewInventoryItem newItem = new NewInventoryItem();
						newItem = InventoryItemToNewInventoryItem(machines.GroupOnWheelBalancer.ItemList[i]);
						item2.ItemList.Add(newItem);
					}
					
					item2.GroupSize = machines.GroupOnWheelBalancer.GroupSize;
					item2.IsNormalGroup = machines.GroupOnWheelBalancer.IsNormalGroup;
					item2.UId = machines.GroupOnWheelBalancer.UId;
					newmachines.GroupOnWheelBalancer = item2;
				}
				

				item2 = new NewGroupItem();
				item2.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
				if (machines.GroupOnTireChanger != null)
				{
					item2.GroupName = machines.GroupOnTireChanger.GroupName;
					
					i = 0;
					for (; i < machines.GroupOnTireChanger.ItemList.Count; i++)
					{
						NewInventoryItem newItem = new NewInventoryItem();
						newItem = InventoryItemToNewInventoryItem(machines.GroupOnTireChanger.ItemList[i]);
						item2.ItemList.Add(newItem);
					}
					
					item2.GroupSize = machines.GroupOnTireChanger.GroupSize;
					item2.IsNormalGroup = machines.GroupOnTireChanger.IsNormalGroup;
					item2.UId = machines.GroupOnTireChanger.UId;
					newmachines.GroupOnTireChanger = item2;
				}
				

				item2 = new NewGroupItem();
				item2.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
				if (machines.GroupOnSpringClamp != null)
				{
					item2.GroupName = machines.GroupOnSpringClamp.GroupName;
					
					i = 0;
					for (; i < machines.GroupOnSpringClamp.ItemList.Count; i++)
					{
						NewInventoryItem newItem = new NewInventoryItem();
						newItem = InventoryItemToNewInventoryItem(machines.GroupOnSpringClamp.ItemList[i]);
						item2.ItemList.Add(newItem);
					}
					
					item2.GroupSize = machines.GroupOnSpringClamp.GroupSize;
					item2.IsNormalGroup = machines.GroupOnSpringClamp.IsNormalGroup;
					item2.UId = machines.GroupOnSpringClamp.UId;
					newmachines.GroupOnSpringClamp = item2;
				}
				

				item2 = new NewGroupItem();
				item2.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
				if (machines.GroupOnEngineStand != null)
				{
					item2.GroupName = machines.GroupOnEngineStand.GroupName;
					
					i = 0;
					for (; i < machines.GroupOnEngineStand.ItemList.Count; i++)
					{
						NewInventoryItem newItem = new NewInventoryItem();
						newItem = InventoryItemToNewInventoryItem(machines.GroupOnEngineStand.ItemList[i]);
						item2.ItemList.Add(newItem);
					}
					
					item2.GroupSize = machines.GroupOnEngineStand.GroupSize;
					item2.IsNormalGroup = machines.GroupOnEngineStand.IsNormalGroup;
					item2.UId = machines.GroupOnEngineStand.UId;
					newmachines.GroupOnEngineStand = item2;
				}
				
				// An empty battery charger (null) stays empty.
				newmachines.ItemOnBatteryCharger = InventoryItemToNewInventoryItem(machines.ItemOnBatteryCharger);
				
				// Saved after all four groups and the battery charger item are set.
				isSaved = newmachines.Save(u, "machines.dat");
				
			}
			
			
			tutor = tutor.Load(u, "tutorial.dat");
			if (tutor != null)
			{
				print("Change JS->CS /tutorial.dat");
				
				// The tutorials value is copied as a single field assignment.
				newtutor.tutorials = tutor.tutorials;
				isSaved = newtutor.Save(u, "tutorial.dat");
				
			}
			
			
			unlock = unlock.Load(u, "unlockedPositions.dat");
			if (unlock != null)
			{
				print("Change JS->CS /unlockedPositions.dat");
				
				newunlock.position = unlock.position;
				isSaved = newunlock.Save(u, "unlockedPositions.dat");
				
			}
			
			
			upgrades = upgrades.Load(u, "upgrades.dat");
			if (upgrades != null)
			{
				print("Change JS->CS /upgrades.dat");
				
				// The upgrade id and unlocked values are copied as single field assignments.
				newupgrades.id = upgrades.id;
				newupgrades.unlocked = upgrades.unlocked;
				isSaved = newupgrades.Save(u, "upgrades.dat");
				
			}
			
			
			warehouse = warehouse.Load(u, "warehouse.dat");
			if (warehouse != null)
			{
				print("Change JS->CS /warehouse.dat");
				
				// i2 walks the outer warehouse lists and j walks the entries inside each one.
				var i2 = 0;
				var j = 0;
				
				
				// A null list in the old file gives an empty list here, never null. The same holds
				// for warehouseGroupList below.
				newwarehouse.warehouseList = new System.Collections.Generic.List<NewListInventoryItemWrapper>();
				if (warehouse.warehouseList != null)
				{
					i2 = 0;
					
					for (; i2 < warehouse.warehouseList.Count; i2++)
					{
						// The new list starts empty and gets one entry per i2, so index i2 always
						// points at the entry just added.
						newwarehouse.warehouseList.Add(new NewListInventoryItemWrapper());
						newwarehouse.warehouseList[i2].myList = new System.Collections.Generic.List<NewInventoryItem>();
						j = 0;

						// Converts every item of warehouse i2 in order, so, for example, an old
						// list of 3 items gives a new list of 3 converted items.
						for (; j < warehouse.warehouseList[i2].myList.Count; j++)
							newwarehouse.warehouseList[i2].myList.Add(InventoryItemToNewInventoryItem(warehouse.warehouseList[i2].myList[j]));
						
					}
				}
				
				var itemwrap = new NewGroupItem();
				
				
				// Group warehouses nest three levels: warehouse i2, group j, item i. Each level is
				// rebuilt with new objects.
				newwarehouse.warehouseGroupList = new System.Collections.Generic.List<NewListGroupItemWrapper>();
				if (warehouse.warehouseGroupList != null)
				{
					i2 = 0;
					
					for (; i2 < warehouse.warehouseGroupList.Count; i2++)
					{
						newwarehouse.warehouseGroupList.Add(new NewListGroupItemWrapper());
						newwarehouse.warehouseGroupList[i2].myList = new System.Collections.Generic.List<NewGroupItem>();
						j = 0;

						for (; j < warehouse.warehouseGroupList[i2].myList.Count; j++)
						{
							itemwrap = new NewGroupItem();
							itemwrap.ItemList = new System.Collections.Generic.List<NewInventoryItem>();
							itemwrap.GroupName = warehouse.warehouseGroupList[i2].myList[j].GroupName;
							// The shared counter i is reused for the innermost item loop.
							i = 0;

							for (; i < warehouse.warehouseGroupList[i2].myList[j].ItemList.Count; i++)
							{
								NewInventoryItem newItem = new NewInventoryItem();
								newItem = InventoryItemToNewInventoryItem(warehouse.warehouseGroupList[i2].myList[j].ItemList[i]);
								itemwrap.ItemList.Add(newItem);
							}
							
							itemwrap.GroupSize = warehouse.warehouseGroupList[i2].myList[j].GroupSize;
							itemwrap.IsNormalGroup = warehouse.warehouseGroupList[i2].myList[j].IsNormalGroup;
							itemwrap.UId = warehouse.warehouseGroupList[i2].myList[j].UId;
							newwarehouse.warehouseGroupList[i2].myList.Add(itemwrap);
							
						}
					}
				}
				
				
				
				// Names and the unlocked count are copied as they are, with no per-element
				// conversion.
				newwarehouse.warehouseNames = warehouse.warehouseNames;
				newwarehouse.amountOfUnlockedWarehouses = warehouse.amountOfUnlockedWarehouses;
				isSaved = newwarehouse.Save(u, "warehouse.dat");
				
			}
			
			// Unlike the other files, this one is named with a ".fm" ending.
			jukebox = jukebox.Load(u, "jukebox.fm");
			if (jukebox != null)
			{
				print("Change JS->CS /jukebox.fm");
				
				newjukebox.time = jukebox.time;
				newjukebox.currentSongNumber = jukebox.currentSongNumber;
				newjukebox.prepareSongNumber = jukebox.prepareSongNumber;
				newjukebox.isEnable = jukebox.isEnable;
				newjukebox.currentMusicStation = jukebox.currentMusicStation;
				newjukebox.currentVolume = jukebox.currentVolume;
				// Save is called with the slot only and no file name, unlike every other Save in
				// this method.
				isSaved = newjukebox.Save(u);
				
			}
			
		}
		// Reached only after all four slots are processed without an escaping exception.
		GetComponent<GameInit>().CanLoadNewScene = true;
		// The method returns false in every case, whatever the Save calls returned.
		return false;
    }
	
    /// <summary>
    /// Returns null for a null job. Otherwise it builds a new job with all listed fields copied and
    /// each job part copied into a new NewJobPartsWrapper.
    /// </summary>
    public virtual NewJobWrapper JobWrapperToNewJobWrapper(JobWrapper inventoryItem){
		if (inventoryItem == null) {
			return null;
		}

		NewJobWrapper item = new NewJobWrapper();
		item.id = inventoryItem.id;
		item.carLoaderID = inventoryItem.carLoaderID;
		item.forXP = inventoryItem.forXP;
		item.carFile = inventoryItem.carFile;
		item.configVersion = inventoryItem.configVersion;
		item.carColor = inventoryItem.carColor;
		item.timeToEnd = inventoryItem.timeToEnd;
		item.jobType = inventoryItem.jobType;
		item.jobSubType = inventoryItem.jobSubType;
		item.jobPartsCount = inventoryItem.jobPartsCount;
		item.Mileage = inventoryItem.Mileage;
		item.globalCondition = inventoryItem.globalCondition;
		item.otherPartsCondition = inventoryItem.otherPartsCondition;
		item.BonusToExp = inventoryItem.BonusToExp;
		item.BonusToMoney = inventoryItem.BonusToMoney;
		item.LocalizationID = inventoryItem.LocalizationID;
		item.IsMission = inventoryItem.IsMission;
		item.MissionID = inventoryItem.MissionID;
		
		// A null parts array is replaced with an empty one on the source object itself, so the
		// caller's job is changed too. The new job then gets an empty array rather than null.
		if (inventoryItem.jobParts == null)
			inventoryItem.jobParts = new JobPartsWrapper[0];
		
		// The new array has the same length as the old one. For example, 3 old parts give a
		// 3-element array filled by the loop.
		item.jobParts = new NewJobPartsWrapper[inventoryItem.jobParts.Length];
		for (int i = 0; i < inventoryItem.jobParts.Length; i++)
		{
			item.jobParts[i] = new NewJobPartsWrapper();
			item.jobParts[i].type = inventoryItem.jobParts[i].type;
			item.jobParts[i].subtype = inventoryItem.jobParts[i].subtype;
			item.jobParts[i].partsCount = inventoryItem.jobParts[i].partsCount;
			item.jobParts[i].partList = inventoryItem.jobParts[i].partList;
			item.jobParts[i].desc = inventoryItem.jobParts[i].desc;
			item.jobParts[i].easyMode = inventoryItem.jobParts[i].easyMode;
			// The underscore fields (_done, _partdone, _partfound, _name) are carried over along
			// with the public ones.
			item.jobParts[i]._done = inventoryItem.jobParts[i]._done;
			item.jobParts[i]._partdone = inventoryItem.jobParts[i]._partdone;
			item.jobParts[i]._partfound = inventoryItem.jobParts[i]._partfound;
			item.jobParts[i]._name = inventoryItem.jobParts[i]._name;
		}
		// The source job's parts array stays referenced by the old object, while the new job holds
		// only new part objects.
		return item;
	}
    /// <summary>
    /// Returns true only when the file exists, its text is not null or empty, and the text is not
    /// exactly "-".
    /// </summary>
    public static bool Exists(string path){
		// The ".dat" ending is added here, so callers pass the name without it. For example,
		// Exists("GlobalData") checks persistentDataPath + "/GlobalData.dat".
		path = Application.persistentDataPath + "/" + path + ".dat";
		var isExists = System.IO.File.Exists(path);
		if (isExists)
		{
			// Runs only when the file exists, and reads the whole file to check it has content.
			isExists = !string.IsNullOrEmpty(Helper.ReadAllText(path));
		}
		if (isExists)
		{
			// Reads the file a second time to compare against "-". A file holding just "-" counts
			// as not existing.
			isExists = Helper.ReadAllText(path)!="-";
		}
		
		return isExists;
	}

}
