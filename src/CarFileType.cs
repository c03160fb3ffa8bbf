/// <summary>
/// Where a car's files come from: the game's own StreamingAssets folder or a workshop mod.
/// </summary>
public enum CarFileType
{
	Build,
	MOD
}
