/*
 * Shows a modal tutorial window with a per-tutorial video from StreamingAssets and localized title
 * and text. The OK button bound in Awake and the enter button polled in Update both close it
 * through UIManager.Hide("TutorialWindow"). Show and Hide return early when already in the
 * requested state, and Hide restores the previous game mode. Any video failure sets the global
 * gfx_noVideo flag, which makes this and later calls use the plain background instead of the
 * video.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TutorialWindow : MonoBehaviour
{
	public System.Action<UIWindows, bool> OnActiveStateChanged;

	private bool isEnabled;

	//***Public***
	public void Awake()
	{
		System.Action action = () =>
		{
			// Ignores clicks while the window is hidden or closing.
			if (!isEnabled)
			{
				return;
			}

			UIManager.Get().Hide("TutorialWindow");
		};

		NewHash param = new NewHash("WindowType", "TutorialWindow", "Type", "RunAction", "Action", action);

		transform.Find("OKButton").GetComponent<ButtonAction>().Set(param);
	}

	public void Update()
	{
		if (!isEnabled)
			return;

		if (Singleton<InputManager>.Instance.UIEnterButtonDown())
			UIManager.Get().Hide("TutorialWindow");
	}

	public void Show()
	{
		if (isEnabled)
			return;

		isEnabled = true;
		OnActiveStateChanged(UIWindows.TutorialWindow, true);
		UIManager.Get().SetBlocker(transform);

		LeanTween.cancel(gameObject);

		// Fades in over one second; input is enabled only once the fade completes.
		LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 1, 1).setOnComplete(x =>
		{
			gameObject.GetComponent<CanvasGroup>().interactable = true;
			gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
		}).setEase(LeanTweenType.easeInCubic);

		GameMode.Get().SetCurrentMode(gameMode.UI);
	}

	public void Hide()
	{
		if (!isEnabled)
			return;

		Debug.Log("Hide Tutorial window");

		LeanTween.cancel(gameObject);

		isEnabled = false;
		OnActiveStateChanged(UIWindows.TutorialWindow, false);
		gameObject.GetComponent<CanvasGroup>().interactable = false;
		gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

		// The player is stopped only when video is in use.
		if (!GameSettings.gfx_noVideo)
			transform.Find("Video Player").GetComponent<VideoPlayer>().Stop();

		// No completion handler here, so the object stays active at alpha 0 with input already
		// disabled.
		LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0, 1).setEase(LeanTweenType.easeOutCubic);

		GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
	}

	public bool IsActive()
	{
		return isEnabled;
	}

	public void Prepare(int tutorialID)
	{
		// Shifts the ID by one, so tutorial 0 loads tutorial_1.mp4 and the keys TutorialTitle1 and
		// TutorialDesc1.
		tutorialID++;

		if (!GameSettings.gfx_noVideo)
		{
			VideoPlayer player = transform.Find("Video Player").GetComponent<VideoPlayer>();
			// A playback error sets gfx_noVideo through errorReceived.
			player.errorReceived += (source, message) =>
			{
				errorReceived();
			};

			string path = Application.streamingAssetsPath + "/Movies/tutorial_" + tutorialID + ".mp4";

			if (System.IO.File.Exists(path))
			{
				player.errorReceived += (source, message) =>
				{
					errorReceived();
				};

				player.url = path;
				player.Play();
			}
			else
			{
				errorReceived();
			}

			// Runs after the file check, so a missing file has already set gfx_noVideo and the
			// background is shown instead of the video image.
			transform.Find("VideoBackground").gameObject.SetActive(GameSettings.gfx_noVideo);
			transform.Find("VideoImage").gameObject.SetActive(!GameSettings.gfx_noVideo);

			// Play is skipped when the file is missing, since errorReceived has already set
			// gfx_noVideo.
			if (!GameSettings.gfx_noVideo)
				player.Play();
		}

		transform.Find("TutorialTitle").GetComponent<Text>().text = Localization.Instance.Get("TutorialTitle" + tutorialID);
		transform.Find("TutorialText").GetComponent<Text>().text = Localization.Instance.Get("TutorialDesc" + tutorialID);
	}

	public void errorReceived()
	{
		Debug.Log("CODEC PROBLEM");

		// A global setting, so every later Prepare skips the video entirely.
		GameSettings.gfx_noVideo = true;
	}
}
