/// <summary>
/// Item list categories in sort-button order. UIManager.Sort parses the category name into this
/// index: All 0, the part groups 1 to 6, Group 7.
/// </summary>
public enum ItemCategoryType
{
	All,
	Engine,
	Suspension,
	Brakes,
	Exhaust,
	Gearbox,
	Body,
	Group
}
