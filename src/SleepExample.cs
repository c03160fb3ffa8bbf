/// <summary>
/// Implements IExample with no members of its own.
/// </summary>
public class SleepExample : IExample
{
}
