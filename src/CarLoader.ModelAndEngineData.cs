/*
 * Builds a loaded car's scene objects and exposes its wheel, placement and engine figures.
 * LoadAndPrepareModel is a coroutine that waits for the asset-bundle model, adds a shrunken box
 * collider, and turns a fixed list of named model children into carParts, reading the bodyconfig
 * INI for tuning; it sets modelLoaded only at its end or on an empty model name.
 * SetUnmountWithCarParts and SetBlockedBy reread the same INI to link parts to each other, so they
 * need model, root and carParts filled first. PlaceAtPosition uses the wheel-radius helpers to
 * seat the root on its ground place and tilt it. The rest are accessors for gearbox, gauge and
 * engine values, where "stock" values come from GameInventory and current ones from fields with
 * setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using INI;
using OrbCreationExtensions;
using UnityEngine;

public partial class CarLoader : MonoBehaviour
{
	/// <summary>
	/// Returns the smallest of the four wheel radii by finding the first entry that is less than or
	/// equal to all four. If any radius is NaN every comparison against it fails, no entry
	/// qualifies, and the fallback of 1 is returned.
	/// </summary>
	public float GetSmallerWheelRadius()
	{
		float[] array = new float[4] { GetWheelRadius(0), GetWheelRadius(1), GetWheelRadius(2), GetWheelRadius(3) };
		for (int i = 0; i < 4; i++)
		{
			if (array[i] <= array[0] && array[i] <= array[1] && array[i] <= array[2] && array[i] <= array[3])
			{
				return array[i];
			}
		}
		return 1f;
	}

	/// <summary>
	/// Takes the larger of wheel indices 0 and 1; ties return index 0's value. GetRearWheelRadius
	/// does the same for indices 2 and 3.
	/// </summary>
	public float GetFrontWheelRadius()
	{
		float[] array = new float[2] { GetWheelRadius(0), GetWheelRadius(1) };
		if (array[0] >= array[1])
		{
			return array[0];
		}
		return array[1];
	}

	public float GetRearWheelRadius()
	{
		float[] array = new float[2] { GetWheelRadius(2), GetWheelRadius(3) };
		if (array[0] >= array[1])
		{
			return array[0];
		}
		return array[1];
	}

	/// <summary>
	/// Scales a base of 16 by the front or rear scale and rounds. For example a rear scale of 1.1
	/// gives 17.6, rounded to 18; a scale of 1 gives 16. Mathf.RoundToInt rounds exact halves to
	/// the even integer.
	/// </summary>
	public int GetMinRimSize(bool isFront)
	{
		return Mathf.RoundToInt(16f * ((!isFront) ? s_scaleRear : s_scaleFront));
	}

	/// <summary>
	/// Passes Helper.Angle two points: the rear and front right wheels' world heights minus their
	/// axle's radius, each paired with a fixed horizontal offset. PlaceAtPosition rotates the root
	/// by the result when no lifter is attached.
	/// </summary>
	public float GetAngleOfSuspension()
	{
		Vector3 position = w_rearRightWheel_h.transform.position;
		Vector3 position2 = w_frontRightWheel_h.transform.position;
		return Helper.Angle(-1.236f, position.y - GetRearWheelRadius(), 1.51f, position2.y - GetFrontWheelRadius());
	}

	/// <summary>
	/// World point directly below the rear right wheel handle by the rear radius; PlaceAtPosition
	/// uses it as the pivot for the suspension tilt.
	/// </summary>
	public Vector3 GetRearWheelPoint()
	{
		return GetWheelRRHandle().transform.position - new Vector3(0f, GetRearWheelRadius(), 0f);
	}

	/// <summary>
	/// Does nothing after a fatal exception, before root exists, or when no car name is set.
	/// </summary>
	public void PlaceAtPosition()
	{
		if (isFatalException || root == null || carToLoad == string.Empty)
		{
			return;
		}
		// Only in the garage scene is a free place claimed automatically; in other scenes
		// groundPosition must already be assigned, or the method returns.
		if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Garage && groundPosition == null)
		{
			groundPosition = CarLoaderPlaces.Get().GetFreePlace();
		}
		if (groundPosition == null)
		{
			return;
		}
		// The dyno place is positioned by DynoManager instead of the transform math below, though
		// lifter connection or tilt still runs afterwards.
		if ((bool)CarLoaderPlaces.Get() && CarLoaderPlaces.Get().GetCarLoaderForPlace(CarPlace.Dyno) == this)
		{
			DynoManager.Get().SetCarInDyno();
		}
		else
		{
			root.transform.position = new Vector3(0f, 0f, 0f);
			root.transform.position = groundPosition.transform.position;
			root.transform.rotation = groundPosition.transform.rotation;
			root.transform.eulerAngles += groundRotation;
			// Lowers the root so the car rests on the place: ground y plus rear radius minus
			// s_heightRear minus a small 0.005 gap. For example ground 0, radius 0.33 and
			// s_heightRear 0.1 give y = 0.225.
			root.transform.position = root.transform.position.SetY(groundPosition.transform.position.y + GetRearWheelRadius() - s_heightRear - 0.005f);
		}
		// A place with a CarLifter takes the car over through ConnectCar; otherwise the body is
		// tilted about the rear wheel contact point so the front wheels line up with the
		// suspension angle.
		lifter = groundPosition.GetComponent<CarLifter>();
		if ((bool)lifter)
		{
			lifter.ConnectCar(this);
		}
		else
		{
			float angle = GetAngleOfSuspension();
			root.transform.RotateAround(GetRearWheelPoint(), root.transform.right, angle);
		}
	}

	/// <summary>
	/// Enables or disables every InteractiveObject under root; GetComponentsInChildren without
	/// arguments skips inactive GameObjects, so components on them are left unchanged.
	/// </summary>
	public void SwitchIOs(bool b)
	{
		if ((bool)root)
		{
			InteractiveObject[] componentsInChildren = root.GetComponentsInChildren<InteractiveObject>();
			foreach (InteractiveObject interactiveObject in componentsInChildren)
			{
				interactiveObject.enabled = b;
			}
		}
	}

	/// <summary>
	/// Removes the MeshCollider from the cover child of each headlight part, if both the part
	/// handle and the cover child exist.
	/// </summary>
	public void DisableTaillightCover()
	{
		carPart carPart = GetCarPart("headlight_left");
		carPart carPart2 = GetCarPart("headlight_right");
		Transform transform = null;
		if (carPart != null && (bool)carPart.handle)
		{
			transform = carPart.handle.transform.Find("cover_headlight_left");
			if ((bool)transform)
			{
				MeshCollider component = transform.GetComponent<MeshCollider>();
				if ((bool)component)
				{
					UnityEngine.Object.Destroy(component);
				}
			}
		}
		if (carPart2 != null && (bool)carPart2.handle)
		{
			transform = carPart2.handle.transform.Find("cover_headlight_right");
			if ((bool)transform)
			{
				MeshCollider rightCoverCollider = transform.GetComponent<MeshCollider>();
				if ((bool)rightCoverCollider)
				{
					UnityEngine.Object.Destroy(rightCoverCollider);
				}
			}
		}
	}

	/// <summary>
	/// Reads each part's "unmount_with" key from the section named after its handle and records the
	/// listed names in mountUnmountWith. Needs model, root and carParts already set; the file name
	/// gains ConfigVersion as a suffix unless it is 0, e.g. version 2 reads bodyconfig2.txt.
	/// </summary>
	protected void SetUnmountWithCarParts()
	{
		string pathForTextFile = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt", carToLoad + ".cms");
		if (pathForTextFile.Equals(string.Empty) || !File.Exists(pathForTextFile))
		{
			UnityEngine.Debug.LogWarning("Problem z zaladowaniem bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt");
			return;
		}
		INIContent iNIContent = INIFile.Read(pathForTextFile);
		foreach (carPart carPart in carParts)
		{
			if (!carPart.handle)
			{
				continue;
			}
			string @string = iNIContent.GetString(carPart.handle.name, "unmount_with", string.Empty);
			if (string.IsNullOrEmpty(@string))
			{
				continue;
			}
			// Comma-separated names are trimmed, so "a, b" yields "a" and "b"; an empty entry from
			// a trailing comma is kept and then dropped below if no child has that name.
			string[] unmountWithNames = @string.Split(',').Select((string p) => p.Trim()).ToArray();
			foreach (string text in unmountWithNames)
			{
				// A name is recorded only if it resolves under model or, failing that, under root;
				// unknown names are silently ignored.
				Transform transform = model.transform.Find(text);
				if (!transform)
				{
					transform = root.transform.Find(text);
				}
				if ((bool)transform)
				{
					carPart.mountUnmountWith.Add(text);
				}
			}
		}
	}

	/// <summary>
	/// Adds the names from each part's "blockedby" key to that part's InteractiveObject. Parts
	/// without an InteractiveObject are skipped, so this only takes effect after
	/// LoadAndPrepareModel has added them with addInteractiveObject set.
	/// </summary>
	public void SetBlockedBy()
	{
		string pathForTextFile = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt", carToLoad + ".cms");
		if (pathForTextFile.Equals(string.Empty) || !File.Exists(pathForTextFile))
		{
			UnityEngine.Debug.LogWarning("Problem z zaladowaniem bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt");
			return;
		}
		INIContent iNIContent = INIFile.Read(pathForTextFile);
		foreach (carPart carPart in carParts)
		{
			if (!carPart.handle)
			{
				continue;
			}
			string @string = iNIContent.GetString(carPart.handle.name, "blockedby", string.Empty);
			if (!string.IsNullOrEmpty(@string))
			{
				string[] blockedByNames = @string.Split(',').Select((string p) => p.Trim()).ToArray();
				foreach (string text in blockedByNames)
				{
					if ((bool)carPart.handle.GetComponent<InteractiveObject>())
					{
						carPart.handle.GetComponent<InteractiveObject>().AddToBlockedBy(text);
						UnityEngine.Debug.Log("Set " + carPart.handle.name + " blocked by " + text);
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes the transform's MeshCollider convex; a null transform or one without a MeshCollider is
	/// left alone.
	/// </summary>
	public void EnableConvex(Transform t, bool inflateMesh)
	{
		if (t == null)
		{
			return;
		}
		MeshCollider component = t.GetComponent<MeshCollider>();
		if ((bool)component)
		{
			component.convex = true;
			// inflateMesh is only ever switched on here; passing false leaves the collider's
			// current setting unchanged.
			if (inflateMesh)
			{
				component.inflateMesh = inflateMesh;
			}
		}
	}

	/// <summary>
	/// Adds the named model child as a carPart unless the INI's "tuning" key for that section says
	/// otherwise. With no INI, or an empty key, the part is added as is.
	/// </summary>
	private void AddPartIfShould(INIContent ini, string partName)
	{
		if (ini == null)
		{
			carParts.Add(new carPart(model.transform.Find(partName).gameObject));
			return;
		}
		string @string = ini.GetString(partName, "tuning", string.Empty);
		if (@string == string.Empty)
		{
			carParts.Add(new carPart(model.transform.Find(partName).gameObject));
		}
		else if (@string == "EMPTY")
		{
			// "EMPTY" destroys the child and adds no carPart, so unlike a missing part no
			// placeholder entry is appended. Object.Destroy takes effect at the end of the frame,
			// so later Find calls in this frame still see the child.
			UnityEngine.Object.Destroy(model.transform.Find(partName).gameObject);
		}
		else
		{
			// Any other tuning value keeps the part and hands the value to TunePart after the part
			// is in carParts.
			carParts.Add(new carPart(model.transform.Find(partName).gameObject));
			TunePart(partName, @string);
		}
	}

	/// <summary>
	/// Coroutine: callers wait for modelLoaded. If root cannot be found after the bundle load, it
	/// stops with modelLoaded still false.
	/// </summary>
	public IEnumerator LoadAndPrepareModel()
	{
		modelLoaded = false;
		if (string.IsNullOrEmpty(m_model))
		{
			UnityEngine.Debug.LogWarning(m_model + " m_model jest pusty, mozliwy brak configu");
			modelLoaded = true;
			yield break;
		}
		// Waits for the bundle loader's coroutine, then finds the spawned object by its global
		// name carToLoad + ".cms" and renames it to carToLoad.
		yield return Singleton<CarBundleLoader>.Instance.GetCarFromAssetBundle(carToLoad + ".cms", m_model);
		root = GameObject.Find(carToLoad + ".cms");
		if (root == null)
		{
			UnityEngine.Debug.LogWarning("Problem z zaladowaniem modelu " + carToLoad);
			yield break;
		}
		root.name = carToLoad;
		// Expects the bundle's model as a child named "model(Clone)"; parts are later looked up
		// relative to it.
		model = root.transform.Find("model(Clone)").gameObject;
		model.gameObject.SetLayerRecursively("Car");
		model.transform.eulerAngles = m_rotation;
		CarHelper.GenerateShadowMeshForCar(model, true);
		GameObject gameObject = new GameObject();
		gameObject.name = "Collider";
		gameObject.transform.parent = root.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		Vector3 size = model.GetWorldBounds().size;
		// Shrinks the box collider to 95% of the model's world bounds on each axis; a bounds size
		// of (4.5, 1.4, 1.8) gives (4.275, 1.33, 1.71).
		boxCollider.size = size - new Vector3(size.x * 0.05f, size.y * 0.05f, size.z * 0.05f);
		// Shifts the collider by the offset between the bounds center and its current world
		// position so the box centers on the model.
		gameObject.transform.localPosition += model.GetWorldBounds().center - gameObject.transform.position;
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.gameObject.layer = 2;
		bool canLoadConfig = true;
		// A missing bodyconfig leaves ini null, so every part found below is added without tuning.
		string filePath = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt", carToLoad + ".cms");
		if (filePath.Equals(string.Empty) || !File.Exists(filePath))
		{
			canLoadConfig = false;
			UnityEngine.Debug.LogWarning("Problem z zaladowaniem bodyconfig" + ((ConfigVersion == 0) ? string.Empty : ConfigVersion.ToString()) + ".txt");
		}
		INIContent ini = null;
		if (canLoadConfig)
		{
			ini = INIFile.Read(filePath);
		}
		// For most names a missing child still appends an empty carPart, so those names contribute
		// one entry to carParts either way, except when the INI sets "EMPTY".
		if ((bool)model.transform.Find("hood"))
		{
			AddPartIfShould(ini, "hood");
		}
		else
		{
			carParts.Add(new carPart());
		}
		// Clamshells, engine_cover, LicensePlateFront, mirrors and the door windows are added only
		// when present, with no placeholder.
		if ((bool)model.transform.Find("clamshell_front"))
		{
			AddPartIfShould(ini, "clamshell_front");
		}
		if ((bool)model.transform.Find("clamshell_rear"))
		{
			AddPartIfShould(ini, "clamshell_rear");
		}
		if ((bool)model.transform.Find("front_end"))
		{
			AddPartIfShould(ini, "front_end");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("door_front_left"))
		{
			AddPartIfShould(ini, "door_front_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("door_front_right"))
		{
			AddPartIfShould(ini, "door_front_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("door_rear_left"))
		{
			AddPartIfShould(ini, "door_rear_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("door_rear_right"))
		{
			AddPartIfShould(ini, "door_rear_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("trunk"))
		{
			AddPartIfShould(ini, "trunk");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("engine_cover"))
		{
			AddPartIfShould(ini, "engine_cover");
		}
		if ((bool)model.transform.Find("fender_front_left"))
		{
			AddPartIfShould(ini, "fender_front_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("fender_front_right"))
		{
			AddPartIfShould(ini, "fender_front_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("bumper_front"))
		{
			AddPartIfShould(ini, "bumper_front");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("bumper_rear"))
		{
			AddPartIfShould(ini, "bumper_rear");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("headlight_left"))
		{
			AddPartIfShould(ini, "headlight_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("headlight_right"))
		{
			AddPartIfShould(ini, "headlight_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("taillight_left"))
		{
			AddPartIfShould(ini, "taillight_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("taillight_right"))
		{
			AddPartIfShould(ini, "taillight_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("taillight_left_trunk"))
		{
			AddPartIfShould(ini, "taillight_left_trunk");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("taillight_right_trunk"))
		{
			AddPartIfShould(ini, "taillight_right_trunk");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("body"))
		{
			AddPartIfShould(ini, "body");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("details"))
		{
			AddPartIfShould(ini, "details");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("fender_rear_left"))
		{
			AddPartIfShould(ini, "fender_rear_left");
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("fender_rear_right"))
		{
			AddPartIfShould(ini, "fender_rear_right");
		}
		else
		{
			carParts.Add(new carPart());
		}
		// Window colliders are made convex with inflateMesh after the part is added.
		if ((bool)model.transform.Find("window_front"))
		{
			AddPartIfShould(ini, "window_front");
			EnableConvex(model.transform.Find("window_front"), true);
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("window_body_right_1"))
		{
			AddPartIfShould(ini, "window_body_right_1");
			EnableConvex(model.transform.Find("window_body_right_1"), true);
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("window_body_left_1"))
		{
			AddPartIfShould(ini, "window_body_left_1");
			EnableConvex(model.transform.Find("window_body_left_1"), true);
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("window_back"))
		{
			AddPartIfShould(ini, "window_back");
			EnableConvex(model.transform.Find("window_back"), true);
		}
		else
		{
			carParts.Add(new carPart());
		}
		if ((bool)model.transform.Find("window_trunk"))
		{
			AddPartIfShould(ini, "window_trunk");
			EnableConvex(model.transform.Find("window_trunk"), true);
		}
		else
		{
			carParts.Add(new carPart());
		}
		// The front plate is added directly, bypassing the INI tuning check.
		if ((bool)model.transform.Find("LicensePlateFront"))
		{
			carParts.Add(new carPart(model.transform.Find("LicensePlateFront").gameObject));
		}
		if ((bool)model.transform.Find("window_door_front_left"))
		{
			AddPartIfShould(ini, "window_door_front_left");
			EnableConvex(model.transform.Find("window_door_front_left"), true);
		}
		if ((bool)model.transform.Find("mirror_left"))
		{
			AddPartIfShould(ini, "mirror_left");
		}
		if ((bool)model.transform.Find("window_door_front_right"))
		{
			AddPartIfShould(ini, "window_door_front_right");
			EnableConvex(model.transform.Find("window_door_front_right"), true);
		}
		if ((bool)model.transform.Find("mirror_right"))
		{
			AddPartIfShould(ini, "mirror_right");
		}
		if ((bool)model.transform.Find("window_door_rear_left"))
		{
			AddPartIfShould(ini, "window_door_rear_left");
			EnableConvex(model.transform.Find("window_door_rear_left"), true);
		}
		if ((bool)model.transform.Find("window_door_rear_right"))
		{
			AddPartIfShould(ini, "window_door_rear_right");
			EnableConvex(model.transform.Find("window_door_rear_right"), true);
		}
		// Gives each part with a live handle an InteractiveObject whose type is "#" plus the
		// handle name.
		if (addInteractiveObject)
		{
			foreach (carPart carPart in carParts)
			{
				if (carPart == null)
				{
					continue;
				}
				if ((bool)carPart.handle)
				{
					InteractiveObject interactiveObject = carPart.handle.AddComponent<InteractiveObject>();
					// body and details are marked as dummy interactive objects.
					if (carPart.handle.name == "body" || carPart.handle.name == "details")
					{
						interactiveObject.SetDummyIO(true);
					}
					interactiveObject.type = "#" + carPart.handle.name;
					// Names already in mountUnmountWith also get an InteractiveObject on the
					// matching part's handle; this covers only names recorded before this loop
					// runs.
					foreach (string item in carPart.mountUnmountWith)
					{
						carPart carPart2 = GetCarPart(item);
						if (carPart2 != null && (bool)carPart2.handle)
						{
							interactiveObject = carPart2.handle.AddComponent<InteractiveObject>();
							interactiveObject.type = "#" + carPart2.handle.name;
						}
					}
				}
			}
		}
		// Runs after all parts exist so the headlight covers can be found.
		DisableTaillightCover();
		modelLoaded = true;
	}

	/// <summary>
	/// Plain accessors for gearbox, mass, drag and gauge settings stored in the o_ fields.
	/// </summary>
	public string GetTransmissionType()
	{
		return o_transmissionType;
	}

	public int GetGearsCount()
	{
		return o_gears;
	}

	public float GetFinalRatio()
	{
		return o_finalDriveRatio;
	}

	public float GetWeight()
	{
		return o_weight;
	}

	public float GetCX()
	{
		return o_cx;
	}

	public float GetSpeedoFactor()
	{
		return o_speedoFactor;
	}

	public float GetSpeedoAngle()
	{
		return o_speedoAngle;
	}

	public float GetRPMFactor()
	{
		return o_rpmFactor;
	}

	public float GetRPMAngle()
	{
		return o_rpmAngle;
	}

	public float GetSuspTravel()
	{
		return o_suspTravel;
	}

	public float GetDoorAngle()
	{
		return o_doorAngle;
	}

	public float GetLifterArmsAngle()
	{
		return o_lifterArmsAngle;
	}

	public float GetLifterArmsRise()
	{
		return o_lifterArmsRise;
	}

	/// <summary>
	/// Engine sound, OBD block and turbo sound are looked up in GameInventory by the engine
	/// handle's name, so e_engine_h must be set.
	/// </summary>
	public string GetEngineSound()
	{
		return GameInventory.Get().GetEngineDataString(e_engine_h.name, "engineSound");
	}

	/// <summary>
	/// Also stores the looked-up flag in l_blockOBD on every call.
	/// </summary>
	public bool GetBlockOBD()
	{
		l_blockOBD = GameInventory.Get().GetEngineDataBool(e_engine_h.name, "blockOBD");
		return l_blockOBD;
	}

	public bool GetTurboSound()
	{
		return GameInventory.Get().GetEngineDataBool(e_engine_h.name, "turboSound");
	}

	/// <summary>
	/// Generic lookup used by every GetStock method below; the Get methods above return the
	/// current, settable fields instead.
	/// </summary>
	public float GetEngineData(string key)
	{
		return GameInventory.Get().GetEngineData(e_engine_h.name, key);
	}

	public float GetIdleRpm()
	{
		return idleRpm;
	}

	public float GetIdleRpmTorque()
	{
		return idleRpmTorque;
	}

	public float GetIdleRpmCurveBias()
	{
		return idleRpmCurveBias;
	}

	public float GetPeakRpm()
	{
		return peakRpm;
	}

	public float GetPeakRpmTorque()
	{
		return peakRpmTorque;
	}

	public float GetPeakRpmCurveBias()
	{
		return peakRpmCurveBias;
	}

	public float GetMaxRpm()
	{
		return maxRpm;
	}

	public float GetInertia()
	{
		return inertia;
	}

	public float GetFrictionTorque()
	{
		return engineFrictionTorque;
	}

	public float GetRotationalFriction()
	{
		return engineFrictionRotational;
	}

	public float GetViscousFriction()
	{
		return engineFrictionViscous;
	}

	public float GetRpmLimiterMax()
	{
		return limiterTriggerRpm;
	}

	public float GetStockIdleRpm()
	{
		return GetEngineData("idleRpm");
	}

	/// <summary>
	/// Stock torque is scaled by e_scale / scaleDiv; torque 300 with e_scale 1.2 and scaleDiv 1
	/// gives 360. A scaleDiv of 0 gives infinity, or NaN if e_scale is also 0.
	/// </summary>
	public float GetStockIdleRpmTorque()
	{
		return GetEngineData("idleRpmTorque") * (e_scale / GetEngineData("scaleDiv"));
	}

	public float GetStockIdleRpmCurveBias()
	{
		return GetEngineData("idleRpmCurveBias");
	}

	public float GetStockPeakRpm()
	{
		return GetEngineData("peakRpm");
	}

	public float GetStockPeakRpmTorque()
	{
		return GetEngineData("peakRpmTorque") * (e_scale / GetEngineData("scaleDiv"));
	}

	public float GetStockPeakRpmCurveBias()
	{
		return GetEngineData("peakRpmCurveBias");
	}

	public float GetStockMaxRpm()
	{
		return GetEngineData("maxRpm");
	}

	public float GetStockInertia()
	{
		return GetEngineData("inertia");
	}

	public float GetStockFrictionTorque()
	{
		return GetEngineData("engineFrictionTorque");
	}

	public float GetStockRotationalFriction()
	{
		return GetEngineData("engineFrictionRotational");
	}

	public float GetStockViscousFriction()
	{
		return GetEngineData("engineFrictionViscous");
	}

	public float GetStockRpmLimiterMax()
	{
		return GetEngineData("limiterTriggerRpm");
	}

	/// <summary>
	/// Setters overwrite only the current values; stock values keep coming from GameInventory.
	/// </summary>
	public void SetIdleRpm(float f)
	{
		idleRpm = f;
	}

	public void SetIdleRpmTorque(float f)
	{
		idleRpmTorque = f;
	}

	public void SetIdleRpmCurveBias(float f)
	{
		idleRpmCurveBias = f;
	}

	public void SetPeakRpm(float f)
	{
		peakRpm = f;
	}

	public void SetPeakRpmTorque(float f)
	{
		peakRpmTorque = f;
	}

	public void SetPeakRpmCurveBias(float f)
	{
		peakRpmCurveBias = f;
	}

	public void SetMaxRpm(float f)
	{
		maxRpm = f;
	}

	public void SetInertia(float f)
	{
		inertia = f;
	}

	public void SetFrictionTorque(float f)
	{
		engineFrictionTorque = f;
	}

	public void SetRotationalFriction(float f)
	{
		engineFrictionRotational = f;
	}

	public void SetViscousFriction(float f)
	{
		engineFrictionViscous = f;
	}

	public void SetRpmLimiterMax(float f)
	{
		limiterTriggerRpm = f;
	}

	/// <summary>
	/// Sums Helper.GetPrice over mounted engine parts whose item SpecialGroup is 0; returns 0 when
	/// Inventory.Get() is not available.
	/// </summary>
	public int CalcEngineValue()
	{
		PartScript[] componentsInChildren = e_engine_h.GetComponentsInChildren<PartScript>();
		int num = 0;
		foreach (PartScript partScript in componentsInChildren)
		{
			// GetComponentsInChildren skips inactive objects, so parts on inactive children are
			// not priced.
			if ((bool)Inventory.Get() && !partScript.IsUnmounted() && GameInventory.Get().GetItemProperty(partScript.GetID()).SpecialGroup == 0)
			{
				num += Helper.GetPrice(partScript);
			}
		}
		return num;
	}

	/// <summary>
	/// Sums a tuning value over all mounted parts under root with SpecialGroup 0; returns 0 without
	/// root and also when GameInventory is missing.
	/// </summary>
	public float CalcTuningValue()
	{
		if (root == null)
		{
			return 0f;
		}
		PartScript[] componentsInChildren = root.GetComponentsInChildren<PartScript>();
		float num = 0f;
		if ((bool)GameInventory.Get())
		{
			foreach (PartScript partScript in componentsInChildren)
			{
				if (!partScript.IsUnmounted() && GameInventory.Get().GetItemProperty(partScript.GetID()).SpecialGroup == 0)
				{
					// The tuning property is looked up by the tuned ID while the item property
					// uses the plain ID; Power is combined with the part's condition and quality
					// by Helper.GetTuningValue.
					num += Helper.GetTuningValue(GameInventory.Get().GetTuningProperty(partScript.GetIDWithTuned()).Power, partScript.GetCondition(), partScript.GetQuality());
				}
			}
		}
		UnityEngine.Debug.Log("Calced engine tuning:" + num.ToString("F2"));
		return num;
	}
}
