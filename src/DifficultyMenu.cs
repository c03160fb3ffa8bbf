/*
 * Builds the new-game difficulty popup: four buttons that each set a difficulty, delete the save,
 * adjust tutorials and input, then load the garage scene. Show runs Prepare through the
 * OnBeforeShow hook to rebuild the buttons, and it freezes the settings drawer's horizontal
 * movement and sets the UI blocker. Hide restores both once the fade-out ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyMenu :ButtonsWindowMenu
{
    public override void Prepare()
    {
        windowName = "DifficultyMenu";
        base.Prepare();
        currentWindowType = ButtonsWindowType.Difficulty;
        canCancel = true;

        SetWindowTitle("GUI_Difficulty");

        // This is the shared ending of the last three buttons. It hides the window, deletes the
        // save with false, marks every tutorial completed and saves that, then loads the garage.
        Action after = () => {
            UIManager.Get().Hide("ButtonsWindow");
            SoundManager.Get().PlaySFX("ButtonClick");

            ProfileManager.Get().DeleteSave(false);
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);

            Singleton<TutorialManager>.Instance.CompleteAllTutorials();
            Singleton<TutorialManager>.Instance.Save();
            GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
        };

        // The first button works differently from the others: it deletes the save with true,
        // always sets Normal, and disables tutorials instead of completing them.
        Action action = () => {
            UIManager.Get().Hide("ButtonsWindow");
            SoundManager.Get().PlaySFX("ButtonClick");

            ProfileManager.Get().DeleteSave(true);
            Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Normal);

            Singleton<TutorialManager>.Instance.DisableAllTutorials();
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
        };

        // The hash stores the delegate object itself, so reassigning action below does not change
        // what this button runs.
        NewHash hash = new NewHash { { "WindowType", "ButtonsWindow" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Difficulty_Normal",this);

        // The difficulty manager is null-checked, and after still runs when it is missing.
        action = () => {
            Debug.Log("Set difficulty level to normal!");
            if (Singleton<DifficultyManager>.Instance != null)
                Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Normal);
            after();
        };

        hash = new NewHash { { "WindowType", "ButtonsWindow" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Difficulty_NormalWOTutorial", this);

        action = () => {
            Debug.Log("Set difficulty level to sandbox!");
            if (Singleton<DifficultyManager>.Instance != null)
                Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Sandbox);
            after();
        };

        hash = new NewHash { { "WindowType", "ButtonsWindow" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Difficulty_Sandbox",this);

        action = () => {
            Debug.Log("Set difficulty level to expert!");
            if (Singleton<DifficultyManager>.Instance != null)
                Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Expert);
            after();
        };

        hash = new NewHash { { "WindowType", "ButtonsWindow" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "GUI_Difficulty_Expert", this);
        
        // Buttons are collected after they are created, in child order, which is the order Update
        // and SelectItem index by.
        foreach (Transform t in transform.Find("Content/Buttons"))
        {
            if (t != null && t.gameObject != null)
                items.Add(t.gameObject);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Show()
	{
        // Expects a SettingsDrawer to exist in the scene. Movement is enabled again in the hide
        // callback.
        SettingsDrawer drawer = GameObject.FindObjectOfType<SettingsDrawer>();
        drawer.horizontalItemsMove.DisableMove();

        UIManager.Get().SetBlocker(transform);

        OnBeforeShow = () => {
            Prepare();
        };

        base.Show();
    }

    public override void Hide()
    {
        // This is set before base.Hide, which clears the hook only when the fade completes.
        OnHideComplete = () => {
            SettingsDrawer drawer = GameObject.FindObjectOfType<SettingsDrawer>();
            drawer.horizontalItemsMove.EnableMove();
            UIManager.Get().DisableBlocker();
        };

        base.Hide();
    }

    public override bool IsActive()
    {
        return isEnabled;
    }
}
