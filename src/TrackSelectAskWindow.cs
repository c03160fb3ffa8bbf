/*
 * Lists the player's custom tracks as buttons in a modal window that fades in and out with
 * LeanTween. Show raises OnActiveStateChanged, sets the UI blocker and calls Prepare to build one
 * button per track. Only when the fade-in finishes does it enable input. Prepare reads each track
 * folder's preview image and upload_config.txt, and writes the config values back onto the
 * inventory's CustomTrack objects. In the CustomTrack scene each button gets an action that stores
 * the folder path in GlobalData and asks GameManager to load the scene. In console mode the same
 * actions are also registered with UIGridManager for pad navigation.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TrackSelectAskWindow : MonoBehaviour
{
	/// <summary>
	/// Flips as soon as Show or Hide is called, before the fade runs, so IsActive reports the
	/// target state even mid-tween.
	/// </summary>
	private bool isEnabled;

	public System.Action<UIWindows, bool> OnActiveStateChanged;

	//***Public***

	public void Show(SceneType sceneType)
	{
		isEnabled = true;
		// Invoked without a null check, so a listener must be attached before Show or Hide is
		// called.
		OnActiveStateChanged(UIWindows.TrackSelectAskWindow, true);
		UIManager.Get().SetBlocker(transform);
		transform.Find("Text").GetComponent<TextLocalize>().SetText("GUI_SelectMapQuestion");
		Prepare(sceneType);

		// Cancels a running fade-out, whose completion would otherwise deactivate the object after
		// this Show.
		LeanTween.cancel(gameObject);
		gameObject.SetActive(true);
		// Input and raycasts are enabled only after alpha reaches 1, so clicks during the fade-in
		// are ignored.
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete(x =>
		{
			GetComponent<CanvasGroup>().interactable = true;
			GetComponent<CanvasGroup>().blocksRaycasts = true;
			if (GameSettings.ConsoleMode)
			{
				GetComponent<UIGridManager>().enabled = true;
			}

			// A value of 1 puts the vertical scrollbar at the top.
			UIManager.Get().ResetScrollbar(transform.Find("Scroll View/Scrollbar Vertical"), 1f);
		});

		GameMode.Get().SetCurrentMode(gameMode.UI);
		UIManager.Get().SetIODescription(string.Empty, UIHelper.SelectAskWindow);
	}

	public void Hide()
	{
		LeanTween.cancel(gameObject);

		// Touches the CarSelectAskWindow component that shares this GameObject.
		GetComponent<CarSelectAskWindow>().SetEnabled(false);
		GetComponent<CarSelectAskWindow>().isTrackSelect = true;
		isEnabled = false;
		OnActiveStateChanged(UIWindows.TrackSelectAskWindow, false);
		// Input is cut off immediately, while the fade-out is still playing.
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.2f).setOnComplete(x =>
		{
			gameObject.SetActive(false);
			// The content offset is reset after the fade, so the next Show starts scrolled to the
			// start.
			transform.Find("Scroll View/Viewport/Content").gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuMap);
		});
	}

	public bool IsActive()
	{
		return isEnabled;
	}

	public void Prepare(SceneType sceneType)
	{
		GameObject carButtonPrefab = Resources.Load<GameObject>("UI/SelectCarButton");
		List<CustomTrack> customTracks = GameInventory.Get().GetCustomTrackList();
		int counter = 0;

		if (GameSettings.ConsoleMode)
		{
			GetComponent<UIGridManager>().ClearGrid();
		}

		foreach (CustomTrack track in customTracks)
		{
			if (customTracks == null || customTracks.Count <= 0)
			{
				return;
			}

			GameObject carButton = Instantiate(carButtonPrefab, transform.Find("Scroll View/Viewport/Content"));
			//ADD PNG
			if (File.Exists(track.pathToFolder + "/upload_preview.png"))
			{
				byte[] fileData = File.ReadAllBytes(track.pathToFolder + "/upload_preview.png");
				Texture2D texture = null;
				// LoadImage resizes the texture to the image's own size, so 177x100 is only the
				// starting size.
				texture = new Texture2D(177, 100, TextureFormat.ARGB32, false);
				texture.LoadImage(fileData);
				Sprite NewSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
				carButton.transform.Find("CarImage").GetComponent<Image>().sprite = NewSprite;
			}
			//Build package text
			INI.INIUnity data = new INI.INIUnity();
			// A button is instantiated for every track, but only a folder with a config file gets
			// a name and, in the CustomTrack scene, an action.
			if (File.Exists(track.pathToFolder + "/upload_config.txt"))
			{
				data = INI.INIFile.Read(track.pathToFolder + "/upload_config.txt").ToINIUnity();

				string packageName = data.GetString("package_name", "General");

				// Missing keys fall back to gravity (0, -9.81, 0), render distance 3000 and
				// post-processing left on. The values are stored on the shared track object for
				// later readers.
				track.type = data.GetString("type_track", "General");
				track.gravity = data.GetVector3("gravity", "General", new Vector3(0, -9.81f, 0));
				track.cameraRenderingDistance = data.GetInt("render_distance", "General", 3000);
				track.disablePostProcessing = data.GetBool("disable_post_processing", "General", false);

				carButton.transform.Find("TextCarName").GetComponent<Text>().text = packageName;

				// For any other scene type the button shows its name but gets no action.
				if (sceneType == SceneType.CustomTrack)
				{
					System.Action action = () =>
					{
						GlobalData.CustomTrackPathToFolder = track.pathToFolder;
						GameManager.Get().SelectSceneToLoad("Custom_track", SceneType.CustomTrack, true);

						Debug.Log("Wybrano na tor testowy " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
					};

					NewHash param = new NewHash("WindowType", "TrackSelectAskWindow", "Type", "RunAction", "Action", action);

					carButton.GetComponent<ButtonAction>().Set(param);

					if (GameSettings.ConsoleMode)
					{
						GetComponent<UIGridManager>().AddGridItem(carButton.GetComponent<SelectCarButton>(), action);
					}
				}
				counter++;
			}
		}

		// The grid is enabled and the first item is selected only after every item has been added.
		if (GameSettings.ConsoleMode)
		{
			GetComponent<UIGridManager>().enabled = true;
			GetComponent<UIGridManager>().SetEnabled(true);
			GetComponent<UIGridManager>().SelectFirst();
		}
	}
}
