/*
 * Loads a car by name from its config files and bundle, then builds its model, chassis, wheels,
 * interior, engine, driveshaft, exterior and parts, and exposes the resulting state through
 * getters and setters. LoadCar is the coroutine that drives a load. It clears any previous car
 * with DeleteCar, reads the config through LoadConfig, and waits for the model coroutine to set
 * modelLoaded. It then runs the Create/Set steps in a fixed order and sets done. Init, started
 * from Start, waits for the bundle loader and the inventory before it calls LoadCar. DeleteCar
 * resets the shared fields, returns connected tools, detaches the lifter and destroys the root
 * along with its instanced materials.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using INI;

public partial class CarLoader : MonoBehaviour
{
	/// <summary>
	/// Name of the car whose ".cms" bundle and config files are read. DeleteCar empties it, and
	/// IsLoadedFromFile then reports true.
	/// </summary>
	public string carToLoad;
	/// <summary>
	/// Picks the config file variant. 0 reads "config.txt" and "bodyconfig.txt"; 2 reads
	/// "config2.txt" and "bodyconfig2.txt".
	/// </summary>
	[SerializeField]
	public int ConfigVersion;
	public bool liveUpdate;
	/// <summary>
	/// Init loads only when this is set and carToLoad is not empty.
	/// </summary>
	public bool loadOnStart;
	public bool randomColor;
	/// <summary>
	/// Makes LoadCar take the shorter path, with no model scale, engine, driveshaft, parts or wheel
	/// interactive objects.
	/// </summary>
	public bool loadOnlyWheels;
	/// <summary>
	/// When set, Init skips applying the colour and LoadCar skips the rust map coroutine.
	/// </summary>
	public bool keepNoninstancedMaterials;

	/// <summary>
	/// Set when LoadConfig fails; Init then skips colouring and placement.
	/// </summary>
	[HideInInspector]
	public bool isFatalException;

	private bool customerCar;
	/// <summary>
	/// DeleteCar resets this to -1.
	/// </summary>
	private int orderConnection;

	/// <summary>
	/// Stays -1 until SetupLoadPlace assigns a place.
	/// </summary>
	private int placeNo = -1;

	private float carOilLevel;
	private float carOilCondition;

	private string licensePlateNumberFront;
	private string licensePlateNumberRear;
	private string factoryLicensePlateNumber;
	/// <summary>
	/// CarIsInFactoryColor compares color against this.
	/// </summary>
	private Color factoryColor = new Color(0.8f, 0.8f, 0.8f, 1f);
	private int mileage = 180000;

	public Color color = new Color(0.8f, 0.8f, 0.8f, 1f);

	private GameObject root;
	private GameObject model;

	private bool bodyHidden;

	[HideInInspector]
	public bool ShowConditions;
	public bool updateColorLive;
	public CarFrom carFrom;
	private Color lastColor;

	[HideInInspector]
	public int specialState;

	private float negotationMod;

	public Transform groundPosition;

	//chassis
	//visual
	public Vector3 groundRotation = Vector3.zero;

	public float s_wheelBase = 1f;
	public float s_frontAxleStart;

	//physical
	public float s_frontTrack = 1.7251728f;
	public float s_rearTrack = 1.7251728f;
	public float s_forceScaleFront;
	public float s_forceScaleRear;
	public float s_height;
	public float s_heightRear;
	public float s_frontSpringLength;

	//internal
	protected float s_scaleFront = 1f;
	protected float s_scaleRear = 1f;
	protected int s_sidesFlip = 1;

	protected string s_frontCenterSet;
	protected string s_frontLeftSet;
	protected string s_frontRightSet;
	protected string s_rearCenterSet;
	protected string s_rearLeftSet;
	protected string s_rearRightSet;

	protected string m_model;
	protected string m_rustTex;
	protected Vector3 m_rotation;
	protected float m_scale;

	protected int o_year;
	protected string o_transmissionType;
	protected int o_gears;
	protected float o_finalDriveRatio;
	protected float o_weight;
	protected float o_cx;
	protected float o_speedoFactor;
	protected float o_speedoAngle;
	protected float o_rpmFactor;
	protected float o_rpmAngle;
	protected float o_lifterArmsAngle;
	protected float o_lifterArmsRise;
	protected float o_suspTravel;

	protected float o_doorAngle;

	/// <summary>
	/// May be null until GetLiverys replaces it with an empty array.
	/// </summary>
	protected string[] o_liveries;

	/// <summary>
	/// GetAllowedColors replaces null with a single "all" entry.
	/// </summary>
	protected string[] o_allowedColors;

	protected bool o_rightHandDrive;
	//wheelHolder
	GameObject s_frontCenter_h;
	GameObject s_rearCenter_h;
	GameObject s_frontRight_h;
	GameObject s_frontLeft_h;
	GameObject s_rearRight_h;
	GameObject s_rearLeft_h;

	//special fixes
	protected Vector3 czapkaOldPos;
	protected Vector3 sprezynaOldPos;
	protected Vector3 palakWAmorkuOldPos;

	//interior
	protected GameObject i_seat1_h;
	protected GameObject i_seat2_h;
	protected GameObject i_wheel_h;
	protected GameObject i_bench_h;
	protected GameObject i_bench_front_h;

	protected string i_seatLeft;
	protected string i_seatRight;
	protected string i_wheel;
	protected string i_bench;
	protected string i_bench_front;

	public Vector3 i_seatLeftPos;
	public Vector3 i_seatLeftRot;
	public Vector3 i_seatRightPos;
	public Vector3 i_seatRightRot;
	public float i_seatScale;
	public float i_seatLeftHeightMod;
	public float i_seatRightHeightMod;
	public Vector3 i_wheelPos;
	public Vector3 i_wheelRot;
	public float i_wheelScale;
	public Vector3 i_benchPos;
	public Vector3 i_benchRot;
	public float i_benchScale;
	public Vector3 i_bench_frontPos;
	public Vector3 i_bench_frontRot;
	public float i_bench_frontScale;

	//licence_plate
	protected GameObject ex_licensePlateFront_h;
	protected string ex_licensePlateFront;
	protected string ex_licensePlateFrontTex;
	protected Vector3 ex_licensePlateFrontPos;
	protected Vector3 ex_licensePlateFrontRot;
	protected float ex_licensePlateFrontScale;

	protected GameObject ex_licensePlateRear_h;
	protected string ex_licensePlateRear;
	protected string ex_licensePlateRearTex;
	protected Vector3 ex_licensePlateRearPos;
	protected Vector3 ex_licensePlateRearRot;
	protected float ex_licensePlateRearScale;

	//engine
	public Vector3 e_position;
	public Vector3 e_rotation;
	public float e_scale = 1f;
	protected string e_type;
	protected GameObject e_engine_h;
	public string[] e_swapoptions;

	private string engineSwap = string.Empty;

	private float idleRpm;
	private float idleRpmTorque;
	private float idleRpmCurveBias;
	private float peakRpm;
	private float peakRpmTorque;
	private float peakRpmCurveBias;
	private float maxRpm;
	private float inertia;
	private float engineFrictionTorque;
	private float engineFrictionRotational;
	private float engineFrictionViscous;
	private float limiterTriggerRpm;
	private float[] gearRatio;
	private float finalDriveRatio;
	private float gearChangeTime;

	//driveshaft
	public Vector3 ds_position;
	public Vector3 ds_rotation;
	public float ds_scale = 1f;
	public float ds_length = 1f;
	protected string ds_type;
	protected GameObject ds_h;

	//parts
	protected List<Part> Parts;

	//wheels
	protected Tire[] tire = new Tire[4];

	private GameObject w_frontRightWheel_h;
	private GameObject w_frontLeftWheel_h;
	private GameObject w_rearRightWheel_h;
	private GameObject w_rearLeftWheel_h;
	protected float w_frontWheelMaxSize;
	protected float w_rearWheelMaxSize;
	private bool rimOneSize;

	//loader
	protected bool done = true;

	protected Vector2 l_globalCondition;
	protected Vector2 l_partsConditions;
	protected Vector2 l_panelsConditions;
	protected float l_uniqueMod;
	protected bool l_blockOBD;

	//setupfile
	private string setupFileText;
	/// <summary>
	/// LoadCar waits on this flag after it starts LoadAndPrepareModel.
	/// </summary>
	protected bool modelLoaded;

	private ShadersBackup shadersBackup = new ShadersBackup();

	private bool loadedFromFile;
	public bool moveCarWithWheels = true;

	public bool addInteractiveObject;

	public float rotateWheels;

	public string command;

	private bool isExploding;

	private CarLifter lifter;

	private bool rustIsSwitched;

	private Color tempColor;
	private string tempLivery;
	private float tempLiveryStrength;

	[HideInInspector]
	public bool SaveComplete = true;
	/// <summary>
	/// SwapPart appends to this list without checking for duplicates.
	/// </summary>
	private List<SwapedPart> SwapedParts = new List<SwapedPart>();

	string checkCarPartsBoltsMissingPartID;
	[HideInInspector]
	public string CheckCarBodyMissingPartID;

	[HideInInspector]
	public bool WelderIsConnected;

	[HideInInspector]
	public bool InteriorDetailingToolkitIsConnected;

	[HideInInspector]
	public bool OilbinIsConnected;

	[HideInInspector]
	public bool EngineCraneIsConnected;

	//prop
	public void SetNewLicensePlateNumber(string newLicensePlateNumber, bool isFront)
	{
		if (isFront)
		{
			// A null or empty number falls back to the factory plate number. SetLicensePlateNumber
			// then refreshes the plates.
			licensePlateNumberFront = string.IsNullOrEmpty(newLicensePlateNumber) ? factoryLicensePlateNumber : newLicensePlateNumber;
		}
		else
		{
			licensePlateNumberRear = string.IsNullOrEmpty(newLicensePlateNumber) ? factoryLicensePlateNumber : newLicensePlateNumber;
		}
		SetLicensePlateNumber();
	}

	public int GetOrderConnection()
	{
		return orderConnection;
	}

	public bool GetCustomerCar()
	{
		return customerCar;
	}

	//oil
	public float GetOilLevel()
	{
		return carOilLevel;
	}

	public float GetOilCondition()
	{
		return carOilCondition;
	}

	public void SetOilLevelAndCondition(float level, float condition)
	{
		// Both values are clamped to the range 0 to 1.
		carOilLevel = Mathf.Clamp01(level);
		carOilCondition = Mathf.Clamp01(condition);
	}

	public void SetOilLevel(float level)
	{
		carOilLevel = Mathf.Clamp01(level);
	}

	public void SetOilCondition(float condition)
	{
		carOilCondition = Mathf.Clamp01(condition);
	}

	public void AddOil(float level, float condition)
	{
		// The level is added and clamped first. The condition is raised only if the new level is
		// still below 1. For example, 0.5 + 0.3 = 0.8 also adds the condition, but 0.8 + 0.3
		// clamps to 1 and leaves the condition unchanged.
		SetOilLevel(carOilLevel + level);
		if (carOilLevel < 1f)
		{
			SetOilCondition(carOilCondition + condition);
		}
	}

	public bool IsBodyHidden()
	{
		return bodyHidden;
	}

	//color
	public void SetFactoryColor(Color c)
	{
		factoryColor = c;
	}

	public Color GetFactoryColor()
	{
		return factoryColor;
	}

	public bool CarIsInFactoryColor()
	{
		// Each RGB channel must differ by less than 0.05; alpha is ignored. For example, (0.83,
		// 0.8, 0.8) matches the default factory colour (0.8, 0.8, 0.8).
		return Mathf.Abs(color.r - factoryColor.r) < 0.05f && Mathf.Abs(color.g - factoryColor.g) < 0.05f && Mathf.Abs(color.b - factoryColor.b) < 0.05f;
	}

	public int GetMileage()
	{
		return mileage;
	}

	public void SetMileage(int newMileage)
	{
		mileage = newMileage;
	}

	public void SetRandomMileage(SceneType carFrom)
	{
		// The mileage is drawn from the car's year and the given scene type.
		SetMileage(CarHelper.GetRandomMileage(o_year, carFrom));
	}

	public Color GetColorWithoutAlpha()
	{
		return new Color(color.r, color.g, color.b, 1f);
	}

	public float GetNegotationPriceMod()
	{
		return negotationMod;
	}

	public void SetNegotiationPriceMod(float newMod)
	{
		negotationMod = newMod;
	}

	/// <summary>
	/// Returns the first part with a matching name. If none matches, it returns a new empty carPart
	/// rather than null, so callers can't test for null.
	/// </summary>
	public carPart GetCarPart(string partName)
	{
		foreach (carPart carPart in carParts)
		{
			if (carPart.name == partName)
			{
				return carPart;
			}
		}
		return new carPart();
	}

	public bool IsDefault(string partName)
	{
		// For every part except plates and interior parts that have an InteractiveObject, the
		// comparison uses the tuned ID.
		string b = GetCarPart(partName).GetIDWithTuned();
		string text = string.Empty;
		// License plates always count as default.
		if (partName == "license_plate_front" || partName == "license_plate_rear")
		{
			return true;
		}
		if (partName == "seatLeft" || partName == "seatRight" || partName == "bench" || partName == "benchFront" || partName == "steeringWheel")
		{
			// Looks up the file inside carToLoad + ".cms". ConfigVersion 3 gives "config3.txt" and
			// 0 gives "config.txt". A missing path or file counts as default.
			text = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + ((ConfigVersion != 0) ? ConfigVersion.ToString() : string.Empty) + ".txt", carToLoad + ".cms");
			if (text.Equals(string.Empty) || !File.Exists(text))
			{
				return true;
			}
			// When the handle carries an InteractiveObject, its ID replaces the tuned ID for
			// comparison.
			if ((bool)GetCarPart(partName).handle && (bool)GetCarPart(partName).handle.GetComponent<InteractiveObject>())
			{
				b = GetCarPart(partName).handle.GetComponent<InteractiveObject>().GetID();
			}
			INIUnity iNIUnity = INIFile.Read(text).ToINIUnity();
			switch (partName)
			{
			case "seatLeft":
				// Each interior part is compared with its key in the "5_interior" section. An
				// empty or missing key counts as default.
				return string.IsNullOrEmpty(iNIUnity.GetString("seatLeft", "5_interior", string.Empty)) ? true : (b == iNIUnity.GetString("seatLeft", "5_interior", string.Empty));
			case "seatRight":
				return string.IsNullOrEmpty(iNIUnity.GetString("seatRight", "5_interior", string.Empty)) ? true : (b == iNIUnity.GetString("seatRight", "5_interior", string.Empty));
			case "bench":
				return string.IsNullOrEmpty(iNIUnity.GetString("bench", "5_interior", string.Empty)) ? true : (b == iNIUnity.GetString("bench", "5_interior", string.Empty));
			case "benchFront":
				return string.IsNullOrEmpty(iNIUnity.GetString("benchFront", "5_interior", string.Empty)) ? true : (b == iNIUnity.GetString("benchFront", "5_interior", string.Empty));
			case "steeringWheel":
				// The steering wheel is stored under the key "wheel", not under the part name.
				return string.IsNullOrEmpty(iNIUnity.GetString("wheel", "5_interior", string.Empty)) ? true : (b == iNIUnity.GetString("wheel", "5_interior", string.Empty));
			}
		}
		// Every part other than plates and interior parts is checked against the "tuning" section
		// of the bodyconfig file, which is named the same way as the config file.
		text = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("bodyconfig" + ((ConfigVersion != 0) ? ConfigVersion.ToString() : string.Empty) + ".txt", carToLoad + ".cms");
		if (text.Equals(string.Empty) || !File.Exists(text))
		{
			return true;
		}
		INIContent iNIContent = INIFile.Read(text);
		string @string = iNIContent.GetString(partName, "tuning", string.Empty);
		// With no tuning entry, the part is default only when its tuned ID equals the part name.
		if (@string == string.Empty)
		{
			return b == partName;
		}
		// The "EMPTY" marker counts as default.
		if (@string == "EMPTY" || @string == string.Empty)
		{
			return true;
		}
		return b == iNIContent.GetString(partName, "tuning", string.Empty);
	}

	/// <summary>
	/// Resolves the default part name from the same files IsDefault reads. A missing file yields
	/// partName. Interior parts return their config value, which may be an empty string. Other
	/// parts return their tuning entry, or partName when the entry is empty or "EMPTY".
	/// </summary>
	public string GetDefaultName(string partName)
	{
		string text = string.Empty;
		if (partName == "seatLeft" || partName == "seatRight" || partName == "bench" || partName == "benchFront" || partName == "steeringWheel")
		{
			text = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("config" + ((ConfigVersion != 0) ? ConfigVersion.ToString() : string.Empty) + ".txt", carToLoad + ".cms");
			if (text.Equals(string.Empty) || !File.Exists(text))
			{
				return partName;
			}
			INIUnity iNIUnity = INIFile.Read(text).ToINIUnity();
			switch (partName)
			{
			case "seatLeft":
				return iNIUnity.GetString("seatLeft", "5_interior", string.Empty);
			case "seatRight":
				return iNIUnity.GetString("seatRight", "5_interior", string.Empty);
			case "bench":
				return iNIUnity.GetString("bench", "5_interior", string.Empty);
			case "benchFront":
				return iNIUnity.GetString("benchFront", "5_interior", string.Empty);
			case "steeringWheel":
				return iNIUnity.GetString("wheel", "5_interior", string.Empty);
			}
		}
		text = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("bodyconfig" + ((ConfigVersion != 0) ? ConfigVersion.ToString() : string.Empty) + ".txt", carToLoad + ".cms");
		if (text.Equals(string.Empty) || !File.Exists(text))
		{
			return partName;
		}
		INIContent iNIContent = INIFile.Read(text);
		string @string = iNIContent.GetString(partName, "tuning", string.Empty);
		if (@string == string.Empty || @string == "EMPTY")
		{
			return partName;
		}
		return iNIContent.GetString(partName, "tuning", string.Empty);
	}

	/// <summary>
	/// True if any part lists partName in its mountUnmountWith names.
	/// </summary>
	public bool IsMountUnmoutWith(string partName)
	{
		foreach (carPart carPart in carParts)
		{
			foreach (string mountUnmountWith in carPart.mountUnmountWith)
			{
				if (mountUnmountWith == partName)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first part whose mountUnmountWith names the given part's handle object. If the
	/// handle is missing or nothing matches, the part itself is returned.
	/// </summary>
	public carPart GetMountUnmoutWithMainObject(carPart part)
	{
		foreach (carPart carPart in carParts)
		{
			foreach (string mountUnmountWith in carPart.mountUnmountWith)
			{
				if ((bool)part.handle && mountUnmountWith == part.handle.name)
				{
					return carPart;
				}
			}
		}
		return part;
	}

	public int GetYear()
	{
		return o_year;
	}

	/// <summary>
	/// Replaces a null array with an empty one so callers can always iterate.
	/// </summary>
	public string[] GetLiverys()
	{
		if (o_liveries == null)
		{
			o_liveries = new string[0];
			return o_liveries;
		}
		return o_liveries;
	}

	public string[] GetAllowedColors()
	{
		if (o_allowedColors == null)
		{
			o_allowedColors = new string[1]
			{
				"all"
			};
			return o_allowedColors;
		}
		return o_allowedColors;
	}

	public bool GetRightHandDrive()
	{
		return o_rightHandDrive;
	}

	public GameObject GetLeftSeatHandle()
	{
		return i_seat1_h;
	}

	public float GetSeatScale()
	{
		return i_seatScale;
	}

	public float GetSeatLeftHeightMod()
	{
		return i_seatLeftHeightMod;
	}

	public float GetSeatRightHeightMod()
	{
		return i_seatRightHeightMod;
	}

	public GameObject GetRightSeatHandle()
	{
		return i_seat2_h;
	}

	public GameObject GetSteeringWheelHandle()
	{
		return i_wheel_h;
	}

	public string GetBenchName()
	{
		return i_bench;
	}

	public string GetFrontBenchName()
	{
		return i_bench_front;
	}

	public GameObject GetEngine()
	{
		return e_engine_h;
	}

	public string GetEngineType()
	{
		return e_type;
	}

	public string GetEngineSwap()
	{
		return engineSwap;
	}

	public void SetEngineSwap(string value)
	{
		engineSwap = value;
	}

	public GameObject GetDriveshaft()
	{
		return ds_h;
	}

	public float GetFrontWheelMaxSize()
	{
		return w_frontWheelMaxSize;
	}

	public float GetRearWheelMaxSize()
	{
		return w_rearWheelMaxSize;
	}

	public Tire[] GetTires()
	{
		return tire;
	}

	/// <summary>
	/// Indexes tire by the numeric value of wheelType.
	/// </summary>
	public void SetET(WheelType wheelType, int ET)
	{
		tire[(int)wheelType].w_et = ET;
	}

	public void ResetET()
	{
		// Skips a null array and null entries, setting every present tyre's value to 0.
		if (tire != null)
		{
			for (int i = 0; i < tire.Length; i++)
			{
				if (tire[i] != null)
				{
					tire[i].w_et = 0;
				}
			}
		}
	}

	public int GetET(WheelType wheelType)
	{
		return tire[(int)wheelType].w_et;
	}

	public GameObject GetWheelFRHandle()
	{
		return w_frontRightWheel_h;
	}

	public GameObject GetWheelFLHandle()
	{
		return w_frontLeftWheel_h;
	}

	public GameObject GetWheelRRHandle()
	{
		return w_rearRightWheel_h;
	}

	public GameObject GetWheelRLHandle()
	{
		return w_rearLeftWheel_h;
	}

	public bool IsExploding
	{
		get
		{
			return isExploding;
		}
		private set
		{
			isExploding = value;
		}
	}

	public CarLifter GetConnectedLifter()
	{
		return lifter;
	}

	public void SwapPart(string path, string newPartName)
	{
		SwapedParts.Add(new SwapedPart(path, newPartName));
	}

	public List<Part> GetParts()
	{
		return Parts;
	}

	public List<carPart> GetCarParts()
	{
		return carParts;
	}

	[SerializeField]
	private List<carPart> carParts = new List<carPart>();

	/// <summary>
	/// First applies backupColor to the whole car by passing a null part. Then it copies livery,
	/// paint type and colour part by part, pairing copy[i] with carParts[i], so both lists must be
	/// in the same order and carParts must hold at least copy.Count entries.
	/// </summary>
	public void CopyPartsParameters(List<carPart> copy, Color backupColor)
	{
		bool flag = SetCarColor(null, backupColor);
		for (int i = 0; i < copy.Count; i++)
		{
			flag = SetCarLivery(carParts[i], copy[i].livery, copy[i].liveryStrength);
			flag = SetCarPaintType(carParts[i], (PaintType)copy[i].paintType);
			flag = SetCarColor(carParts[i], copy[i].color);
		}
	}

	public carPart GetCarPart(int no)
	{
		return carParts[no];
	}

	public string GetName()
	{
		return Singleton<CarBundleLoader>.Instance.GetCarName(carToLoad);
	}

	public bool HaveTunedParts()
	{
		// Only mounted parts are checked for tuning.
		foreach (carPart carPart in carParts)
		{
			if (!carPart.unmounted && carPart.IsTuned())
			{
				return true;
			}
		}
		return false;
	}

	public string GetNameWithSufix()
	{
		return Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carToLoad, ConfigVersion);
	}

	public Vector3 GetRootPosition()
	{
		// Returns the zero vector when there is no root.
		if (!root)
		{
			return Vector3.zero;
		}
		return root.transform.position;
	}

	public GameObject GetRoot()
	{
		return root;
	}

	public Transform GetRootTransform()
	{
		return root.transform;
	}

	public bool IsCarLoaded()
	{
		return done;
	}

	public bool IsLoadedFromFile()
	{
		// An empty carToLoad counts as loaded from file.
		if (string.IsNullOrEmpty(carToLoad))
		{
			return true;
		}
		return loadedFromFile;
	}

	public CarLifterState GetCarLifterState()
	{
		if ((bool)lifter)
		{
			CarLifterState carLifterState = lifter.GetCarLifterState();
			return carLifterState;
		}
		// With no lifter connected, the car is treated as on the floor.
		return CarLifterState.OnFloor;
	}

	public bool IsCarOnLifter()
	{
		if ((bool)lifter)
		{
			return true;
		}
		return false;
	}

	public int GetPlaceNo()
	{
		return placeNo;
	}

	public void DeleteCar(bool disconnectGroundPosition)
	{
		if (disconnectGroundPosition)
		{
			groundPosition = null;
		}
		// Frees the place in CarPlaceManager before the shared cleanup runs.
		CarPlaceManager.SetPlaceIsOccuped(this, false);
		DeleteCar();
	}

	public void DeleteCar()
	{
		foreach (carPart carPart in carParts)
		{
			// Each part's livery is cleared before LiverysManager is asked to remove it for this
			// car.
			string livery = carPart.livery;
			carPart.livery = string.Empty;
			Singleton<LiverysManager>.Instance.RemoveLivery(carToLoad, livery);
		}
		carParts = new List<carPart>();
		carToLoad = string.Empty;
		customerCar = false;
		orderConnection = -1;
		licensePlateNumberFront = string.Empty;
		licensePlateNumberRear = string.Empty;
		idleRpm = 0f;
		idleRpmTorque = 0f;
		idleRpmCurveBias = 0f;
		peakRpm = 0f;
		peakRpmTorque = 0f;
		peakRpmCurveBias = 0f;
		maxRpm = 0f;
		inertia = 0f;
		engineFrictionTorque = 0f;
		engineFrictionRotational = 0f;
		engineFrictionViscous = 0f;
		engineSwap = string.Empty;
		limiterTriggerRpm = 0f;
		carFrom = CarFrom.None;
		czapkaOldPos = Vector3.zero;
		sprezynaOldPos = Vector3.zero;
		palakWAmorkuOldPos = Vector3.zero;
		ResetET();
		// Each connected tool is returned to its default position.
		if (WelderIsConnected)
		{
			ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.Welder);
		}
		if (InteriorDetailingToolkitIsConnected)
		{
			ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.InteriorDetailingToolkit);
		}
		if (OilbinIsConnected)
		{
			ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.Oilbin);
		}
		if (EngineCraneIsConnected)
		{
			ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.EngineCrane);
		}
		if ((bool)lifter)
		{
			lifter.DisconnectCar();
		}
		lifter = null;
		s_frontSpringLength = 0f;
		color = Color.white;
		loadedFromFile = false;
		modelLoaded = false;
		// Leaves the loader idle, so IsCarLoaded reports true after a delete.
		done = true;
		if ((bool)root)
		{
			// Materials read through Renderer.materials are per-renderer instances that destroying
			// the object does not free, so they are destroyed explicitly before UnloadUnusedAssets
			// runs.
			Component[] componentsInChildren = root.GetComponentsInChildren<Renderer>(true);
			foreach (Component component in componentsInChildren)
			{
				Material[] materials = (component as Renderer).materials;
				foreach (Material obj in materials)
				{
					UnityEngine.Object.DestroyImmediate(obj);
				}
			}
		}
		bodyHidden = false;
		// Object.Destroy takes effect at the end of the frame, which is why LoadCar yields a frame
		// after DeleteCar.
		UnityEngine.Object.Destroy(root);
		Resources.UnloadUnusedAssets();
	}

	public void SetupLoadPlace(int place)
	{
		placeNo = place;
	}

	private void Start()
	{
		StartCoroutine(Init());
	}

	private IEnumerator Init()
	{
		if (loadOnStart && !string.IsNullOrEmpty(carToLoad))
		{
			// Waits only while a CarBundleLoader instance exists and is not Ready; the inventory
			// wait below works the same way.
			while ((bool)Singleton<CarBundleLoader>.Instance && !Singleton<CarBundleLoader>.Instance.Ready)
			{
				yield return new WaitForEndOfFrame();
			}
			while ((bool)GameInventory.Get() && !GameInventory.Get().IsReady)
			{
				yield return new WaitForEndOfFrame();
			}
			StartCoroutine(LoadCar(carToLoad));
			// StartCoroutine runs LoadCar up to its first yield at once, so done is already false
			// here and the loop really waits for the load.
			while (!IsCarLoaded())
			{
				yield return new WaitForEndOfFrame();
			}
			if (!isFatalException)
			{
				if (!keepNoninstancedMaterials)
				{
					SetCarColor(null, color);
				}
				// Placement happens after the base colour and before any random colour.
				PlaceAtPosition();
				if (randomColor)
				{
					SetRandomCarColor();
				}
			}
		}
	}

	/// <summary>
	/// Reloads the current car with the new config version.
	/// </summary>
	public void ChangeCarVersion(int index)
	{
		ConfigVersion = index;
		Debug.Log(ConfigVersion);
		StartCoroutine(LoadCar(carToLoad));
	}

	public IEnumerator LoadCar(string name)
	{
		Debug.Log("LoadCar " + name);
		done = false;
		if ((bool)root)
		{
			DeleteCar();
			// DeleteCar sets done to true, so it is cleared again to keep the load in progress.
			done = false;
			yield return new WaitForEndOfFrame();
		}
		carToLoad = name;
		// When the config fails, the car is reported to DLCError and flagged fatal, and everything
		// is cleared. DeleteCar also empties carToLoad afterwards.
		if (!LoadConfig(name))
		{
			if ((bool)Singleton<DLCError>.Instance)
			{
				Singleton<DLCError>.Instance.AddToList(carToLoad);
			}
			Debug.LogError("Problem z zaladowaniem configu auta, przerwano ladowanie");
			isFatalException = true;
			done = true;
			DeleteCar();
		}
		else
		{
			StartCoroutine(LoadAndPrepareModel());
			while (!modelLoaded)
			{
				yield return new WaitForEndOfFrame();
			}
			// This short path only builds chassis, wheels, interior and exterior.
			if (loadOnlyWheels)
			{
				CreateChassis();
				SetChassis();
				CreateWheels();
				SetWheelSizes();
				CreateInterior();
				SetInterior();
				CreateExterior();
				SetExterior();
				// License plate text is skipped in the "Thumbnails" scene.
				if (SceneManager.GetActiveScene().name != "Thumbnails")
				{
					SetLicensePlateNumber();
				}
			}
			else
			{
				// Each group is created, then set, in this order. Parts come after the exterior,
				// and the plate text is set before SetParts, SetBlockedBy and
				// SetUnmountWithCarParts.
				SetModelScale();
				CreateChassis();
				SetChassis();
				CreateWheels();
				SetWheelSizes();
				if (addInteractiveObject)
				{
					CreateWheelsIO();
				}
				CreateInterior();
				SetInterior();
				CreateEngine();
				SetEngine();
				CreateDriveshaft();
				SetDriveshaft();
				CreateExterior();
				SetExterior();
				CreateParts();
				if (SceneManager.GetActiveScene().name != "Thumbnails")
				{
					SetLicensePlateNumber();
				}
				SetParts();
				SetBlockedBy();
				SetUnmountWithCarParts();
			}
			if (GameSettings.gfx_lqCarShadows)
			{
				// Low-quality mode turns off shadow casting on the car and adds a single
				// "Other/CarShadow" object under the root.
				CarHelper.TurnOffShadowCasting(root);
				UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Other/CarShadow"), Vector3.zero, Quaternion.identity, root.transform);
			}
			PartScriptCuller partScriptCuller = null;
			// An existing culler is reused. Only a newly added one is registered with
			// PartScriptCullerManager, so each culler is registered once.
			if ((bool)root.GetComponent<PartScriptCuller>())
			{
				partScriptCuller = root.GetComponent<PartScriptCuller>();
			}
			else
			{
				partScriptCuller = root.AddComponent<PartScriptCuller>();
				Singleton<PartScriptCullerManager>.Instance.Add(partScriptCuller);
			}
			partScriptCuller.Init();
			if (!keepNoninstancedMaterials)
			{
				StartCoroutine(SetRustMap());
			}
			done = true;
		}
	}

	public void PrepareCollider()
	{
		// Takes the "collider" object from the bundle, hides its renderer, renames it and makes
		// its MeshCollider convex. It then instantiates it under the model, so the copy carries
		// these settings. A missing collider or MeshRenderer only logs a warning.
		GameObject gameObject = Singleton<CarBundleLoader>.Instance.GetFromBundle(carToLoad + ".cms", "collider") as GameObject;
		if (!gameObject)
		{
			Debug.LogWarning(string.Format("Model {0} nie posiada collidera w bundlu", carToLoad));
			return;
		}
		if (!gameObject.GetComponent<MeshRenderer>())
		{
			Debug.LogWarning(string.Format("Model {0} nie posiada meshrenderera", carToLoad));
			return;
		}
		gameObject.GetComponent<MeshRenderer>().enabled = false;
		gameObject.name = "CarPhysicCollider";
		gameObject.GetComponent<MeshCollider>().convex = true;
		UnityEngine.Object.Instantiate(gameObject, model.transform);
	}

	public void SetModelScale()
	{
		if (!model)
		{
			return;
		}
		model.transform.localScale = Vector3.one * m_scale;
	}

	/// <summary>
	/// Converts the rim size from inches to metres and halves it. For example, 16 gives 16 × 2.54 /
	/// 100 × 0.5 = 0.2032 m.
	/// </summary>
	public float GetRimRadius(int index)
	{
		return (float)tire[index].w_rimSize * 2.54f / 100f * 0.5f;
	}

	/// <summary>
	/// Converts the width from millimetres to metres.
	/// </summary>
	public float GetTireWidth(int index)
	{
		return (float)tire[index].w_wheelWidth / 1000f;
	}

	public float GetWheelRadius(int index)
	{
		// The diameter is the rim plus two sidewalls, where a sidewall is width × tire size / 100.
		// For example, rim 16, width 205 and tire size 55 give (0.4064 + 0.205 × 0.55 × 2) × 0.5 =
		// 0.316 m.
		return ((float)tire[index].w_rimSize * 2.54f / 100f + (float)tire[index].w_wheelWidth / 1000f * (float)tire[index].w_tireSize / 100f * 2f) * 0.5f;
	}

	public Vector3 GetGreaterWheelPoint()
	{
		float[] array = new float[4]
		{
			GetWheelRadius(0),
			GetWheelRadius(1),
			GetWheelRadius(2),
			GetWheelRadius(3)
		};
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			// Picks the first index whose radius is at least every other radius, so ties go to the
			// lower index.
			if (array[i] >= array[0] && array[i] >= array[1] && array[i] >= array[2] && array[i] >= array[3])
			{
				num = i;
				break;
			}
		}
		switch (num)
		{
		case 0:
			return w_frontLeftWheel_h.transform.position;
		case 1:
			return w_frontRightWheel_h.transform.position;
		case 2:
			return w_rearLeftWheel_h.transform.position;
		case 3:
			return w_rearRightWheel_h.transform.position;
		default:
			return Vector3.zero;
		}
	}

	public float GetGreaterWheelRadius()
	{
		float[] array = new float[4]
		{
			GetWheelRadius(0),
			GetWheelRadius(1),
			GetWheelRadius(2),
			GetWheelRadius(3)
		};
		for (int i = 0; i < 4; i++)
		{
			if (array[i] >= array[0] && array[i] >= array[1] && array[i] >= array[2] && array[i] >= array[3])
			{
				return array[i];
			}
		}
		// Reached only if no entry passes the comparisons, such as when a radius is NaN.
		return 1f;
	}
}
