/// <summary>
/// Kind of element taken from the UI description pool.
/// </summary>
public enum DescriptionType
{
	Text,
	Image
}
