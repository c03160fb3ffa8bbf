/// <summary>
/// The input questions InputManager asks; RewiredInput answers them from Rewired.
/// </summary>
public interface IInput
{
	/// <summary>
	/// Position, not name, decides which category each flag switches: InputManager passes its
	/// differently named parameters straight through in this order.
	/// </summary>
	void ChangeInput(bool Gameplay, bool GameplayMechanic, bool UI);
	/// <summary>
	/// This is the only member keyed by a string, so any button the backend knows can be asked
	/// about without adding a member here.
	/// </summary>
	float GetButtonTimePressed(string buttonID);
	void CarInputEnable(bool enable);
	float GameplayMouseX();
	float GameplayMouseY();
	bool GameplayActionButtonDown();
	bool GameplayActionButtonUp();
	bool GameplayActionButton();
	bool GameplayInventoryButton();
	bool GameplayTabletButton();
	bool GameplayPieMenuButtonDown();
	float GameplayMechanicRightStickY();
	bool GameplayMechanicActionButtonDown();
	bool GameplayMechanicActionButtonUp();
	bool GameplayMechanicActionButton();
	bool GameplayMechanicExitButtonDown();
	bool GameplayMechanicInventoryButton();
	bool GameplayMechanicTabletButton();
	bool GameplayMechanicPieMenuButtonDown();
	bool UIMenuButton();
	bool UIViewButton();
	bool UILeftShoulderDown();
	bool UIRightShoulderDown();
	bool UIEnterButtonDown();
	bool UISubmitButtonDown();
	bool UISubmitAltDown();
	bool UICancelButtonDown();
	bool UIInventoryButton();
	bool UIPieMenuButtonDown();
	float UIHorizontal();
	float UIVertical();
	bool UIHorizontalButtonLeftDown();
	bool UIHorizontalButtonRightDown();
	bool UIHorizontalButtonLeft();
	bool UIHorizontalButtonRight();
	bool UIVerticalButtonUpDown();
	bool UIVerticalButtonDownDown();
	bool UIVerticalButtonUp();
	bool UIVerticalButtonDown();
	bool UIPaintshopChangeCamera();
	bool UIButton0();
	bool UIButton1();
	float CarVertical();
	bool CarChangeCamera();
}
