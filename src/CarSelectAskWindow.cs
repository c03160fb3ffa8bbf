/*
 * Fills a scroll list with one button for each CarLoader in the scene that has a root, and shows
 * it as a fading window. The action behind each button depends on the SceneType given to Show. For
 * test, race, fun, offroad and drag scenes, a car that passes the drive and oil checks is stored
 * in GlobalData.SelectedCarLoader and a track scene is loaded. For CustomTrack the list is cleared
 * and a TrackSelectAskWindow on the same GameObject is opened, and Hide then passes hiding to that
 * component. In console mode the same actions also go into a UIGridManager for controller
 * navigation.
 */
using UnityEngine;
using UnityEngine.UI;


public class CarSelectAskWindow : MonoBehaviour
{
    /// <summary>
    /// Set to true as soon as Show starts, before the fade finishes. SetEnabled can change it
    /// without raising OnActiveStateChanged.
    /// </summary>
    bool isEnabled = false;
	/// <summary>
	/// Raised synchronously in Show and Hide without a null check, so it must have a listener
	/// first.
	/// </summary>
	public System.Action<UIWindows, bool> OnActiveStateChanged;
	/// <summary>
	/// Switches Hide between its own fade-out and the TrackSelectAskWindow hide. HideWithCleaning
	/// sets it to true.
	/// </summary>
	public bool isTrackSelect = false;

    public void SetEnabled(bool isActive)
    {
        isEnabled = isActive;
    }
    /// <summary>
    /// Order matters. The object is activated before Prepare so the list and grid are rebuilt on an
    /// active hierarchy, and the window is marked active before the fade, unlike the alpha-driven
    /// input, which turns on only when the fade ends.
    /// </summary>
    public void Show(SceneType sceneType)
    {
		gameObject.SetActive(true);
		UIManager.Get().SetBlocker(transform);
        Prepare(sceneType);
        isEnabled = true;
        OnActiveStateChanged(UIWindows.CarSelectAskWindow, true);
        LeanTween.cancel(gameObject);
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((x) =>
        {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        });
        GameMode.Get().SetCurrentMode(gameMode.UI);
        if(GameSettings.ConsoleMode)
        {
            UIManager.Get().SetIODescription("", UIHelper.SelectAskWindow);
        }
    }

    /// <summary>
    /// In track-select mode the CanvasGroup is not faded here. Only the flag and event are updated,
    /// and the visual close is left to TrackSelectAskWindow.
    /// </summary>
    public void Hide()
    {
		if (isTrackSelect) {
			GetComponent<TrackSelectAskWindow>().Hide();
			isEnabled = false;
			OnActiveStateChanged(UIWindows.CarSelectAskWindow, false);
		}
		else {
			LeanTween.cancel(gameObject);
			isEnabled = false;
			OnActiveStateChanged(UIWindows.CarSelectAskWindow, false);
			GetComponent<CanvasGroup>().interactable = false;
			GetComponent<CanvasGroup>().blocksRaycasts = false;
			// The object is deactivated only after the 0.2 second fade. The console hint then
			// returns to the map description.
			LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.2f).setOnComplete((x) =>
			{
				gameObject.SetActive(false);
				if(GameSettings.ConsoleMode) {
					UIManager.Get().SetIODescription("", UIHelper.MenuMap);
				}
			});
		}
    }

	/// <summary>
	/// Called by the CustomTrack selection after the car has been stored. It switches Hide to
	/// track-select mode before the track list opens.
	/// </summary>
	private void HideWithCleaning() {
		isTrackSelect = true;
		LoadTrackSelect();
	}

	public bool IsActive() {
		return isEnabled;
	}

	void LoadTrackSelect() {
        // cleanElement runs as a coroutine, so the car buttons may still be present when
        // TrackSelectAskWindow.Show runs on the next line.
        StartCoroutine(UIManager.Get().cleanElement(transform.Find("Scroll View/Viewport/Content")));
        GetComponent<TrackSelectAskWindow>().Show(SceneType.CustomTrack);
	}

	/// <summary>
	/// Rebuilds the whole list on each call. Any SceneType not handled below still gets a button,
	/// but with no action attached.
	/// </summary>
	public void Prepare(SceneType sceneType)
    {

		var selectCarButtonPrefab = Resources.Load<GameObject>("UI/SelectCarButton");

		// Only CarLoaders active in the scene are found. A car with no root is skipped, so it gets
		// neither a button nor a grid item.
		var cars = FindObjectsOfType<CarLoader>();


		// Unity Destroy is deferred to the end of the frame, so the old buttons still exist while
		// the new ones are added this frame.
		foreach (Transform child in transform.Find("Scroll View/Viewport/Content"))
		{
			Destroy(child.gameObject);
		}

        if(GameSettings.ConsoleMode)
        {
            GetComponent<UIGridManager>().ClearGrid();
        }

		foreach (CarLoader car in cars)
		{
			if (!car.GetRoot())
			{
				continue;
			}
            // Stays null for a scene type with no branch below. In console mode that null is still
            // passed to AddGridItem.
            System.Action selectAction = null;
			var selectButton = Instantiate(selectCarButtonPrefab, transform.Find("Scroll View/Viewport/Content"));
            string carName = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(car.carToLoad, car.ConfigVersion);

			// The thumbnail key repeats the car id around a dash, so a carToLoad of "abc" looks up
			// "abc-abc".
			selectButton.transform.Find("CarImage").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(car.carToLoad + "-" + car.carToLoad);
			selectButton.transform.Find("TextCarName").GetComponent<Text>().text = carName;
			selectButton.transform.Find("CarColor").gameObject.SetActive(true);
			selectButton.transform.Find("CarColor").GetComponent<Image>().color = car.color;
			UIManager.Get().SetRibbon(selectButton.transform, car.carToLoad);
			if (sceneType == SceneType.TestTrack)
			{
                selectAction = () =>
                {
                    // Each branch runs the same gate. A result other than Ok shows a message and
                    // stops. MissingParts fills the localized text with the missing part's name,
                    // and any other state shows the "GUI_" key plus the state name. A car that
                    // passes then needs the oil check before anything is stored.
                    CheckCarCanDriveState partsCheck = car.CarCanDrive();
                    if(partsCheck != CheckCarCanDriveState.Ok)
                    {
                        if(partsCheck == CheckCarCanDriveState.MissingParts)
                        {
                            // The localized "GUI_MissingParts" string is used as a format string,
                            // with the missing item's localized name as argument 0.
                            UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
                        }
                        else
                        {
                            UIManager.Get().ShowInfoWindow("GUI_"+ partsCheck.ToString());
                        }
                        
                        return;
                    }
                    if (!car.CheckCarHaveOil())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
                        return;
                    }


                    // The save name, not the CarLoader reference, goes into GlobalData, since the
                    // next scene load replaces the current objects.
                    GlobalData.SelectedCarLoader = car.GetSaveName();
					// Only the test track sets TestToShow, so it opens on the "ExamineReport"
					// view.
					GlobalData.TestToShow = "ExamineReport";
					GameManager.Get().SelectSceneToLoad("Test_track_1", SceneType.TestTrack, true);
                    Debug.Log("Wybrano na tor testowy " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
                };
                // "RunAction" tells ButtonAction to invoke the stored delegate on click. The
                // console grid gets the same delegate below.
                NewHash hash = new NewHash(new object[] {
					"WindowType", "CarSelectAskWindow",
					"Type", "RunAction",
                    "Action", selectAction
                });
				selectButton.GetComponent<ButtonAction>().Set(hash);
			}
			else if (sceneType == SceneType.RaceTrack)
			{
                // Same gate as the test track branch. It loads the race track scene and does not
                // set TestToShow.
                selectAction = () =>
                {
                    CheckCarCanDriveState partsCheck = car.CarCanDrive();
                    if (partsCheck != CheckCarCanDriveState.Ok)
                    {
                        if (partsCheck == CheckCarCanDriveState.MissingParts)
                        {
                            UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
                        }
                        else
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + partsCheck.ToString());
                        }
                        return;
                    }
                    if (!car.CheckCarHaveOil())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
                        return;
                    }
                    GlobalData.SelectedCarLoader = car.GetSaveName();
					GameManager.Get().SelectSceneToLoad("Race_track_1", SceneType.RaceTrack, true);
                    Debug.Log("Wybrano na tor testowy " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
                };
                NewHash hash = new NewHash(new object[] {
					"WindowType", "CarSelectAskWindow",
					"Type", "RunAction",
                    "Action", selectAction
                });
				selectButton.GetComponent<ButtonAction>().Set(hash);
			}
            else if (sceneType == SceneType.FunTrack)
            {
                // Same gate. It loads the fun track scene.
                selectAction = () =>
                {
                    CheckCarCanDriveState partsCheck = car.CarCanDrive();
                    if (partsCheck != CheckCarCanDriveState.Ok)
                    {
                        if (partsCheck == CheckCarCanDriveState.MissingParts)
                        {
                            UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
                        }
                        else
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + partsCheck.ToString());
                        }
                        return;
                    }
                    if (!car.CheckCarHaveOil())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
                        return;
                    }
                    GlobalData.SelectedCarLoader = car.GetSaveName();
                    GameManager.Get().SelectSceneToLoad("Fun_track_1", SceneType.FunTrack, true);
                    Debug.Log("Wybrano na tor testowy " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
                };
                NewHash hash = new NewHash(new object[] {
					"WindowType", "CarSelectAskWindow",
					"Type", "RunAction",
                    "Action", selectAction
                });
				selectButton.GetComponent<ButtonAction>().Set(hash);
            }
			else if (sceneType == SceneType.OffroadTrack)
			{
				// Same gate. It loads the offroad scene, passing the scene type shown in the call
				// below.
				selectAction = () => {
					CheckCarCanDriveState partsCheck = car.CarCanDrive();
					if(partsCheck != CheckCarCanDriveState.Ok)
					{
						if(partsCheck == CheckCarCanDriveState.MissingParts)
						{
							UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
						}
						else
						{
							UIManager.Get().ShowInfoWindow("GUI_" + partsCheck.ToString());
						}
                        
						return;
					}
					if (!car.CheckCarHaveOil())
					{
						UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
						return;
					}
					GlobalData.SelectedCarLoader = car.GetSaveName();
					GameManager.Get().SelectSceneToLoad("Offroad_track_1", SceneType.FunTrack, true);
					Debug.Log("Wybrano na tor testowy " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
				};
				NewHash hash = new NewHash(new object[] {
					"WindowType", "CarSelectAskWindow",
					"Type", "RunAction",
					"Action", selectAction
				});
				selectButton.GetComponent<ButtonAction>().Set(hash);
			}
			else if (sceneType == SceneType.DragStrip)
			{
				// Same gate. It loads the drag strip scene with SceneType.DragStrip.
				selectAction = () =>
				{
					CheckCarCanDriveState partsCheck = car.CarCanDrive();
					if (partsCheck != CheckCarCanDriveState.Ok)
					{
						if (partsCheck == CheckCarCanDriveState.MissingParts)
						{
							UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
						}
						else
						{
							UIManager.Get().ShowInfoWindow("GUI_" + partsCheck.ToString());
						}
						return;
					}
					if (!car.CheckCarHaveOil())
					{
						UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
						return;
					}
					GlobalData.SelectedCarLoader = car.GetSaveName();
					GameManager.Get().SelectSceneToLoad("Drag_strip_1", SceneType.DragStrip, true);
					Debug.Log("Wybrano na test szybkosci " + GlobalData.SelectedCarLoader + " TODO polczaenie z ladowaniem sceny");
				};
				NewHash hash = new NewHash(new object[] {
					"WindowType", "CarSelectAskWindow",
					"Type", "RunAction",
					"Action", selectAction
				});
				selectButton.GetComponent<ButtonAction>().Set(hash);
			}
			else if (sceneType == SceneType.CustomTrack)
			{
                // Same gate. It loads no scene here. It stores the car and moves to track
                // selection through HideWithCleaning.
                selectAction = () => {
                    CheckCarCanDriveState partsCheck = car.CarCanDrive();
                    if (partsCheck != CheckCarCanDriveState.Ok)
                    {
                        if (partsCheck == CheckCarCanDriveState.MissingParts)
                        {
                            UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_" + partsCheck), GameInventory.Get().GetItemLocalizeName(car.GetMissingPartID())));
                        }
                        else
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + partsCheck.ToString());
                        }

                        return;
                    }
                    if (!car.CheckCarHaveOil())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + "SamochodOlejBrak");
                        return;
                    }

                    GlobalData.SelectedCarLoader = car.GetSaveName();
                    HideWithCleaning();
                };
                NewHash hash = new NewHash(new object[] {
                    "WindowType", "CarSelectAskWindow",
                    "Type", "RunAction",
                    "Action", selectAction
                });
                selectButton.GetComponent<ButtonAction>().Set(hash);
                
            }
            if(GameSettings.ConsoleMode)
            {
                // Registers the button and its action with the grid in list order, so SelectFirst
                // later picks the first car that was built.
                GetComponent<UIGridManager>().AddGridItem(selectButton.GetComponent<SelectCarButton>(), selectAction);
            }

		}
        if(GameSettings.ConsoleMode)
        {
            // The component is enabled and also given its own enabled flag, and then the first
            // item is selected so a controller has a focus at once.
            GetComponent<UIGridManager>().enabled = true;
            GetComponent<UIGridManager>().SetEnabled(true);
            GetComponent<UIGridManager>().SelectFirst();
        }
    }
}
