using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Free places anywhere in the game. The garage has GameSettings.MaxCarsAmountInGarage slots,
/// saved as #CarLoader1, #CarLoader2...; a slot is taken when its loader (in the garage) or its
/// save (elsewhere) holds a car, or while it is reserved for a car being moved in. The parking has
/// 12 places a floor, saved as #ParkingLvl1CarLoader&lt;floor*12+place&gt;, "-" for a free one.
/// </summary>
public static class CarPlaceManager
{
	private static HashSet<int> reserved = new HashSet<int>();

	private static bool GarageSlotIsFree(int index)
	{
		string saveName = "#CarLoader" + (index + 1);
		if (reserved.Contains(index))
		{
			return false;
		}
		CarLoader carLoader = Object.FindObjectsOfType<CarLoader>().FirstOrDefault(c => c.GetSaveName() == saveName);
		string car = carLoader ? carLoader.carToLoad : new NewCarData().Load(ProfileManager.Get().GetSelectedProfile(), saveName + ".dat").carToLoad;
		return string.IsNullOrEmpty(car);
	}

	public static int GetAmountOfFreePlacesInGarage()
	{
		return Enumerable.Range(0, GameSettings.MaxCarsAmountInGarage).Count(GarageSlotIsFree);
	}

	/// <summary>
	/// Reserves the first free garage slot and gives its index, or -1.
	/// </summary>
	public static int GetFreeCarLoaderIndexWithReservation()
	{
		for (int i = 0; i < GameSettings.MaxCarsAmountInGarage; i++)
		{
			if (GarageSlotIsFree(i))
			{
				reserved.Add(i);
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Ends the reservation once the car's save is written.
	/// </summary>
	public static void SetFreeGarageIndex(int index)
	{
		reserved.Remove(index);
	}

	/// <summary>
	/// Holds or frees the garage slot of this loader.
	/// </summary>
	public static void SetPlaceIsOccuped(CarLoader carLoader, bool occupied)
	{
		for (int i = 0; i < GameSettings.MaxCarsAmountInGarage; i++)
		{
			if (carLoader.GetSaveName() == "#CarLoader" + (i + 1))
			{
				if (occupied)
				{
					reserved.Add(i);
				}
				else
				{
					reserved.Remove(i);
				}
			}
		}
	}

	/// <summary>
	/// The save name of the parking place, or an empty string when no car is there.
	/// </summary>
	public static string GetParkingSave(int place)
	{
		string saveName = "#ParkingLvl1CarLoader" + place;
		return NewSaveSystem.Exists("profile" + ProfileManager.Get().GetSelectedProfile() + "/" + saveName) ? saveName : string.Empty;
	}

	/// <summary>
	/// The first free place of the floors bought so far, or an empty string.
	/// </summary>
	public static string GetParkingFreeCarLoaderSaveName()
	{
		for (int i = 0; i < GlobalData.GetMaxParkingPlacesAmount(); i++)
		{
			if (string.IsNullOrEmpty(GetParkingSave(i)))
			{
				return "#ParkingLvl1CarLoader" + i;
			}
		}
		return string.Empty;
	}

	public static bool ParkingIsFull()
	{
		return string.IsNullOrEmpty(GetParkingFreeCarLoaderSaveName());
	}

	public static int GetParkingStoredCarsAmount(int floor)
	{
		return Enumerable.Range(floor * 12, 12).Count(i => !string.IsNullOrEmpty(GetParkingSave(i)));
	}

	public static List<ParkingCarInfo> GetCarsInfoFromFloor(int floor)
	{
		List<ParkingCarInfo> info = new List<ParkingCarInfo>();
		for (int i = floor * 12; i < floor * 12 + 12; i++)
		{
			ParkingCarInfo car = new ParkingCarInfo();
			string saveName = GetParkingSave(i);
			if (!string.IsNullOrEmpty(saveName))
			{
				NewCarData data = new NewCarData().Load(ProfileManager.Get().GetSelectedProfile(), saveName + ".dat");
				string engine = string.IsNullOrEmpty(data.engineSwap) ? Singleton<CarBundleLoader>.Instance.GetCarEngine(data.carToLoad, data.configVersion) : data.engineSwap;
				car.CarName = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(data.carToLoad, data.configVersion);
				car.EngineName = Localization.Instance.Get("!" + engine);
				car.CarColor = data.GetColor();
			}
			info.Add(car);
		}
		return info;
	}
}
