/*
 * Implements IInput by forwarding every query to Rewired player 0. Each method maps to one action
 * name string, which must match an action defined in the Rewired setup. Axis methods return floats
 * and button methods return bools. ChangeInput and CarInputEnable switch whole map categories on
 * or off, which decides which of these actions respond. Construction must happen after Rewired is
 * initialized, because the player is fetched in the constructor and every method reads it.
 */
using Rewired;

public class RewiredInput : IInput
{
	private int playerId;

	/// <summary>
	/// Fetched once in the constructor and shared by every query below.
	/// </summary>
	private Player player;

	/// <summary>
	/// ReInput.players must already exist here. hasMouse assigns the mouse to this player so mouse
	/// input can drive its actions.
	/// </summary>
	public RewiredInput()
	{
		player = ReInput.players.GetPlayer(0);
		player.controllers.hasMouse = true;
	}

	/// <summary>
	/// Sets all three categories on every call, so a false argument turns that category off:
	/// ChangeInput(false, false, true) leaves only the UI maps active. The Car category is
	/// untouched here and is switched by CarInputEnable.
	/// </summary>
	public void ChangeInput(bool Gameplay, bool GameplayMechanic, bool UI)
	{
		player.controllers.maps.SetMapsEnabled(Gameplay, "Gameplay");
		player.controllers.maps.SetMapsEnabled(GameplayMechanic, "GameplayMechanic");
		player.controllers.maps.SetMapsEnabled(UI, "UI");
	}

	/// <summary>
	/// Returns how long the named action has been held, for callers that pass their own action
	/// name.
	/// </summary>
	public float GetButtonTimePressed(string buttonID)
	{
		return player.GetButtonTimePressed(buttonID);
	}

	/// <summary>
	/// Unlike GetButtonDown, this can be true again on later frames while the button stays held.
	/// </summary>
	public bool GetButtonRepeating(string buttonID)
	{
		return player.GetButtonRepeating(buttonID);
	}

	public void CarInputEnable(bool enable)
	{
		player.controllers.maps.SetMapsEnabled(enable, "Car");
	}

	/// <summary>
	/// Movement is read raw, while the mouse look axes below go through GetAxis.
	/// </summary>
	public float GameplayHorizontal()
	{
		return player.GetAxisRaw("Horizontal");
	}

	public float GameplayVertical()
	{
		return player.GetAxisRaw("Vertical");
	}

	public float GameplayMouseX()
	{
		return player.GetAxis("Mouse X");
	}

	public float GameplayMouseY()
	{
		return player.GetAxis("Mouse Y");
	}

	/// <summary>
	/// The three Crouch methods read one action: Up is true only on the release frame, Down only on
	/// the press frame, and GameplayCrouch on every frame it is held.
	/// </summary>
	public bool GameplayCrouchUp()
	{
		return player.GetButtonUp("Crouch");
	}

	public bool GameplayCrouchDown()
	{
		return player.GetButtonDown("Crouch");
	}

	public bool GameplayCrouch()
	{
		return player.GetButton("Crouch");
	}

	public bool GameplayActionButtonDown()
	{
		return player.GetButtonDown("Action");
	}

	public bool GameplayActionButtonUp()
	{
		return player.GetButtonUp("Action");
	}

	public bool GameplayActionButton()
	{
		return player.GetButton("Action");
	}

	/// <summary>
	/// Held duration of the same Action button, in seconds.
	/// </summary>
	public float GameplayActionButtonTime()
	{
		return player.GetButtonTimePressed("Action");
	}

	/// <summary>
	/// True once per press, not on every frame while held.
	/// </summary>
	public bool GameplayInventoryButton()
	{
		return player.GetButtonDown("Inventory");
	}

	public bool GameplayTabletButton()
	{
		return player.GetButtonDown("ShowTablet");
	}

	public bool GameplayPieMenuButtonDown()
	{
		return player.GetButtonDown("PieMenu");
	}

	public bool GameplayPieMenuButtonUp()
	{
		return player.GetButtonUp("PieMenu");
	}

	public bool GameplayPieMenuButton()
	{
		return player.GetButton("PieMenu");
	}

	/// <summary>
	/// These camera methods report held state, so they stay true for as long as the button is down.
	/// </summary>
	public bool GameplayCameraHeight()
	{
		return player.GetButton("CameraHeight");
	}

	public bool GameplayCameraZoom()
	{
		return player.GetButton("CameraZoom");
	}

	public bool GameplayCameraRotate()
	{
		return player.GetButton("CameraRotate");
	}

	public bool GameplayCameraFocusLength()
	{
		return player.GetButton("CameraFocusLength");
	}

	/// <summary>
	/// Mechanic mode reads its own actions, named with a Mechanic suffix, rather than the Gameplay
	/// movement and look axes.
	/// </summary>
	public float GameplayMechanicLeftStickX()
	{
		return player.GetAxis("HorizontalMechanic");
	}

	public float GameplayMechanicLeftStickY()
	{
		return player.GetAxis("VerticalMechanic");
	}

	public float GameplayMechanicRightStickX()
	{
		return player.GetAxis("Mouse XMechanic");
	}

	public float GameplayMechanicRightStickY()
	{
		return player.GetAxis("Mouse YMechanic");
	}

	/// <summary>
	/// Same actions as the two right-stick methods above, read with GetAxisRaw instead of GetAxis.
	/// </summary>
	public float GameplayMechanicRightStickXRaw()
	{
		return player.GetAxisRaw("Mouse XMechanic");
	}

	public float GameplayMechanicRightStickYRaw()
	{
		return player.GetAxisRaw("Mouse YMechanic");
	}

	/// <summary>
	/// Both trigger methods return axis values, not button states.
	/// </summary>
	public float GameplayMechanicLeftShoulder2()
	{
		return player.GetAxis("ForwardCameraMechanic");
	}

	public float GameplayMechanicRightShoulder2()
	{
		return player.GetAxis("BackCameraMechanic");
	}

	public bool GameplayMechanicActionButtonDown()
	{
		return player.GetButtonDown("ActionMechanic");
	}

	public bool GameplayMechanicActionButtonUp()
	{
		return player.GetButtonUp("ActionMechanic");
	}

	public bool GameplayMechanicActionButton()
	{
		return player.GetButton("ActionMechanic");
	}

	/// <summary>
	/// Only a press edge is reported, so holding the button does not fire it again.
	/// </summary>
	public bool GameplayMechanicExitButtonDown()
	{
		return player.GetButtonDown("ExitFromMechanic");
	}

	public bool GameplayMechanicInventoryButton()
	{
		return player.GetButtonDown("InventoryMechanic");
	}

	public bool GameplayMechanicTabletButton()
	{
		return player.GetButtonDown("ShowTabletMechanic");
	}

	public bool GameplayMechanicPieMenuButtonDown()
	{
		return player.GetButtonDown("PieMenuMechanic");
	}

	public bool GameplayMechanicPieMenuButtonUp()
	{
		return player.GetButtonUp("PieMenuMechanic");
	}

	public bool GameplayMechanicPieMenuButton()
	{
		return player.GetButton("PieMenuMechanic");
	}

	/// <summary>
	/// UI methods read actions with a UI prefix, which belong to the maps switched by the UI flag
	/// of ChangeInput.
	/// </summary>
	public bool UIMenuButton()
	{
		return player.GetButtonDown("UIMenuButton");
	}

	public bool UIViewButton()
	{
		return player.GetButtonDown("UIViewButton");
	}

	public bool UILeftShoulderDown()
	{
		return player.GetButtonDown("UILeftShoulder");
	}

	public bool UIRightShoulderDown()
	{
		return player.GetButtonDown("UIRightShoulder");
	}

	public bool UIEnterButtonDown()
	{
		return player.GetButtonDown("UIEnter");
	}

	public bool UISubmitButtonDown()
	{
		return player.GetButtonDown("UISubmit");
	}

	public bool UISubmitAltDown()
	{
		return player.GetButtonDown("UISubmitAlt");
	}

	public bool UICancelButtonDown()
	{
		return player.GetButtonDown("UICancel");
	}

	public bool UIInventoryButton()
	{
		return player.GetButtonDown("UIInventory");
	}

	public bool UIPieMenuButtonDown()
	{
		return player.GetButtonDown("UIPieMenu");
	}

	public bool UIPieMenuButtonUp()
	{
		return player.GetButtonUp("UIPieMenu");
	}

	public bool UIPieMenuButton()
	{
		return player.GetButton("UIPieMenu");
	}

	/// <summary>
	/// Held state, unlike UIPieMenuButtonDown, which reports only the press frame.
	/// </summary>
	public bool UIPieMenuButtonCancel()
	{
		return player.GetButton("UIPieMenuCancel");
	}

	public float UIHorizontal()
	{
		return player.GetAxisRaw("UIHorizontal");
	}

	public float UIVertical()
	{
		return player.GetAxisRaw("UIVertical");
	}

	/// <summary>
	/// An axis reading, while the Left and Right methods below read the same direction as separate
	/// buttons.
	/// </summary>
	public float UIHorizontalButton()
	{
		return player.GetAxisRaw("UIHorizontalButton");
	}

	public bool UIHorizontalButtonLeftDown()
	{
		return player.GetButtonDown("UIHorizontalButtonLeft");
	}

	public bool UIHorizontalButtonRightDown()
	{
		return player.GetButtonDown("UIHorizontalButtonRight");
	}

	public bool UIHorizontalButtonLeft()
	{
		return player.GetButton("UIHorizontalButtonLeft");
	}

	public bool UIHorizontalButtonRight()
	{
		return player.GetButton("UIHorizontalButtonRight");
	}

	public bool UIVerticalButtonUpDown()
	{
		return player.GetButtonDown("UIVerticalButtonUp");
	}

	public bool UIVerticalButtonDownDown()
	{
		return player.GetButtonDown("UIVerticalButtonDown");
	}

	public bool UIVerticalButtonUp()
	{
		return player.GetButton("UIVerticalButtonUp");
	}

	public bool UIVerticalButtonDown()
	{
		return player.GetButton("UIVerticalButtonDown");
	}

	public bool UIPaintshopChangeCamera()
	{
		return player.GetButtonDown("UIChangePaintshopCamera");
	}

	public float UIVerticalButton()
	{
		return player.GetAxisRaw("UIVerticalButton");
	}

	/// <summary>
	/// Reads the same raw axis as UIHorizontal, so both always return the same value.
	/// </summary>
	public float UIHorizontalRaw()
	{
		return player.GetAxisRaw("UIHorizontal");
	}

	/// <summary>
	/// Reads the same raw axis as UIVertical, so both always return the same value.
	/// </summary>
	public float UIVerticalRaw()
	{
		return player.GetAxisRaw("UIVertical");
	}

	/// <summary>
	/// Held state, so callers can check it together with another button press.
	/// </summary>
	public bool UISubmitModifier()
	{
		return player.GetButton("UISubmitModifier");
	}

	public bool UIButton0()
	{
		return player.GetButtonDown("UIButton0");
	}

	public bool UIButton1()
	{
		return player.GetButtonDown("UIButton1");
	}

	/// <summary>
	/// CarHorizontal and CarHorizontalRaw read the same HorizontalCar action through GetAxis and
	/// GetAxisRaw.
	/// </summary>
	public float CarHorizontal()
	{
		return player.GetAxis("HorizontalCar");
	}

	public float CarHorizontalRaw()
	{
		return player.GetAxisRaw("HorizontalCar");
	}

	public float CarVertical()
	{
		return player.GetAxis("VerticalCar");
	}

	public float CarHandbrake()
	{
		return player.GetAxis("HandBrakeCar");
	}

	/// <summary>
	/// Gear changes fire once per press, so holding the button shifts only one gear.
	/// </summary>
	public bool GearUp()
	{
		return player.GetButtonDown("GearUp");
	}

	public bool GearDown()
	{
		return player.GetButtonDown("GearDown");
	}

	public bool CarChangeCamera()
	{
		return player.GetButtonDown("ChangeCamera");
	}

	public float CameraMoveX()
	{
		return player.GetAxis("CameraMoveX");
	}

	public float CameraMoveY()
	{
		return player.GetAxis("CameraMoveY");
	}

	public float CameraScroll()
	{
		return player.GetAxis("CameraScroll");
	}

	/// <summary>
	/// Always returns false and reads no action.
	/// </summary>
	public bool CarThrottle()
	{
		return false;
	}
}
