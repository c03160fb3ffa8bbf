using UnityEngine;

/// <summary>
/// The current interaction mode of the scene and the one before it, so a window that switched to
/// UI can hand back the mode it interrupted. The previous mode is None until the first change.
/// </summary>
public class GameMode : MonoBehaviour
{
	private static GameMode m_instance;

	[SerializeField]
	private gameMode currentMode;

	private gameMode previousMode = gameMode.None;

	public static GameMode Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<GameMode>();
		}
		return m_instance;
	}

	public gameMode GetCurrentMode()
	{
		return currentMode;
	}

	public gameMode GetPreviousMode()
	{
		return previousMode;
	}

	public bool CompareWithCurrentMode(gameMode mode)
	{
		return currentMode == mode;
	}

	/// <summary>
	/// The old mode becomes the previous one when the mode changes. Work modes show
	/// the single game-mode popup ("mode_" + name); walking, driving and photo modes remove it, and
	/// UI leaves it as it is under the window. Photo mode turns on here; GameScript turns it off.
	/// </summary>
	public void SetCurrentMode(gameMode mode)
	{
		if (mode != currentMode)
		{
			previousMode = currentMode;
		}
		currentMode = mode;
		if (mode == gameMode.PhotoMode)
		{
			StartCoroutine(PhotoMode.Get().EnablePhotoMode());
		}
		if (!UIManager.Get() || mode == gameMode.UI)
		{
			return;
		}
		if (mode == gameMode.Garage || mode == gameMode.None || mode == gameMode.CarDrive || mode == gameMode.PhotoMode || mode == gameMode.Benchmark)
		{
			UIManager.Get().HidePopup();
		}
		else
		{
			UIManager.Get().ShowPopup(string.Empty, mode.ToString(), PopupType.GameMode);
		}
	}

	/// <summary>
	/// Part selection on the clicked system; GameScript then points the orbit camera at it.
	/// </summary>
	public void SetPartSelectMode(Transform system)
	{
		SetCurrentMode(gameMode.PartSelect);
	}
}
