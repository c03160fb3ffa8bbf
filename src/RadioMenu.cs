/*
 * Drives a fading radio-station menu. Start grabs an optional UIGridManager and runs Prepare,
 * which waits for the Jukebox and then binds each station button and grid entry to a station
 * change. Show and Hide fade the CanvasGroup, toggle the grid and input, and report the new state
 * through OnActiveStateChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadioMenu : MonoBehaviour
{
	[SerializeField]
	private Button[] RadioStationsButtons;

	private UIGridManager gridManager;

	public Action<UIWindows, bool> OnActiveStateChanged;

	public RadioMenu()
	{
	}

	private IEnumerator Prepare()
	{
		// Polls once per frame end until the Jukebox is prepared, so no button is bound earlier.
		while (!Jukebox.Get().IsPrepare)
		{
			yield return new WaitForEndOfFrame();
		}
		Button[] radioStationsButtons = this.RadioStationsButtons;
		for (int i = 0; i < (int)radioStationsButtons.Length; i++)
		{
			Button button = radioStationsButtons[i];
			// The station index is read at click time from the button's sibling position, so
			// reordering buttons changes the station each one picks.
			Action action = () => {
				UnityEngine.Debug.Log("Change station on " + button.gameObject.transform.GetSiblingIndex());
				Jukebox.Get().ChangeStation(button.gameObject.transform.GetSiblingIndex());
			};
			NewHash newHash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", action });
			button.GetComponent<ButtonAction>().Set(newHash);
			// Grid selection reuses the click path through SimulateClick.
			Action action1 = () => button.GetComponent<ButtonAction>().SimulateClick();
			if (this.gridManager != null)
			{
				this.gridManager.AddGridItem(button.gameObject.transform.Find("Image").GetComponent<ScaleButton>(), action1);
			}
		}
	}

	public void Hide()
	{
		LeanTween.cancel(base.gameObject);
		if (this.gridManager != null)
		{
			this.gridManager.SetEnabled(false);
		}
		// Input stops at once, before the 0.5 s fade, and the object is deactivated only when the
		// fade completes.
		base.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
		base.gameObject.GetComponent<CanvasGroup>().interactable = false;
		LeanTween.alphaCanvas(base.gameObject.GetComponent<CanvasGroup>(), 0f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => base.gameObject.SetActive(false));
		// Invoked without a null check, so a subscriber must be attached before Show or Hide runs.
		this.OnActiveStateChanged(UIWindows.RadioStations, false);
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
		}
	}

	public void Show()
	{
		if (GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(false);
			Cursor3D.Get().SetCursorIsEnable(false);
		}
		if (this.gridManager != null)
		{
			this.gridManager.SetEnabled(true);
			this.gridManager.SelectFirst();
		}
		this.UpdateText();
		base.gameObject.SetActive(true);
		// Cancelling stops a pending Hide fade from deactivating the menu after it is shown again.
		LeanTween.cancel(base.gameObject);
		// Input returns only after the 0.2 s fade-in ends.
		LeanTween.alphaCanvas(base.gameObject.GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
			base.gameObject.GetComponent<CanvasGroup>().interactable = true;
			base.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
		});
		this.OnActiveStateChanged(UIWindows.RadioStations, true);
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.RadioMenu);
		}
	}

	public void Start()
	{
		this.gridManager = base.GetComponent<UIGridManager>();
		base.StartCoroutine(this.Prepare());
	}

	public void UpdateText()
	{
		base.transform.Find("RadioControls/ValueNowPlaying").GetComponent<Text>().text = Jukebox.Get().GetAudioName();
	}
}
