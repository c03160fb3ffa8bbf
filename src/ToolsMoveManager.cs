using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The movable garage equipment (welder, interior detailing toolkit, oil bin, engine crane). A
/// piece is moved next to the car on a place, which connects it to that car, and used on that
/// car; it goes back to where it started when returned or when the car leaves. The welder, the
/// toolkit and the oil bin cost money each use (GlobalData.Cost_Use*).
/// </summary>
public class ToolsMoveManager : MonoBehaviour
{
	public Transform welder;
	public Transform interiorDetailingToolkit;
	public Transform oilbin;
	public Transform engineCrane;
	// Where a tool stands, beside the car's place.
	public Vector3 offsetFromPlace = new Vector3(1.5f, 0f, 0f);

	private static ToolsMoveManager m_instance;
	private Dictionary<IOSpecialType, CarLoader> connected = new Dictionary<IOSpecialType, CarLoader>();
	private Dictionary<IOSpecialType, Pose> defaults = new Dictionary<IOSpecialType, Pose>();

	private struct Pose
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public static ToolsMoveManager Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<ToolsMoveManager>();
		}
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
	}

	// The crane mounts as well as unmounts.
	private static IOSpecialType Tool(IOSpecialType type)
	{
		return type == IOSpecialType.EngineCraneMount ? IOSpecialType.EngineCrane : type;
	}

	public Transform GetTool(IOSpecialType type)
	{
		switch (Tool(type))
		{
		case IOSpecialType.Welder:
			return welder;
		case IOSpecialType.InteriorDetailingToolkit:
			return interiorDetailingToolkit;
		case IOSpecialType.Oilbin:
			return oilbin;
		case IOSpecialType.EngineCrane:
			return engineCrane;
		}
		return null;
	}

	public CarLoader GetConnectedCarLoader(IOSpecialType type)
	{
		CarLoader carLoader;
		connected.TryGetValue(Tool(type), out carLoader);
		return carLoader ? carLoader : null;
	}

	public bool CanUseEquipment(IOSpecialType type)
	{
		return GetConnectedCarLoader(type) != null;
	}

	/// <summary>
	/// A tool can go to a place with a car that it is not already at.
	/// </summary>
	public bool CanMove(IOSpecialType type, CarPlace place)
	{
		CarLoader carLoader = CarLoaderPlaces.Get().GetCarLoaderForPlace(place);
		return enabled && GetTool(type) && carLoader && GetConnectedCarLoader(type) != carLoader;
	}

	public void MoveTo(IOSpecialType type, CarPlace place)
	{
		if (!CanMove(type, place))
		{
			return;
		}
		SetOnDefaultPosition(type);
		CarLoader carLoader = CarLoaderPlaces.Get().GetCarLoaderForPlace(place);
		Transform tool = GetTool(type);
		// The pose before the first move is where the tool belongs.
		if (!defaults.ContainsKey(Tool(type)))
		{
			defaults[Tool(type)] = new Pose { position = tool.position, rotation = tool.rotation };
		}
		Transform placeTransform = carLoader.groundPosition;
		tool.position = placeTransform.position + placeTransform.rotation * offsetFromPlace;
		tool.rotation = placeTransform.rotation;
		connected[Tool(type)] = carLoader;
		SetConnected(carLoader, Tool(type), true);
	}

	public void SetOnDefaultPosition(IOSpecialType type)
	{
		type = Tool(type);
		Transform tool = GetTool(type);
		Pose pose;
		if (tool && defaults.TryGetValue(type, out pose))
		{
			tool.position = pose.position;
			tool.rotation = pose.rotation;
		}
		CarLoader carLoader = GetConnectedCarLoader(type);
		if (carLoader)
		{
			SetConnected(carLoader, type, false);
		}
		connected.Remove(type);
	}

	/// <summary>
	/// Uses the tool on its car: the welder repairs the body, the toolkit the interior, the oil bin
	/// drains the oil, the crane takes the engine out (EngineCraneMount puts one in).
	/// </summary>
	public void Use(IOSpecialType type)
	{
		CarLoader carLoader = GetConnectedCarLoader(type);
		if (!carLoader)
		{
			return;
		}
		switch (type)
		{
		case IOSpecialType.Welder:
			GlobalData.AddPlayerMoney(-GlobalData.Cost_UseWelder);
			carLoader.UseWelder();
			break;
		case IOSpecialType.InteriorDetailingToolkit:
			GlobalData.AddPlayerMoney(-GlobalData.Cost_UseInteriorDetailingToolkit);
			carLoader.UseInteriorDetailingToolkit();
			break;
		case IOSpecialType.Oilbin:
			if (carLoader.GetOilLevel() > 0f)
			{
				GlobalData.AddPlayerMoney(-GlobalData.Cost_UseOilbin);
			}
			carLoader.UseOilbin();
			break;
		case IOSpecialType.EngineCrane:
			carLoader.UseEngineCrane();
			break;
		case IOSpecialType.EngineCraneMount:
			carLoader.UseEngineCraneMount();
			break;
		}
	}

	private static void SetConnected(CarLoader carLoader, IOSpecialType type, bool b)
	{
		switch (type)
		{
		case IOSpecialType.Welder:
			carLoader.WelderIsConnected = b;
			break;
		case IOSpecialType.InteriorDetailingToolkit:
			carLoader.InteriorDetailingToolkitIsConnected = b;
			break;
		case IOSpecialType.Oilbin:
			carLoader.OilbinIsConnected = b;
			break;
		case IOSpecialType.EngineCrane:
			carLoader.EngineCraneIsConnected = b;
			break;
		}
	}
}
