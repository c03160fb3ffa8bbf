/*
 * Every input query in the game goes through one IInput, created in Awake, and callers reach it
 * only through Singleton<InputManager>.Instance. Each forwarding method returns, or carries out,
 * the IInput member of the same name and adds no logic of its own. Until Awake has run, input is
 * null, so any query made before then throws a NullReferenceException. LastUsedController is the
 * one member that skips the IInput and asks Rewired's ReInput directly.
 */
using Rewired;

/// <summary>
/// The game's input questions, answered by a RewiredInput; Singleton&lt;InputManager&gt;.Instance
/// creates one when no scene holds it.
/// </summary>
public class InputManager : Singleton<InputManager>
{
	/// <summary>
	/// The single backend behind all of the forwarding methods, so changing the class created in
	/// Awake changes every query at once.
	/// </summary>
	private IInput input;

	/// <summary>
	/// The controller type that gave input last, e.g. Joystick after a pad button.
	/// </summary>
	public ControllerType LastUsedController
	{
		// This is asked of Rewired on every read rather than stored, so the answer follows
		// whichever device was used most recently.
		get { return ReInput.controllers.GetLastActiveControllerType(); }
	}

	/// <summary>
	/// Creating the backend here rather than at first use is why nothing may query input before
	/// this component has awoken.
	/// </summary>
	private void Awake()
	{
		input = new RewiredInput();
	}

	/// <summary>
	/// Switches the Gameplay, GameplayMechanic and UI map categories on or off; a flag left out
	/// switches its category off.
	/// </summary>
	public void ChangeInput(bool isSelectEnabled, bool isSinglePlayerEnabled = false, bool isGarageEnabled = false)
	{
		// The flags are passed on by position: isSelectEnabled reaches Gameplay,
		// isSinglePlayerEnabled reaches GameplayMechanic and isGarageEnabled reaches UI. So
		// ChangeInput(true) sends (true, false, false) and leaves only Gameplay switched on.
		input.ChangeInput(isSelectEnabled, isSinglePlayerEnabled, isGarageEnabled);
	}

	/// <summary>
	/// Unlike the members below, this one is keyed by a button ID string, so the buttons it covers
	/// depend on the IDs callers pass, not on member names.
	/// </summary>
	public float GetButtonTimePressed(string buttonID) { return input.GetButtonTimePressed(buttonID); }
	public void CarInputEnable(bool enable) { input.CarInputEnable(enable); }
	public float GameplayMouseX() { return input.GameplayMouseX(); }
	public float GameplayMouseY() { return input.GameplayMouseY(); }
	public bool GameplayActionButtonDown() { return input.GameplayActionButtonDown(); }
	public bool GameplayActionButtonUp() { return input.GameplayActionButtonUp(); }
	public bool GameplayActionButton() { return input.GameplayActionButton(); }
	public bool GameplayInventoryButton() { return input.GameplayInventoryButton(); }
	public bool GameplayTabletButton() { return input.GameplayTabletButton(); }
	public bool GameplayPieMenuButtonDown() { return input.GameplayPieMenuButtonDown(); }
	public float GameplayMechanicRightStickY() { return input.GameplayMechanicRightStickY(); }
	public bool GameplayMechanicActionButtonDown() { return input.GameplayMechanicActionButtonDown(); }
	public bool GameplayMechanicActionButtonUp() { return input.GameplayMechanicActionButtonUp(); }
	public bool GameplayMechanicActionButton() { return input.GameplayMechanicActionButton(); }
	public bool GameplayMechanicExitButtonDown() { return input.GameplayMechanicExitButtonDown(); }
	public bool GameplayMechanicInventoryButton() { return input.GameplayMechanicInventoryButton(); }
	public bool GameplayMechanicTabletButton() { return input.GameplayMechanicTabletButton(); }
	public bool GameplayMechanicPieMenuButtonDown() { return input.GameplayMechanicPieMenuButtonDown(); }
	public bool UIMenuButton() { return input.UIMenuButton(); }
	public bool UIViewButton() { return input.UIViewButton(); }
	public bool UILeftShoulderDown() { return input.UILeftShoulderDown(); }
	public bool UIRightShoulderDown() { return input.UIRightShoulderDown(); }
	public bool UIEnterButtonDown() { return input.UIEnterButtonDown(); }
	public bool UISubmitButtonDown() { return input.UISubmitButtonDown(); }
	public bool UISubmitAltDown() { return input.UISubmitAltDown(); }
	public bool UICancelButtonDown() { return input.UICancelButtonDown(); }
	public bool UIInventoryButton() { return input.UIInventoryButton(); }
	public bool UIPieMenuButtonDown() { return input.UIPieMenuButtonDown(); }
	public float UIHorizontal() { return input.UIHorizontal(); }
	public float UIVertical() { return input.UIVertical(); }
	public bool UIHorizontalButtonLeftDown() { return input.UIHorizontalButtonLeftDown(); }
	public bool UIHorizontalButtonRightDown() { return input.UIHorizontalButtonRightDown(); }
	public bool UIHorizontalButtonLeft() { return input.UIHorizontalButtonLeft(); }
	public bool UIHorizontalButtonRight() { return input.UIHorizontalButtonRight(); }
	public bool UIVerticalButtonUpDown() { return input.UIVerticalButtonUpDown(); }
	public bool UIVerticalButtonDownDown() { return input.UIVerticalButtonDownDown(); }
	public bool UIVerticalButtonUp() { return input.UIVerticalButtonUp(); }
	public bool UIVerticalButtonDown() { return input.UIVerticalButtonDown(); }
	public bool UIPaintshopChangeCamera() { return input.UIPaintshopChangeCamera(); }
	public bool UIButton0() { return input.UIButton0(); }
	public bool UIButton1() { return input.UIButton1(); }
	public float CarVertical() { return input.CarVertical(); }
	public bool CarChangeCamera() { return input.CarChangeCamera(); }
}
