/// <summary>
/// Which window a ButtonsWindowMenu is.
/// </summary>
public enum ButtonsWindowType
{
	Difficulty,
	PauseQuitMenu,
	ShowroomCarVersion,
	SortingMenu,
	WarehouseChangeWindow
}
