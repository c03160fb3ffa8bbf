/*
 * Runs the checks a car in the garage must pass, reads per-car config values, and applies repair
 * and inspection tools to the loaded car. CheckCarPartsBolts and CheckIfHaveBody stop at the first
 * failing part and store its ID or localized name in fields, so callers read those fields only
 * after a false result. CheckScam compares the current average condition of parts outside a job
 * with the value stored on the job. The three ini readers resolve the same config path and re-read
 * the file on every call. The two condition setters split materials into interior and exterior by
 * a resource list and write the inverted condition to _RustWeight.
 */
using INI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public partial class CarLoader : MonoBehaviour
{
	public CheckCarCanDriveState CarCanMoveInGarage()
	{
		// Only the wheel check decides the result, and any state other than CanDrive is passed
		// straight back.
		CheckCarCanDriveState carCanDriveState = this.CheckIfHaveWheels();
		if (carCanDriveState != CheckCarCanDriveState.CanDrive)
		{
			return carCanDriveState;
		}
		return CheckCarCanDriveState.CanDrive;
	}

	/// <summary>
	/// Holds the ID from the last CheckCarPartsBolts call that failed, and a passing call does not
	/// clear it.
	/// </summary>
	public string GetMissingPartID()
	{
		return this.checkCarPartsBoltsMissingPartID;
	}

	public bool CheckCarPartsBolts()
	{
		// Scans every PartScript under the root and stops at the first unmounted one.
		foreach (PartScript partScript in this.root.GetComponentsInChildren<PartScript>())
		{
			if (partScript.IsUnmounted())
			{
				this.checkCarPartsBoltsMissingPartID = partScript.GetID();
				return false;
			}
		}
		return true;
	}

	public bool CheckIfHaveBody()
	{
		// Cleared first so that a passing check leaves an empty name.
		this.CheckCarBodyMissingPartID = string.Empty;
		foreach (carPart carPart in this.carParts)
		{
			// A part is a candidate when it has a handle and is unmounted or not default, but it
			// is reported only if the handle carries an InteractiveObject.
			if (carPart.handle && (carPart.unmounted || !this.IsDefault(carPart.name)))
			{
				InteractiveObject interactiveObject = carPart.handle.GetComponent<InteractiveObject>();
				string partName = string.Empty;
				if (interactiveObject)
				{
					Debug.Log(carPart.handle.name);
					switch (carPart.handle.name)
					{
					// These names resolve the same way as the default branch.
					case "bench":
					case "benchFront":
					case "seatLeft":
					case "seatRight":
					case "steeringWheel":
						partName = this.GetDefaultName(carPart.name);
						break;
					case "license_plate_front":
					case "license_plate_rear":
						// A plate slot with no child object is skipped rather than reported.
						if (carPart.handle.transform.childCount == 0)
						{
							continue;
						}
						partName = this.GetDefaultName(carPart.name);
						break;
					case "details":
					// The details and body parts never make this check fail.
					case "body":
						continue;
					default:
						partName = this.GetDefaultName(carPart.name);
						break;
					}
					// The first reported part ends the scan, and its localized body name is kept
					// for the caller.
					this.CheckCarBodyMissingPartID = GameInventory.Get().GetBodyLocalizedName(partName);
					return false;
				}
			}
		}
		return true;
	}

	public bool CheckCarHaveOil()
	{
		// Any level above zero passes.
		return this.carOilLevel > 0f;
	}

	public bool CheckScam(Job job)
	{
		Debug.Log(this.GetOtherPartsCondition(job) + "  " + (job.otherPartsCondition - 0.005));
		// Reports a scam only when the current average drops more than 0.005 below the job's
		// value, e.g. a stored 0.80 gives a cutoff of 0.795, so 0.79 is flagged and 0.797 is not.
		return this.GetOtherPartsCondition(job) < job.otherPartsCondition - 0.005;
	}

	public float GetOtherPartsCondition(Job job)
	{
		PartScript[] partScripts = this.GetRoot().GetComponentsInChildren<PartScript>();
		int partCount = 0;
		float conditionSum = 0f;
		foreach (PartScript partScript in partScripts)
		{
			// A part belongs to the job when its root-relative path equals any path in any job
			// part's list.
			string gameObjectPathWithoutRoot = partScript.GetGameObjectPathWithoutRoot();
			bool isJobPart = false;
			foreach (JobPart jobPart in job.jobParts)
			{
				foreach (string partPath in jobPart.partList)
				{
					if (partPath == gameObjectPathWithoutRoot)
					{
						isJobPart = true;
					}
				}
			}
			if (!isJobPart)
			{
				partCount++;
				// Unmounted parts outside the job still raise the count but add nothing to the
				// sum, e.g. 0.9, 0.6 and one removed part give 1.5 / 3 = 0.5.
				if (!partScript.IsUnmounted())
				{
					conditionSum += partScript.GetCondition();
				}
			}
		}
		return conditionSum / (float)partCount;
	}

	public float GetFloatFromIni(string section, string key, float defaultValue = 0f)
	{
		// The file is "config.txt" when ConfigVersion is 0 and "config2.txt" for version 2, looked
		// up inside carToLoad + ".cms", and an empty or absent path returns the default.
		string pathForTextFile = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + ((this.ConfigVersion == 0) ? string.Empty : this.ConfigVersion.ToString()) + ".txt", this.carToLoad + ".cms");
		if (pathForTextFile.Equals(string.Empty) || !File.Exists(pathForTextFile))
		{
			Debug.Log("(file '" + pathForTextFile + "' couldn't be found)");
			return defaultValue;
		}
		return INIFile.Read(pathForTextFile).ToINIUnity().GetFloat(key, section, defaultValue);
	}

	public string GetStringFromIni(string section, string key, string defaultValue)
	{
		// Uses the same path rules as GetFloatFromIni.
		string pathForTextFile = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + ((this.ConfigVersion == 0) ? string.Empty : this.ConfigVersion.ToString()) + ".txt", this.carToLoad + ".cms");
		if (pathForTextFile.Equals(string.Empty) || !File.Exists(pathForTextFile))
		{
			Debug.Log("(file '" + pathForTextFile + "' couldn't be found)");
			return defaultValue;
		}
		return INIFile.Read(pathForTextFile).ToINIUnity().GetString(key, section, defaultValue);
	}

	public int GetIntFromIni(string section, string key, int defaultValue)
	{
		// Uses the same path rules as GetFloatFromIni.
		string pathForTextFile = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + ((this.ConfigVersion == 0) ? string.Empty : this.ConfigVersion.ToString()) + ".txt", this.carToLoad + ".cms");
		if (pathForTextFile.Equals(string.Empty) || !File.Exists(pathForTextFile))
		{
			Debug.Log("(file '" + pathForTextFile + "' couldn't be found)");
			return defaultValue;
		}
		return INIFile.Read(pathForTextFile).ToINIUnity().GetInt(key, section, defaultValue);
	}

	public void UseWelder()
	{
		// Without a loaded root there is no car to repair.
		if (!this.root)
		{
			return;
		}
		// Sets the body to full condition first, then refreshes it through UpdateCarBodyPart.
		this.SetCondition(this.GetCarPart("body"), 1f);
		this.UpdateCarBodyPart(this.GetCarPart("body"));
	}

	public void UseInteriorDetailingToolkit()
	{
		if (!this.root)
		{
			return;
		}
		// Sets the interior details to full condition first, then refreshes them the same way.
		this.SetCondition(this.GetCarPart("details"), 1f);
		this.UpdateCarBodyPart(this.GetCarPart("details"));
	}

	public void UseOilbin()
	{
		// The oil drain and the engine crane run as coroutines on this CarLoader, while the crane
		// mount runs at once.
		base.StartCoroutine(ToolsManager.Get().UseOilDrain(this));
	}

	public void UseEngineCrane()
	{
		base.StartCoroutine(ToolsManager.Get().UseEngineCrane(this));
	}

	public void UseEngineCraneMount()
	{
		ToolsManager.Get().UseEngineCraneMount(this);
	}

	public void RunInstantExamine()
	{
		// The upgrade value is how many parts to examine, and a value of 0 leaves every part
		// unchanged.
		float upgradeValue = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("instant_examine");
		if (this.GetRoot() == null)
		{
			return;
		}
		PartScript[] partScripts = this.GetRoot().GetComponentsInChildren<PartScript>();
		if (upgradeValue == 0f)
		{
			return;
		}
		// Only mounted, unexamined parts can be picked.
		partScripts = (from ps in partScripts.ToList<PartScript>()
		where !ps.IsUnmounted() && !ps.IsExamined()
		select ps).ToArray<PartScript>();
		// A random key from 0 to 99 for each part shuffles the list, then up to upgradeValue are
		// taken, e.g. a value of 3 with 10 candidates examines 3 random parts.
		partScripts = (from x in partScripts
		orderby UnityEngine.Random.Range(0, 100)
		select x).Take((int)upgradeValue).ToArray<PartScript>();
		foreach (PartScript partScript in partScripts)
		{
			partScript.Examine(true);
		}
	}

	/// <summary>
	/// Writes rust only to materials that are not on the interior list, on both the details and the
	/// body objects.
	/// </summary>
	public void SetConditionOnBody(float newCondition)
	{
		// Each line of the resource names one interior material, and trimming at comparison time
		// also drops "\r" endings.
		List<string> interiorMaterials = Resources.Load<TextAsset>("Data/interiorMaterials").text.Split(new char[]
		{
			"\n"[0]
		}).ToList<string>();
		// Condition becomes rust weight, e.g. condition 0.8 gives _RustWeight 0.2.
		newCondition = 1f - newCondition;
		if (this.GetCarPart("details").handle)
		{
			Renderer[] detailsRenderers = this.GetCarPart("details").handle.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < detailsRenderers.Length; i++)
			{
				foreach (Material material in detailsRenderers[i].materials)
				{
					if (material.HasProperty("_RustWeight"))
					{
						// Unity instance names carry a suffix after a space, so only the first
						// word is compared.
						string[] nameParts = material.name.Split(new char[]
						{
							" "[0]
						});
						nameParts[0] = nameParts[0].Trim();
						bool isExteriorMaterial = true;
						foreach (string interiorMaterial in interiorMaterials)
						{
							if (interiorMaterial.Trim() == nameParts[0])
							{
								isExteriorMaterial = false;
								break;
							}
						}
						if (isExteriorMaterial)
						{
							material.SetFloat("_RustWeight", newCondition);
						}
					}
				}
			}
		}
		if (this.GetCarPart("body").handle)
		{
			Renderer[] bodyRenderers = this.GetCarPart("body").handle.GetComponentsInChildren<Renderer>();
			for (int j = 0; j < bodyRenderers.Length; j++)
			{
				foreach (Material material2 in bodyRenderers[j].materials)
				{
					if (material2.HasProperty("_RustWeight"))
					{
						string[] nameParts2 = material2.name.Split(new char[]
						{
							" "[0]
						});
						nameParts2[0] = nameParts2[0].Trim();
						bool isExteriorMaterial2 = true;
						foreach (string interiorMaterial2 in interiorMaterials)
						{
							if (interiorMaterial2.Trim() == nameParts2[0])
							{
								isExteriorMaterial2 = false;
								break;
							}
						}
						if (isExteriorMaterial2)
						{
							material2.SetFloat("_RustWeight", newCondition);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors SetConditionOnBody but writes rust only to materials that are on the interior list.
	/// </summary>
	public void SetConditionOnDetails(float newCondition)
	{
		List<string> interiorMaterials = Resources.Load<TextAsset>("Data/interiorMaterials").text.Split(new char[]
		{
			"\n"[0]
		}).ToList<string>();
		newCondition = 1f - newCondition;
		if (this.GetCarPart("details").handle)
		{
			List<Renderer> detailsRenderers = this.GetCarPart("details").handle.GetComponentsInChildren<Renderer>().ToList<Renderer>();
			// The optional details2 and details3 children of the model are included when present.
			if (this.model.transform.Find("details2"))
			{
				detailsRenderers.AddRange(this.model.transform.Find("details2").GetComponentsInChildren<Renderer>().ToList<Renderer>());
			}
			if (this.model.transform.Find("details3"))
			{
				detailsRenderers.AddRange(this.model.transform.Find("details3").GetComponentsInChildren<Renderer>().ToList<Renderer>());
			}
			foreach (Renderer renderer in detailsRenderers)
			{
				foreach (Material material in renderer.materials)
				{
					if (!material.HasProperty("_RustWeight"))
					{
						continue;
					}
					string[] nameParts = material.name.Split(new char[]
					{
						" "[0]
					});
					nameParts[0] = nameParts[0].Trim();
					foreach (string interiorMaterial in interiorMaterials)
					{
						if (interiorMaterial.Trim() == nameParts[0])
						{
							material.SetFloat("_RustWeight", newCondition);
							break;
						}
					}
				}
			}
		}
		if (this.GetCarPart("body").handle)
		{
			Renderer[] bodyRenderers = this.GetCarPart("body").handle.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < bodyRenderers.Length; i++)
			{
				foreach (Material material2 in bodyRenderers[i].materials)
				{
					if (!material2.HasProperty("_RustWeight"))
					{
						continue;
					}
					string[] nameParts2 = material2.name.Split(new char[]
					{
						" "[0]
					});
					nameParts2[0] = nameParts2[0].Trim();
					foreach (string interiorMaterial2 in interiorMaterials)
					{
						if (interiorMaterial2.Trim() == nameParts2[0])
						{
							material2.SetFloat("_RustWeight", newCondition);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Pairs an item path with a new part name, and both values are set only by the constructor.
	/// </summary>
	public class SwapedPart
	{
		public SwapedPart(string _pathToItem, string _newPartName)
		{
			this.pathToItem = _pathToItem;
			this.newPartName = _newPartName;
		}

		public string GetPath()
		{
			return this.pathToItem;
		}

		public string GetNewPartName()
		{
			return this.newPartName;
		}

		private string pathToItem;

		private string newPartName;
	}
}
