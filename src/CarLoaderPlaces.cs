using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The garage's car loaders and places (places in CarPlace order; a lifter place carries its
/// CarLifter). A loader stands on a place when its groundPosition is that place and it holds a
/// car. Which place each loader had is saved in carloaderdata.dat, by loader index.
/// </summary>
public class CarLoaderPlaces : MonoBehaviour
{
	public CarLoader[] carLoaders = new CarLoader[0];
	public Transform[] places = new Transform[0];

	private static CarLoaderPlaces m_instance;

	public static CarLoaderPlaces Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<CarLoaderPlaces>();
		}
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
	}

	public void DisableLoadOnStartOnAllCarLoaders()
	{
		foreach (CarLoader carLoader in carLoaders)
		{
			carLoader.loadOnStart = false;
		}
	}

	/// <summary>
	/// Lowers every lifter that holds no car.
	/// </summary>
	public void PrepareWithoutLoad()
	{
		for (int i = 0; i < places.Length; i++)
		{
			CarLifter lifter = places[i] ? places[i].GetComponent<CarLifter>() : null;
			if (lifter && !GetOccupied((CarPlace)i))
			{
				lifter.DisconnectCar();
				lifter.InstantSet(0);
			}
		}
	}

	public CarLoader GetCarLoaderForPlace(CarPlace place)
	{
		int i = (int)place;
		if (i >= places.Length || !places[i])
		{
			return null;
		}
		return carLoaders.FirstOrDefault(c => c && c.groundPosition == places[i] && !string.IsNullOrEmpty(c.carToLoad));
	}

	public bool GetOccupied(CarPlace place)
	{
		return GetCarLoaderForPlace(place) != null;
	}

	/// <summary>
	/// Puts the car on a new place; a lifter left behind goes down.
	/// </summary>
	public void ChangeGroundPosition(CarLoader carLoader, int oldPlace, CarPlace newPlace)
	{
		CarLifter oldLifter = (oldPlace >= 0 && oldPlace < places.Length && oldPlace != (int)newPlace) ? places[oldPlace].GetComponent<CarLifter>() : null;
		if (oldLifter)
		{
			oldLifter.InstantSet(0);
		}
		carLoader.groundPosition = places[(int)newPlace];
		carLoader.SetupLoadPlace((int)newPlace);
		carLoader.PlaceAtPosition();
	}

	/// <summary>
	/// The first free entrance or lifter that the garage level opens (garage_upgrade: 2 for the
	/// second entrance and lifter, 3 for the third lifter), or null.
	/// </summary>
	public Transform GetFreePlace()
	{
		float level = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade");
		CarPlace[] order = { CarPlace.Entrance1, CarPlace.CarLifter1, CarPlace.Entrance2, CarPlace.CarLifter2, CarPlace.CarLifter3 };
		float[] needed = { 0f, 0f, 2f, 2f, 3f };
		for (int i = 0; i < order.Length; i++)
		{
			if (level >= needed[i] && (int)order[i] < places.Length && places[(int)order[i]] && !GetOccupied(order[i]))
			{
				return places[(int)order[i]];
			}
		}
		return null;
	}

	/// <summary>
	/// A loader without a car, given the first free place, for a new car to be loaded into; null
	/// when every loader holds a car.
	/// </summary>
	public CarLoader GetPlaceForLoadCar()
	{
		CarLoader carLoader = carLoaders.FirstOrDefault(c => c && string.IsNullOrEmpty(c.carToLoad));
		Transform place = GetFreePlace();
		if (carLoader && place)
		{
			carLoader.groundPosition = place;
			carLoader.SetupLoadPlace(Array.IndexOf(places, place));
		}
		return carLoader;
	}

	public bool GarageIsFull()
	{
		return !carLoaders.Any(c => c && string.IsNullOrEmpty(c.carToLoad)) || GetFreePlace() == null;
	}

	public int GetCarLoaderId(CarLoader carLoader)
	{
		return Array.IndexOf(carLoaders, carLoader);
	}

	public CarLoader GetCarLoaderByIndex(int index)
	{
		return (index >= 0 && index < carLoaders.Length) ? carLoaders[index] : null;
	}

	/// <summary>
	/// Loaders left without a car give up their place.
	/// </summary>
	public void RemoveUnusedPositionsFromCarLoaders()
	{
		foreach (CarLoader carLoader in carLoaders)
		{
			if (string.IsNullOrEmpty(carLoader.carToLoad) || carLoader.GetRoot() == null)
			{
				carLoader.groundPosition = null;
				carLoader.SetupLoadPlace(-1);
			}
		}
	}

	public void Save()
	{
		NewCarLoaderData data = new NewCarLoaderData();
		data.position = Enumerable.Repeat(-1, Mathf.Max(8, carLoaders.Length)).ToArray();
		data.specialState = new int[data.position.Length];
		for (int i = 0; i < carLoaders.Length; i++)
		{
			data.position[i] = string.IsNullOrEmpty(carLoaders[i].carToLoad) ? -1 : carLoaders[i].GetPlaceNo();
			data.specialState[i] = carLoaders[i].specialState;
		}
		data.Save(ProfileManager.Get().GetSelectedProfile());
	}

	/// <summary>
	/// Gives each loader its saved place and state; the cars go there as they load.
	/// </summary>
	public void Load()
	{
		NewCarLoaderData data = new NewCarLoaderData().Load(ProfileManager.Get().GetSelectedProfile());
		for (int i = 0; i < carLoaders.Length && i < data.position.Length; i++)
		{
			int place = data.position[i];
			carLoaders[i].SetupLoadPlace(place);
			carLoaders[i].ChangeState(data.specialState[i]);
			carLoaders[i].groundPosition = (place >= 0 && place < places.Length) ? places[place] : null;
		}
	}
}
