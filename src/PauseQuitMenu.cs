/*
 * Builds and drives the pause window, whose buttons depend on the scene type read from GameScript
 * when Prepare runs. Show installs a callback that locks the pie menu, adds a UI blocker outside
 * the drag strip and calls Prepare. Prepare creates the buttons and collects them from
 * Content/Buttons into items. Hide restores the game mode and, on driving scenes, car input, while
 * HideWithoutChangeMode fades out without touching the mode. On the drag strip, Update disables
 * cancel once the race has finished, and Prepare then offers no Continue button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseQuitMenu : ButtonsWindowMenu
{
    /// <summary>
    /// Set by Prepare; the quit-to-garage lambda reads this field when the button is clicked, not
    /// when the button is built.
    /// </summary>
    SceneType sceneType;

    void OnDestroy()
    {
        LeanTween.cancel(this.gameObject);
    }

    public override void Show()
    {
        // The callback is set before base.Show is called, and because it calls Prepare, the button
        // list is rebuilt from the current scene type each time it runs.
        OnBeforeShow = () => {
            if(GameScript.Get())
                GameScript.Get().CanOpenPieMenu = false;

            if(GameScript.Get() && GameScript.Get().CurrentSceneType != SceneType.DragStrip)
                UIManager.Get().SetBlocker(this.transform);

            Prepare();
        };
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();

        // Auction returns to UI mode; every other scene goes back to the previous mode, falling
        // back to Garage when the previous mode is None.
        if (GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Auction)
        {
            GameMode.Get().SetCurrentMode(gameMode.UI);
        }
        else
        {
            // Car controls are switched back on only for the five driving scenes.
            if (GameScript.Get() && (GameScript.Get().CurrentSceneType == SceneType.RaceTrack || GameScript.Get().CurrentSceneType == SceneType.FunTrack || GameScript.Get().CurrentSceneType == SceneType.TestTrack || GameScript.Get().CurrentSceneType == SceneType.DragStrip || GameScript.Get().CurrentSceneType == SceneType.CustomTrack))
                InputManager.Instance.CarInputEnable(true);

            if (GameMode.Get().GetPreviousMode() == gameMode.None)
                GameMode.Get().SetCurrentMode(gameMode.Garage);
            else
                GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
        }
    }

    /// <summary>
    /// Closes the window with a 0.2 second fade but leaves the game mode as it is, so another
    /// window can take over.
    /// </summary>
    public void HideWithoutChangeMode()
    {
        LeanTween.cancel(this.gameObject);
        isEnabled = false;
        // Interaction is off during the fade so clicks cannot land on a closing menu; the
        // completion handler turns it back on before deactivating, so the next show starts
        // interactive.
        this.GetComponent<CanvasGroup>().interactable = false;
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
        LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 0, 0.2f).setOnComplete(x =>
        {
            this.GetComponent<CanvasGroup>().interactable = true;
            this.GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (GameScript.Get())
                GameScript.Get().CanOpenPieMenu = true;
            this.gameObject.SetActive(false);

            if (GameScript.Get() && (GameScript.Get().CurrentSceneType == SceneType.RaceTrack || GameScript.Get().CurrentSceneType == SceneType.FunTrack || GameScript.Get().CurrentSceneType == SceneType.TestTrack || GameScript.Get().CurrentSceneType == SceneType.DragStrip || GameScript.Get().CurrentSceneType == SceneType.CustomTrack))
                InputManager.Instance.CarInputEnable(true);
        });
    }

    public override void Prepare()
    {
        windowName = "PauseQuitMenu";
        base.Prepare();

        currentWindowType = ButtonsWindowType.PauseQuitMenu;
        canCancel = true;
        SetWindowTitle("GUI_PauseQuitMenu");
        sceneType = GameScript.Get().CurrentSceneType;

        switch(sceneType)
        {
            case SceneType.Garage:
                CreateSaveAndQuitButton();
                CreateQuitButton();
                CreateContinueButton();
                break;
            case SceneType.Junkyard:
            case SceneType.Shed:
            case SceneType.Auction:
            case SceneType.Salon:
            case SceneType.Parking:
                // This declaration is visible to the later case sections because a switch block is
                // one scope, which is why those sections assign action without declaring it.
                Action action = new Action(() => {
                    Debug.Log("Quit to garage without saving");
                    // Junkyard and Shed hand off to the taken-items summary; Auction, Salon and
                    // Parking clear the selected car loader and test, then load the garage scene.
                    if(sceneType == SceneType.Junkyard || sceneType == SceneType.Shed)
			        {
                        HideWithoutChangeMode();
                        UIManager.Get().Show("TakenItemsSummary");
			        }
			        else
			        {
                        GlobalData.SelectedCarLoader = string.Empty;
				        GlobalData.TestToShow = string.Empty;
                        GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
			        }
                });

                CreateButtonWithAction(action, "GUI_Pause_QuitGarageButton");
                CreateContinueButton();
                break;
            case SceneType.TestTrack:
            case SceneType.RaceTrack:
            case SceneType.FunTrack:
            case SceneType.CustomTrack:
                action = new Action(() => {
                    TrackManager.Instance.ReturnToGarage();
                });

                CreateButtonWithAction(action, "GUI_Pause_QuitGarageButton");

                action = new Action(() => {
					StartCoroutine(TrackManager.Instance.Restart());
                });
                
                CreateButtonWithAction(action, "GUI_Pause_RestartButton");
                CreateContinueButton();
                break;
            case SceneType.DragStrip:
                action = new Action(() => {
                    TrackManager.Instance.ReturnToGarage();
                });

                CreateButtonWithAction(action, "GUI_Pause_QuitGarageButton");

                action = new Action(() => {
					StartCoroutine(TrackManager.Instance.Restart());
                });

                CreateButtonWithAction(action, "GUI_Pause_RestartButton");

                // With an explicit cast a null instance stays null, which the check below handles;
                // an instance of another type would throw.
                RaceTrackBase trackManager = (RaceTrackBase)TrackManager.Instance;
                // Continue is offered only while the drag race is still running.
                if(trackManager != null && !trackManager.IsFinished)
                    CreateContinueButton();
                break;
        }

        // Every child under Content/Buttons, including the buttons just created, becomes an item.
        foreach(Transform child in transform.Find ("Content/Buttons"))
        {
            if (child != null && child.gameObject != null)
                items.Add(child.gameObject);
        }
    }

    void CreateSaveAndQuitButton()
    {
        // Button data is a key/value hash; this one has type ChangeScene with Menu as the target
        // scene instead of an action.
        NewHash hash = new NewHash(
                        "WindowType", "QuitPauseMenu",

                        "Type", "ChangeScene",
                        "NewScene", "Menu",
                        "SceneType", SceneType.Menu
                    );
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Pause_QuitMenuSaveButton", this);
    }

    void CreateQuitButton()
    {
        Action action = new Action(() => {
            StartCoroutine(GameManager.Get().SelectSceneToLoad("Menu", SceneType.Menu, true, false));
        });

        NewHash hash = new NewHash(
                        "WindowType", "QuitPauseMenu",

            "Type", "RunAction",
            "Action", action
                    );
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Pause_QuitMenuButton", this);
    }

    protected override void Update()
    {
        // canCancel is only ever set false here; Prepare sets it back to true when the menu is
        // rebuilt.
        if (GameScript.Get().CurrentSceneType == SceneType.DragStrip)
        {
            RaceTrackBase trackManager = (RaceTrackBase)TrackManager.Instance;
            if (trackManager != null && trackManager.IsFinished)
                canCancel = false;
        }

        base.Update();
    }

    void CreateContinueButton()
    {
        Action action = new Action(() => {
            Debug.Log("Continue game");
            // Continue hides the menu through UIManager by window name rather than calling Hide
            // directly.
            UIManager.Get().Hide("PauseQuitMenu");
        });

        NewHash hash = new NewHash(
                        "WindowType", "QuitPauseMenu",

            "Type", "RunAction",
            "Action", action
                    );
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Pause_ContinueButton", this);
    }

    void CreateButtonWithAction(Action action, string buttonTitle)
    {
        // A null action adds no button.
        if (action == null)
            return;

        NewHash hash = new NewHash(
                            "WindowType", "QuitPauseMenu",

                            "Type", "RunAction",
                            "Action", action
                        );
        CreateButton(ButtonsGroup, ButtonPrefab, hash, buttonTitle, this);
    }
}
