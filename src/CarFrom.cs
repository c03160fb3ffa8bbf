/// <summary>
/// Where the car in a CarLoader was bought; None is the default.
/// </summary>
public enum CarFrom
{
	None,
	Salon
}
