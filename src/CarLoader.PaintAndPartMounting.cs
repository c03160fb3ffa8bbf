/*
 * Sets paint finish and livery on car body materials, and animates parts being taken off and put
 * back on the loaded car model. SetCarPaintType and SetCarLivery both work on either one part or
 * the whole model, store the choice on each carPart, and change only materials whose name starts
 * with one of four body_paint prefixes. TakeOffCarPart is a coroutine with two directions.
 * Unmounting tweens the part outward, turns it into an inventory item and shows a popup. Mounting
 * reads the selected inventory item back onto the part, using the colour that PutOnCarPart stored
 * in tempColor. The FromSave methods set the same unmounted flags, layers and shaders at once,
 * without animation or inventory changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class CarLoader : MonoBehaviour
{
	/// <summary>
	/// A null part means the whole car: every carPart record gets the paint type and every renderer
	/// under the model is collected. A part without a handle or renderer returns false and touches
	/// no material. Each finish sets clear coat, roughness, secondary colour, falloff and
	/// metalness, and a type outside the switch leaves the material as it was.
	/// </summary>
	public bool SetCarPaintType(carPart part, PaintType paintType)
	{
		List<Material> materials = new List<Material>();
		if (part == null)
		{
			foreach (carPart item in carParts)
			{
				item.paintType = (int)paintType;
			}
			foreach (Transform child in model.transform)
			{
				foreach (Renderer childRenderer in child.GetComponentsInChildren<Renderer>())
				{
					materials.AddRange(childRenderer.materials.ToList());
				}
			}
		}
		else
		{
			if (!part.handle)
			{
				return false;
			}
			part.paintType = (int)paintType;
			Renderer partRenderer = part.handle.GetComponent<Renderer>();
			if (partRenderer == null)
			{
				partRenderer = part.handle.GetComponentInChildren<Renderer>();
			}
			if (partRenderer == null)
			{
				return false;
			}
			materials.AddRange(partRenderer.materials.ToList());
		}
		Color baseColor = part == null ? color : part.color;
		foreach (Material material in materials)
		{
			// Instanced materials are named like "body_paint (Instance)", so the first
			// space-separated token is compared with the allowed prefixes.
			string prefix = material.name.Split(' ')[0];
			if (prefix != "body_paint" && prefix != "body_paint_carbon" && prefix != "body_paint_plastic" && prefix != "body_paint_plastic_invert")
			{
				continue;
			}
			float clearCoat;
			float roughness;
			float falloff = 0.014f;
			float metal = 0.432f;
			Color secondaryColor = new Color(0f, 0f, 0f, 1f);
			switch (paintType)
			{
			case PaintType.Metallic:
				clearCoat = 1f;
				roughness = 0.082f;
				break;
			case PaintType.Unpainted:
				clearCoat = 0f;
				roughness = 0.7f;
				break;
			case PaintType.Matt:
				clearCoat = 0.1f;
				roughness = 0.3f;
				break;
			case PaintType.Pearl:
				clearCoat = 1f;
				roughness = 0.15f;
				secondaryColor = baseColor;
				break;
			case PaintType.Chameleon:
				clearCoat = 1f;
				roughness = 0.082f;
				falloff = 0.02f;
				// Chameleon shifts the hue by 75 and wraps past 359, so a base hue of 300 becomes
				// 375, then 16.
				ColorHSV shifted = new ColorHSV(baseColor);
				shifted.h += 75f;
				if (shifted.h > 359f)
				{
					shifted.h -= 359f;
				}
				secondaryColor = shifted.ToColor();
				break;
			case PaintType.Chrome:
				clearCoat = 1f;
				roughness = 0f;
				metal = 1f;
				break;
			default:
				continue;
			}
			material.SetFloat("_CarPaintClearCoatWeight", clearCoat);
			material.SetFloat("_Roughness", roughness);
			material.SetFloat("_CarFlakeWeight", 0.1f);
			material.SetFloat("_CarSecondaryColorFalloff", falloff);
			material.SetColor("_CarSecondaryColor", secondaryColor);
			material.SetFloat("_Metal", metal);
		}
		return true;
	}

	/// <param name="liveryStrength">weight of Livery</param>
	public bool SetCarLivery(carPart part, string liveryName, float liveryStrength)
	{
		CarFileType fileType = Singleton<CarBundleLoader>.Instance.GetCarFileInfo(carToLoad);
		if (part != null && part.IsTuned() && fileType != CarFileType.MOD)
		{
			return false;
		}
		Texture liveryTexture;
		// An empty livery name clears the livery: the texture becomes null and the strength is
		// forced to 0.
		if (liveryName == string.Empty)
		{
			liveryTexture = null;
			liveryStrength = 0f;
		}
		else
		{
			liveryTexture = Singleton<LiverysManager>.Instance.GetLivery(carToLoad, liveryName);
		}
		List<Material> materials = new List<Material>();
		if (part == null)
		{
			foreach (carPart item in carParts)
			{
				if (item != null && item.IsTuned() && fileType != CarFileType.MOD)
				{
					continue;
				}
				item.livery = liveryName;
				item.liveryStrength = liveryStrength;
			}
			foreach (Transform child in model.transform)
			{
				if (GetCarPart(child.name).IsTuned() && fileType != CarFileType.MOD)
				{
					continue;
				}
				foreach (Renderer childRenderer in child.GetComponentsInChildren<Renderer>())
				{
					materials.AddRange(childRenderer.materials.ToList());
				}
			}
		}
		else
		{
			if (!part.handle)
			{
				return false;
			}
			Renderer partRenderer = part.handle.GetComponent<Renderer>();
			if (partRenderer == null)
			{
				partRenderer = part.handle.GetComponentInChildren<Renderer>();
			}
			if (partRenderer == null)
			{
				return false;
			}
			part.livery = liveryName;
			part.liveryStrength = liveryStrength;
			materials.AddRange(partRenderer.materials.ToList());
		}
		foreach (Material material in materials)
		{
			string prefix = material.name.Split(' ')[0];
			if (prefix != "body_paint" && prefix != "body_paint_carbon" && prefix != "body_paint_plastic" && prefix != "body_paint_plastic_invert")
			{
				continue;
			}
			// The previous texture's name is taken before it is replaced, then passed to
			// RemoveLivery. An untextured slot passes an empty name.
			Texture oldTexture = material.GetTexture("_MainTex");
			string oldTextureName = oldTexture != null ? oldTexture.name : string.Empty;
			material.SetTexture("_MainTex", liveryTexture);
			material.SetFloat("_MainTexWeight", liveryStrength);
			Singleton<LiverysManager>.Instance.RemoveLivery(carToLoad, oldTextureName);
		}
		return true;
	}

	/// <summary>
	/// If the first allowed entry is "all", any generated colour may be returned. Otherwise one hex
	/// string is picked, since Random.Range with ints excludes the upper bound.
	/// </summary>
	public Color GetRandomCarColor()
	{
		string[] allowedColors = GetAllowedColors();
		if (allowedColors[0] == "all")
		{
			return CarHelper.GenerateRandomCarColor().ToColor();
		}
		return Helper.HexToColor(allowedColors[Random.Range(0, allowedColors.Length)]);
	}

	public void SetRandomCarColor()
	{
		SetCarColor(null, GetRandomCarColor());
	}

	public void SetDefaultCarLivery()
	{
		// With ConfigVersion 0 the file is config.txt, and with 2 it is config2.txt, looked up
		// inside the car's .cms bundle.
		string configPath = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + (ConfigVersion == 0 ? string.Empty : ConfigVersion.ToString()) + ".txt", carToLoad + ".cms");
		if (configPath.Equals(string.Empty) || !File.Exists(configPath))
		{
			Debug.Log("(file '" + configPath + "' couldn't be found)");
			return;
		}
		INI.INIUnity config = INI.INIFile.Read(configPath).ToINIUnity();
		// The lookup uses "1_other" with an empty fallback, so a missing entry ends the method
		// without changing the livery.
		string defaultLivery = config.GetString("defaultLivery", "1_other", string.Empty);
		if (string.IsNullOrEmpty(defaultLivery))
		{
			return;
		}
		List<Livery> liveries = Singleton<LiverysManager>.Instance.GetLiverysForCar(carToLoad);
		if (liveries == null || liveries.Count == 0)
		{
			return;
		}
		// The default is applied to the whole car at full strength only when the car has a livery
		// with exactly that name.
		for (int i = 0; i < liveries.Count; i++)
		{
			if (liveries[i].Name.Equals(defaultLivery))
			{
				SetCarLivery(null, defaultLivery, 1f);
				break;
			}
		}
	}

	public void SetRandomCarLivery()
	{
		// Random.value lies between 0 and 1, so roughly one call in five picks a random livery of
		// this car and the rest use the configured default.
		if (Random.value > 0.8f)
		{
			List<Livery> liveries = Singleton<LiverysManager>.Instance.GetLiverysForCar(carToLoad);
			if (liveries == null || liveries.Count == 0)
			{
				return;
			}
			SetCarLivery(null, liveries[Random.Range(0, liveries.Count)].Name, 1f);
		}
		else
		{
			SetDefaultCarLivery();
		}
	}

	public carPart GetPartInfo(string name)
	{
		return GetCarPart(name);
	}

	public void PutOnCarPart(string name, Color color)
	{
		// The colour is stored before the coroutine starts because the mount branch reads
		// tempColor when it repaints the part.
		tempColor = color;
		StartCoroutine(TakeOffCarPart(name, false));
	}

	public bool IsPartUnmounted(string name)
	{
		return GetCarPart(name).unmounted;
	}

	/// <summary>
	/// Restores an unmounted state from a save without animation or inventory changes. The part and
	/// its linked parts are all flagged unmounted, and their shadows are switched off. Layer 13
	/// becomes 14, and any other layer becomes 24. The same target layer, taken from the main part,
	/// is applied to the linked parts too.
	/// </summary>
	public void TakeOffCarPartFromSave(string name)
	{
		carPart part = GetCarPart(name);
		part.unmounted = true;
		carPart linkedPart;
		foreach (string linkedName in part.mountUnmountWith)
		{
			linkedPart = GetCarPart(linkedName);
			linkedPart.unmounted = true;
		}
		InteractiveObject interactive = part.handle.GetComponent<InteractiveObject>();
		int unmountedLayer = part.handle.layer == 13 ? 14 : 24;
		foreach (Transform child in part.handle.transform)
		{
			CarHelper.SetShadowIsActive(child, false);
		}
		if (interactive)
		{
			interactive.SetLayerRecursively(unmountedLayer);
			interactive.ReplaceShader(true);
		}
		else
		{
			Debug.LogWarning("no InteractiveObject in" + name);
		}
		foreach (string linkedName in part.mountUnmountWith)
		{
			linkedPart = GetCarPart(linkedName);
			if (linkedPart.handle)
			{
				interactive = linkedPart.handle.GetComponent<InteractiveObject>();
				foreach (Transform child in linkedPart.handle.transform)
				{
					CarHelper.SetShadowIsActive(child, false);
				}
			}
			if (interactive)
			{
				interactive.SetLayerRecursively(unmountedLayer);
				interactive.ReplaceShader(true);
			}
		}
	}

	/// <summary>
	/// Does nothing unless the part is currently unmounted. The main part goes back to layer 13 if
	/// it was on 13 or 14, otherwise to 10. Linked parts always go to layer 10.
	/// </summary>
	private void TakeOnCarPartFromSave(string name)
	{
		carPart part = GetCarPart(name);
		if (!part.unmounted)
		{
			return;
		}
		part.unmounted = false;
		carPart linkedPart;
		foreach (string linkedName in part.mountUnmountWith)
		{
			linkedPart = GetCarPart(linkedName);
			linkedPart.unmounted = false;
		}
		InteractiveObject interactive = part.handle.GetComponent<InteractiveObject>();
		if (interactive)
		{
			interactive.SetLayerRecursively(part.handle.layer == 13 || part.handle.layer == 14 ? 13 : 10);
			interactive.ReplaceShader(false);
		}
		else
		{
			Debug.LogWarning("no InteractiveObject in" + name);
		}
		foreach (Transform child in part.handle.transform)
		{
			CarHelper.SetShadowIsActive(child, true);
		}
		foreach (string linkedName in part.mountUnmountWith)
		{
			linkedPart = GetCarPart(linkedName);
			// Each linked part is mounted, matching its unmounted flag that was already cleared
			// above.
			bool mountLinked = true;
			if (linkedPart.handle)
			{
				interactive = linkedPart.handle.GetComponent<InteractiveObject>();
				foreach (Transform child in linkedPart.handle.transform)
				{
					CarHelper.SetShadowIsActive(child, true);
				}
			}
			if (interactive)
			{
				if (mountLinked)
				{
					interactive.SetLayerRecursively(10);
					interactive.ReplaceShader(false);
				}
				else
				{
					interactive.SetLayerRecursively(part.handle.layer == 13 ? 14 : 24);
					interactive.ReplaceShader(true);
				}
			}
		}
	}

	public void TakeOffCarPart(string name)
	{
		StartCoroutine(TakeOffCarPart(name, true));
	}

	public void SwapCarPartInstant(string name)
	{
		// Only one trailing digit is stripped, so "seatLeft2" tunes base "seatLeft" to
		// "seatLeft2", while a name with no trailing digit is passed as both arguments.
		string baseName = char.IsDigit(name[name.Length - 1]) ? name.Substring(0, name.Length - 1) : name;
		TunePart(baseName, name);
	}

	/// <summary>
	/// off true unmounts and false mounts. The inprogress flag rejects a second call on the same
	/// part until the one-second animation ends, and an already unmounted part cannot be unmounted
	/// again. The direction and length come from GlobalData, falling back to no offset and 0.2.
	/// </summary>
	public IEnumerator TakeOffCarPart(string name, bool off)
	{
		carPart part = GetCarPart(name);
		if (!model || part.inprogress || !part.handle || (part.unmounted && off))
		{
			yield break;
		}
		InteractiveObject io = part.handle.GetComponent<InteractiveObject>();
		Vector3 orgPos = part.handle.transform.position;
		Vector3 unmountVector = root.transform.rotation * GlobalData.GetUnmountDirection("unmountVector", name, Vector3.zero);
		float length = GlobalData.GetUnmountLength("length", name, 0.2f);
		part.inprogress = true;
		if (io)
		{
			io.on = false;
			io.HOOff();
		}
		if (off)
		{
			// Linked parts run their own coroutines in parallel, each with its own inprogress
			// guard.
			foreach (string linkedName in part.mountUnmountWith)
			{
				StartCoroutine(TakeOffCarPart(linkedName, off));
			}
			LeanTween.move(part.handle, part.handle.transform.position + unmountVector * length, 1f).setEase(LeanTweenType.easeOutQuad);
			part.unmounted = true;
			// The inventory item id is "LicensePlate" for plates, the InteractiveObject id for
			// seats, benches and the steering wheel, and otherwise "car-tunedID", falling back to
			// the handle name when the part is untuned.
			bool isLicensePlate = part.name.Equals("license_plate_front") || part.name.Equals("license_plate_rear");
			string itemId;
			if (isLicensePlate)
			{
				itemId = "LicensePlate";
			}
			else if (part.name.Equals("steeringWheel") || part.name.Equals("seatLeft") || part.name.Equals("seatRight") || part.name.Equals("benchFront") || part.name.Equals("bench"))
			{
				itemId = io.GetID();
			}
			else
			{
				itemId = carToLoad + "-" + (part.tunedID != string.Empty ? part.tunedID : part.handle.name);
			}
			NewInventoryItem item = new NewInventoryItem(itemId, part.condition, Inventory.SetColor(GetCarPartColor(part.name)), true);
			// Paint type, livery, rust flag and quality travel with the item so that the mount
			// branch can restore them from SelectedItemToMount.
			item.extraParameters.Add("PaintType", part.paintType);
			item.extraParameters.Add("Livery", part.livery);
			item.extraParameters.Add("LiveryStrength", part.liveryStrength);
			item.extraParameters.Add("OutsideRustEnabled", part.outsaidRustEnabled);
			item.extraParameters.Add("Quality", part.quality);
			if (isLicensePlate)
			{
				item.extraParameters.Add("LPName", GetLicencePlateTextureName(part.name));
				string customNumber;
				if (part.name.Equals("license_plate_front"))
				{
					// A plate that still shows the factory number stores an empty custom number.
					customNumber = licensePlateNumberFront == factoryLicensePlateNumber ? string.Empty : licensePlateNumberFront;
				}
				else
				{
					customNumber = licensePlateNumberRear == factoryLicensePlateNumber ? string.Empty : licensePlateNumberRear;
				}
				item.extraParameters.Add("CustomLPN", customNumber);
			}
			Inventory.Get().Add(item);
			string popupId = string.Empty;
			// Body and details produce an empty popup id. A plate with no child transforms does as
			// well.
			switch (part.handle.name)
			{
			case "bench":
			case "benchFront":
			case "seatLeft":
			case "seatRight":
			case "steeringWheel":
				if (part.handle.GetComponent<InteractiveObject>() != null)
				{
					popupId = part.handle.GetComponent<InteractiveObject>().GetID();
				}
				break;
			case "license_plate_front":
			case "license_plate_rear":
				if (part.handle.transform.childCount != 0)
				{
					popupId = carToLoad + "-" + part.GetIDWithTuned();
				}
				break;
			case "body":
			case "details":
				break;
			default:
				popupId = carToLoad + "-" + part.GetIDWithTuned();
				break;
			}
			UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_NewItem"), GameInventory.Get().GetBodyLocalizedName(popupId), PopupType.Normal);
		}
		else
		{
			// The mount branch takes everything from the item the player selected to mount, so
			// GameScript and GameManager must already hold that selection.
			string selectedPart = GameScript.Get().GetSelectedPartToMount();
			io.SetLayerRecursively(part.handle.layer == 13 || part.handle.layer == 14 ? 13 : 10);
			io.ReplaceShader(false);
			if (selectedPart.Equals("LicensePlate"))
			{
				ChangeLicencePlateTexture(part, GameManager.Get().SelectedItemToMount.extraParameters.GetFromKey("LPName") as string);
				SetNewLicensePlateNumber(GameManager.Get().SelectedItemToMount.extraParameters.GetFromKey("CustomLPN") as string, part.name == "license_plate_front");
				SetLicensePlateNumber();
			}
			else if (part.name.Equals("seatLeft") || part.name.Equals("seatRight") || part.name.Equals("steeringWheel") || part.name.Equals("bench"))
			{
				TunePart(part.name, selectedPart);
				io.SetID(selectedPart);
				Debug.Log("Montuje " + part.name + "  " + selectedPart);
			}
			else
			{
				TunePart(name, selectedPart);
				if (GameScript.Get())
				{
					part.paintType = GameScript.Get().GetSelectedPartToMountPaintType();
				}
				string livery = GameManager.Get().SelectedItemToMount.GetItemLivery();
				float liveryStrength = GameManager.Get().SelectedItemToMount.GetItemLiveryStrength();
				part.quality = GameManager.Get().SelectedItemToMount.GetItemQuality();
				SetCarLivery(part, livery, liveryStrength);
				// Livery, paint type and then colour are applied in that order, each to this part
				// only.
				SetCarPaintType(part, (PaintType)part.paintType);
				SetCarColor(part, tempColor);
			}
			part.condition = GameScript.Get().GetSelectedPartConditionToMount();
			Renderer partRenderer = part.handle.GetComponent<Renderer>();
			if (partRenderer == null)
			{
				partRenderer = part.handle.GetComponentInChildren<Renderer>();
			}
			foreach (Material material in partRenderer.materials)
			{
				if (material.HasProperty("_RustWeight"))
				{
					// Rust weight is the inverse of condition, so a condition of 0.7 gives 0.3. It
					// is clamped to the range 0 to 1.
					material.SetFloat("_RustWeight", Mathf.Clamp01(1f - part.condition));
				}
			}
			if (GameManager.Get().SelectedItemToMount.extraParameters.ContainsKey("OutsideRustEnabled"))
			{
				EnableRustOutside(part, (bool)GameManager.Get().SelectedItemToMount.extraParameters.GetFromKey("OutsideRustEnabled"));
			}
			else
			{
				EnableRustOutside(part, false);
			}
			Vector3 pos = part.handle.transform.position;
			// The part jumps to the outward offset and tweens back to its mounted position, the
			// reverse of the unmount motion.
			part.handle.transform.position = part.handle.transform.position + unmountVector * length;
			LeanTween.move(part.handle, pos, 1f).setEase(LeanTweenType.easeInQuad);
			part.unmounted = false;
		}
		foreach (Transform child in part.handle.transform)
		{
			CarHelper.SetShadowIsActive(child, !off);
		}
		// The wait matches the one-second tween, so the code below runs after the motion finishes.
		yield return new WaitForSeconds(1f);
		if (io)
		{
			if (off)
			{
				io.SetLayerRecursively(part.handle.layer == 13 ? 14 : 24);
				io.ReplaceShader(true);
			}
		}
		else
		{
			Debug.LogWarning("no InteractiveObject in" + name);
		}
		if (off)
		{
			// After unmounting, the handle returns to its original position. From then on the
			// unmounted state shows through the layer and shader change, not through the position.
			LeanTween.cancel(part.handle);
			part.handle.transform.position = orgPos;
			if (part.switched)
			{
				StartCoroutine(SwitchCarPart(part, true));
			}
		}
		// Both directions end with the position reset and inprogress cleared, which allows the
		// next take-off or switch.
		part.inprogress = false;
		part.handle.transform.position = orgPos;
		if (io)
		{
			io.on = true;
		}
		if (!off)
		{
			foreach (string linkedName in part.mountUnmountWith)
			{
				carPart linkedPart = GetCarPart(linkedName);
				if (linkedPart.handle == null)
				{
					continue;
				}
				InteractiveObject linkedIo = linkedPart.handle.GetComponent<InteractiveObject>();
				if (linkedIo == null)
				{
					continue;
				}
				// After a mount, each linked part with an InteractiveObject is set to layer 10,
				// given the replaced shader and the normal x-ray alpha, and made interactive
				// again.
				linkedIo.SetLayerRecursively(10);
				linkedIo.ReplaceShader(true);
				CarHelper.SetXrayAlpha(linkedIo.gameObject, GlobalData.XrayBodyNormal);
				linkedIo.on = true;
			}
		}
	}

	/// <summary>
	/// Returns quietly for a null or "#Dummy" part, or when there is no handle or mesh. Material
	/// slot 1 of the first child mesh holds the plate texture. The plate text gets its own material
	/// copy, so the colour change stays on this plate. The chosen texture name is remembered per
	/// side.
	/// </summary>
	public void ChangeLicencePlateTexture(carPart part, string newTexture)
	{
		if (part == null || !part.handle || part.handle.GetComponentInChildren<MeshRenderer>() == null || part.name.Equals("#Dummy"))
		{
			return;
		}
		part.handle.GetComponentInChildren<MeshRenderer>().materials[1].SetTexture("_MainTex", GameInventory.Get().GetLicensePlateTexture(newTexture));
		Color plateColor = GameInventory.Get().GetLicensePlateColor(newTexture);
		Text plateText = part.handle.GetComponentInChildren<Text>();
		plateText.color = plateColor;
		plateText.material = new Material(plateText.material);
		plateText.material.SetColor("_Color", plateColor);
		plateText.material.SetColor("_SpecColor", plateColor);
		if (part.name == "license_plate_front")
		{
			ex_licensePlateFrontTex = newTexture;
		}
		else if (part.name == "license_plate_rear")
		{
			ex_licensePlateRearTex = newTexture;
		}
	}

	/// <summary>
	/// Returns the texture name from material slot 1, or an empty string for a missing or dummy
	/// part. The unmount branch stores this as LPName, and ChangeLicencePlateTexture applies it
	/// again when the plate is mounted.
	/// </summary>
	public string GetLicencePlateTextureName(string name)
	{
		carPart part = GetCarPart(name);
		if (part == null || part.name.Equals("#Dummy") || part.handle.GetComponentInChildren<MeshRenderer>() == null)
		{
			Debug.Log("Nie mozna pobrac textury na pustym obiekcie");
			return string.Empty;
		}
		return part.handle.GetComponentInChildren<MeshRenderer>().materials[1].GetTexture("_MainTex").name;
	}

	public Color GetCarPartColor(string name)
	{
		return GetCarPart(name).color;
	}

	/// <summary>
	/// Switches hidden parts between layer 10 when b is true and 24 when it is false, skipping any
	/// already on layer 14. This covers two cases: unmounted linked parts of mounted parts, and
	/// unmounted parts for which IsMountUnmoutWith returns false.
	/// </summary>
	public void ShowHideItemsToMount(bool b)
	{
		foreach (carPart part in carParts)
		{
			if (!part.unmounted)
			{
				foreach (string linkedName in part.mountUnmountWith)
				{
					carPart linkedPart = GetCarPart(linkedName);
					if (!linkedPart.unmounted)
					{
						continue;
					}
					InteractiveObject linkedIo = GetCarPart(linkedPart.name).handle.GetComponent<InteractiveObject>();
					if (!linkedIo || linkedPart.handle.layer == 14)
					{
						continue;
					}
					linkedIo.SetLayerRecursively(b ? 10 : 24);
					CarHelper.SetXrayAlpha(linkedPart.handle, GlobalData.XrayBodyNormal);
				}
			}
			if (part != null && part.unmounted && !IsMountUnmoutWith(part.name))
			{
				InteractiveObject io = part.handle.GetComponent<InteractiveObject>();
				if (!io || part.handle.layer == 14)
				{
					continue;
				}
				io.SetLayerRecursively(b ? 10 : 24);
				CarHelper.SetXrayAlpha(part.handle, GlobalData.XrayBodyNormal);
			}
		}
	}

	/// <summary>
	/// Does nothing while the part is animating. Otherwise the switch starts as a non-instant
	/// coroutine.
	/// </summary>
	public void SwitchCarPart(string name)
	{
		carPart part = GetCarPart(name);
		if (part.inprogress)
		{
			return;
		}
		StartCoroutine(SwitchCarPart(part, false));
	}

	/// <summary>
	/// Same guard as the single-argument overload, but the caller chooses whether the switch is
	/// instant.
	/// </summary>
	public void SwitchCarPart(string name, bool instant)
	{
		carPart part = GetCarPart(name);
		if (part.inprogress)
		{
			return;
		}
		StartCoroutine(SwitchCarPart(part, instant));
	}
}
