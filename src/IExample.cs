/// <summary>
/// Marks the platform example classes; it declares nothing.
/// </summary>
public interface IExample
{
}
