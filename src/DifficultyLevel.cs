/// <summary>
/// Stored as its int in GlobalData and profile difficulty.txt. Off = 0 is what a save without a
/// level holds; DifficultyManager turns it into Normal.
/// </summary>
public enum DifficultyLevel
{
	Off,
	Normal,
	Expert,
	Sandbox
}
