using UnityEngine;

/// <summary>
/// What the player points at, as GameScript holds it. prevTransform is the object last reported
/// as pointed at; clearing it makes the object count as newly pointed at.
/// </summary>
public class Raycast : MonoBehaviour
{
	[HideInInspector]
	public Transform prevTransform;
	// How far the player reaches, and how long the action button is held for a hold.
	public float range = 5f;
	public float holdTime = 0.5f;

	// Walking the garage the pointer takes interactive objects; working on a system, its parts.
	private static readonly gameMode[] ioModes = { gameMode.Garage, gameMode.GarageDisassemble, gameMode.GarageAssemble, gameMode.InteriorDisassemble,
		gameMode.InteriorAssemble, gameMode.Interior, gameMode.GroupUnMount, gameMode.GroupMount };
	private static readonly gameMode[] partModes = { gameMode.PartSelect, gameMode.PartSelectMount, gameMode.PartMount, gameMode.PartUnMount, gameMode.ExamineCondition };
	private bool holdDone;

	/// <summary>
	/// Each frame: what the centre of the main camera points at goes to GameScript when it changes,
	/// and the action button clicks (ClickIO(0)) or, held, holds (ClickIO(1)) on the object pointed
	/// at. In the group modes a click takes the pointed system off as a group, or mounts one on it.
	/// Parts take their own clicks (PartScript).
	/// </summary>
	private void Update()
	{
		GameScript gameScript = GameScript.Get();
		Camera camera = Camera.main;
		if (!gameScript || !camera || !GameMode.Get())
		{
			return;
		}
		gameMode mode = GameMode.Get().GetCurrentMode();
		bool onParts = System.Array.IndexOf(partModes, mode) != -1;
		if (!onParts && System.Array.IndexOf(ioModes, mode) == -1)
		{
			return;
		}
		RaycastHit hit;
		Transform target = Physics.Raycast(camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit, range) ? hit.transform : null;
		InteractiveObject io = target ? target.GetComponentInParent<InteractiveObject>() : null;
		if (io && (!io.on || !io.enabled))
		{
			io = null;
		}
		if (target != prevTransform)
		{
			prevTransform = target;
			if (onParts)
			{
				gameScript.SetPartMouseOver(target ? target.GetComponentInParent<PartScript>() : null);
			}
			else if (io)
			{
				gameScript.SetCanCountTime(false);
				gameScript.SetIOMouseOver(io.gameObject, io.type, io);
				gameScript.SetMachineOnMouseOverType(io.specialType);
			}
			else
			{
				gameScript.SetMachineOnMouseOverType(IOSpecialType.None);
				gameScript.StartCountTimeToSetIOMouseOverNull();
			}
		}
		InputManager input = Singleton<InputManager>.Instance;
		if (input.GameplayMechanicActionButtonDown())
		{
			holdDone = false;
		}
		bool hold = input.GameplayMechanicActionButton() && input.GetButtonTimePressed("ActionMechanic") >= holdTime;
		// Only an object GameScript still holds (a car moved away clears it) takes the click.
		if (onParts || !io || io.gameObject != gameScript.GetIOMouseOverGO() || holdDone || !(hold || input.GameplayMechanicActionButtonUp()))
		{
			return;
		}
		holdDone = hold;
		if (hold)
		{
			gameScript.ClickIO(1);
		}
		else if (mode == gameMode.GroupUnMount && io.GetComponentInChildren<PartScript>(true))
		{
			GameManager.Get().ActionUnMountGroup(io);
		}
		else if (mode == gameMode.GroupMount && io.GetComponentInChildren<PartScript>(true))
		{
			GameManager.Get().SetMountGroup(io);
			GameManager.Get().ActionMountGroup(io);
		}
		else
		{
			gameScript.ClickIO(0);
		}
		// What the click changed (the mode, the camera) is taken as newly pointed at next frame.
		prevTransform = null;
	}

	/// <summary>
	/// The item ID of the part or car panel pointed at (for the shopping list), or an empty string.
	/// </summary>
	public string GetRaycastOnItemName()
	{
		GameScript gameScript = GameScript.Get();
		if (!gameScript)
		{
			return string.Empty;
		}
		if (gameScript.GetPartMouseOver())
		{
			return gameScript.GetPartMouseOver().GetIDWithTuned();
		}
		carPart part = gameScript.GetIOMouseOverCarLoader();
		if (part != null && part.handle)
		{
			return gameScript.GetIOMouseOverCarLoader2().carToLoad + "-" + part.GetIDWithTuned();
		}
		return string.Empty;
	}
}
