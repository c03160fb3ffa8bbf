/// <summary>
/// What GameInit starts: the game, the car editor or the workshop uploader.
/// </summary>
public enum GameRunType
{
	Game,
	CarEditor,
	WorkshopUploader
}
