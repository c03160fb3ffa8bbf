using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

/// <summary>
/// Car values (condition by age, mileage, price mods, wheel sizes) and the paint, livery, rust and
/// x-ray looks of single objects. Mesh baking and shadow meshes are art and do nothing here.
/// </summary>
public static class CarHelper
{
	// Materials that take the car paint, as CarLoader names them.
	private static readonly string[] paintMaterials = { "body_paint", "body_paint_carbon", "body_paint_plastic", "body_paint_plastic_invert", "body_mat" };

	public static void BakeMesh(GameObject go)
	{
	}

	public static void BakeSkinnedMesh(GameObject go, GameObject target)
	{
	}

	public static void GenerateShadowMeshForCar(GameObject go, bool b)
	{
	}

	public static void FlipRimIfShould(GameObject rim, WheelType wheelType, string id)
	{
	}

	/// <summary>
	/// The range of condition a car of this year is found in: an old car from 0.05-0.35, a new one
	/// up to 0.45-0.85.
	/// </summary>
	public static Vector2 GetGlobalCondition(int year)
	{
		float age = Mathf.Clamp01((year - 1950) / 70f);
		return new Vector2(0.05f + 0.4f * age, 0.35f + 0.5f * age);
	}

	/// <summary>
	/// 8,000 to 20,000 km for each year of age; cars at the dealer are new.
	/// </summary>
	public static int GetRandomMileage(int year, SceneType from)
	{
		if (from == SceneType.Salon)
		{
			return 0;
		}
		return Mathf.Max(1, DateTime.Now.Year - year) * Random.Range(8000, 20000);
	}

	/// <summary>
	/// Price mod of the mileage: 1.2 for a new car, falling to 0.6 at 300,000 km and more.
	/// </summary>
	public static float GetMileagePriceMod(int mileage)
	{
		return Mathf.Clamp(1.2f - mileage / 500000f, 0.6f, 1.2f);
	}

	/// <summary>
	/// Bonus for selling a restored car: nothing below 0.8 condition or for a car from the dealer,
	/// up to 20% of the price (by mileage) for a car in perfect condition.
	/// </summary>
	public static int GetRestorationMod(float globalCondition, float carPrice, int mileage, CarFrom carFrom)
	{
		if (carFrom == CarFrom.Salon || globalCondition < 0.8f)
		{
			return 0;
		}
		return (int)(carPrice * (globalCondition - 0.8f) * GetMileagePriceMod(mileage));
	}

	public static ColorHSV GenerateRandomCarColor()
	{
		return new ColorHSV(Random.Range(0f, 360f), Random.Range(0.3f, 1f), Random.Range(0.2f, 1f), 1f);
	}

	public static void SetRandomFactoryColor(CarLoader carLoader)
	{
		carLoader.SetFactoryColor(carLoader.GetRandomCarColor());
	}

	/// <summary>
	/// Wheel radius in metres from the rim size (inches), tire width (mm) and profile (%).
	/// </summary>
	public static float GetWheelRadius(int size, int width, int profile)
	{
		return (size * 25.4f * 0.5f + width * profile * 0.01f) * 0.001f;
	}

	/// <summary>
	/// The ET (mm) moves everything on the wheel in or out.
	/// </summary>
	public static void SetET(Transform wheel, int et)
	{
		foreach (Transform child in wheel)
		{
			child.localPosition = child.localPosition.SetX(-et * 0.001f);
		}
	}

	/// <summary>
	/// newScale is in hundredths.
	/// </summary>
	public static void CalcRimSize(GameObject rim, int newScale, int size)
	{
		rim.transform.localScale = Vector3.one * (newScale * 0.01f);
	}

	/// <summary>
	/// Absorbers that take a spring and a mount on the spring clamp.
	/// </summary>
	public static string[] GetAbsorbersToConnectNames()
	{
		return GameInventory.Get().GetItems(SpecialGroup.Spring).ToArray();
	}

	/// <summary>
	/// Where an item sits on a machine, relative to the first item (baseID): the first item and a
	/// tire at its place, a spring above it and the rest on top.
	/// </summary>
	public static Vector3 GetPositionFor(string id, string baseID)
	{
		if (string.IsNullOrEmpty(id) || id.Contains("tire"))
		{
			return Vector3.zero;
		}
		return new Vector3(0f, id.Contains("sprezyn") ? 0.12f : 0.25f, 0f);
	}

	public static Vector3 GetRotationFor(string id, string baseID)
	{
		return Vector3.zero;
	}

	/// <summary>
	/// Squeezes a spring: pos is how far its top moves from startPos (negative is shorter).
	/// </summary>
	public static void ScaleObjectToPositionY(GameObject go, Vector3 direction, float startPos, float pos)
	{
		go.transform.localScale = go.transform.localScale.SetY(1f + 5.5f * pos);
		go.transform.localPosition = go.transform.localPosition.SetY(startPos + pos * 0.5f);
	}

	/// <summary>
	/// Condition of a part near a broken one: 0.03-0.13 when touching, rising with the distance.
	/// </summary>
	public static float CalcRadialFaultsCondition(Transform broken, Transform near)
	{
		float distance = Mathf.Clamp(Vector3.Distance(broken.position, near.position), 0.1f, 1f);
		return Mathf.Clamp01(distance * 0.3f + Random.Range(0f, 0.1f));
	}

	public static void SetCarColor(GameObject go, Color c)
	{
		foreach (Material m in PaintMaterials(go))
		{
			m.SetColor("_Color", c);
		}
	}

	public static void SetCarPaintType(GameObject go, PaintType paintType, Color c)
	{
		SetPartPaintType(go, paintType, c);
	}

	/// <summary>
	/// Colour and finish of the paint: clear coat and roughness by type, the secondary colour for
	/// pearl, the full metal for chrome.
	/// </summary>
	public static void SetPartPaintType(GameObject go, PaintType paintType, Color c)
	{
		foreach (Material m in PaintMaterials(go))
		{
			m.SetColor("_Color", c);
			m.SetFloat("_CarPaintClearCoatWeight", paintType == PaintType.Unpainted ? 0f : paintType == PaintType.Matt ? 0.1f : 1f);
			m.SetFloat("_Roughness", paintType == PaintType.Unpainted ? 0.7f : paintType == PaintType.Matt ? 0.3f : paintType == PaintType.Chrome ? 0f : 0.082f);
			m.SetColor("_CarSecondaryColor", paintType == PaintType.Pearl ? c : Color.black);
			m.SetFloat("_Metal", paintType == PaintType.Chrome ? 1f : 0.432f);
		}
	}

	public static void SetCarLivery(GameObject go, string carName, string liveryName, float liveryStrength)
	{
		Texture livery = string.IsNullOrEmpty(liveryName) ? null : Singleton<LiverysManager>.Instance.GetLivery(carName, liveryName);
		foreach (Material m in PaintMaterials(go))
		{
			m.SetTexture("_MainTex", livery);
			m.SetFloat("_MainTexWeight", livery ? liveryStrength : 0f);
		}
	}

	/// <summary>
	/// The car's rust mask (RustMaps/rustMask in its bundle) on the body paint; nothing when the
	/// file is missing.
	/// </summary>
	public static void SetRustMap(string carName, string rustMask, Renderer[] renderers)
	{
		string path = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("RustMaps/" + rustMask, carName + ".cms");
		if (string.IsNullOrEmpty(rustMask) || !File.Exists(path))
		{
			return;
		}
		Texture2D mask = new Texture2D(177, 100, TextureFormat.ARGB32, false, false);
		mask.LoadImage(File.ReadAllBytes(path));
		foreach (Renderer r in renderers)
		{
			foreach (Material m in r.materials.Where(m => m.name.Split(' ')[0] == "body_paint"))
			{
				m.SetTexture("_RustMask", mask);
			}
		}
	}

	public static void SetXrayAlpha(GameObject go, float alpha)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.materials)
			{
				Color c = m.color;
				c.a = alpha;
				m.color = c;
			}
		}
	}

	public static void SetShadowIsActive(Transform t, bool active)
	{
		foreach (Renderer r in t.GetComponentsInChildren<Renderer>(true))
		{
			r.shadowCastingMode = active ? ShadowCastingMode.On : ShadowCastingMode.Off;
		}
	}

	public static void TurnOffShadowCasting(GameObject go)
	{
		SetShadowIsActive(go.transform, false);
	}

	private static Material[] PaintMaterials(GameObject go)
	{
		return go.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.materials).Where(m => paintMaterials.Contains(m.name.Split(' ')[0])).ToArray();
	}
}
