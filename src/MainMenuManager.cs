/*
 * Drives the main menu scene. It holds scene loading and game readiness back until the menu car is
 * loaded. It then fills in the selected profile's name, difficulty and last save, and fades in
 * with input and cursor enabled. Button handlers either open a settings panel through
 * SettingsDrawer or start a scene load through GameManager. The canLoadScene flag links them:
 * PrepareScene sets it, and each scene-loading handler clears it, so later clicks do nothing until
 * it is set again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    bool canLoadScene = false;

    [SerializeField]
    private CarLoader carLoader;

    [SerializeField]
    Button ButtonContinueCarrer;
    [SerializeField]
    Button ButtonStats;
    [SerializeField]
    Button ButtonQuit;

    [SerializeField]
    HorizontalItemsMove horizontalItemsMove;
    [SerializeField]
    VerticalItemsMove verticalItemsMove;

    [SerializeField]
    Text textProfileName;
    [SerializeField]
    Text textLastSave;

    void Awake()
    {
        // Keeps scene loading and game readiness blocked until PrepareScene has the menu car
        // loaded.
        SceneLoader.BlockProgress = true;
        GameManager.IsGameReady = false;
    }

    void Start()
    {
        StartCoroutine(PrepareScene());
    }

    public IEnumerator PrepareScene()
    {
        ScreenFader.Get().SetBlack();
        canLoadScene = true;
        Singleton<UpgradeSystem>.Instance.Reset();
        Singleton<TutorialManager>.Instance.DisableAllTutorials();

        // Polls once per frame; the profile data, fade-in, input and cursor setup below all wait
        // for this loop.
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        UpdatePlayerData();

        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;

        // Keeps the screen black for two seconds after the game is marked ready, before fading
        // out.
        yield return new WaitForSeconds(2f);

        ScreenFader.Get().NormalFadeOut();
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
        // In console mode the 3D cursor is disabled and hidden; otherwise it is enabled and shown.
        Cursor3D.Get().SetCursorIsEnable(GameSettings.ConsoleMode ? false : true);
        Cursor3D.Get().ShowCursor(GameSettings.ConsoleMode ? false : true);
        Cursor3D.Get().SetUICursor(true);
    }

    public void UpdatePlayerData()
    {
        string name = ProfileManager.Get().GetSelectedProfileName();
        string difficulty = ProfileManager.Get().GetSelectedProfileDifficulty();

        if (string.IsNullOrEmpty(name))
        {
            textProfileName.text = "-";
        }
        else
        {
            textProfileName.text = name;
            // The difficulty appears in grey rich text on the child named Difficulty, and only
            // when the profile has a name.
            textProfileName.transform.Find("Difficulty").GetComponent<Text>().text = "<color=#B4B4B4FF>(" + difficulty + ")</color> ";
        }

        string lastSave = ProfileManager.Get().GetSelectedProfileLastSave();
        textLastSave.text = string.IsNullOrEmpty(lastSave) ? "-" : lastSave;


        // Without a save the Continue button is disabled. If it heads the navigation list, it is
        // swapped with the second item, and the new first item is moved to first sibling so the
        // on-screen order matches the list.
        if (!ProfileManager.Get().SaveExists())
        {
            ButtonContinueCarrer.interactable = false;
            ButtonContinueCarrer.GetComponent<MainMenuDownMenuItem>().SetDisabled();
            ButtonContinueCarrer.GetComponent<DownMenuButton>().SetDisabled();

            if (horizontalItemsMove.items[0] == ButtonContinueCarrer.gameObject)
            {
                GameObject temp = horizontalItemsMove.items[0];
                horizontalItemsMove.items[0] = horizontalItemsMove.items[1];
                horizontalItemsMove.items[1] = temp;
                horizontalItemsMove.items[0].transform.SetAsFirstSibling();
            }
        }
        else
        {
            ButtonContinueCarrer.interactable = true;
            ButtonContinueCarrer.GetComponent<MainMenuDownMenuItem>().SetEnabled();
            ButtonContinueCarrer.GetComponent<DownMenuButton>().SetEnabled();

            // Continue reaches the front only if it sits at index 1, because this swap only
            // exchanges items 0 and 1.
            if (horizontalItemsMove.items[0] != ButtonContinueCarrer.gameObject)
            {
                GameObject temp = horizontalItemsMove.items[1];
                horizontalItemsMove.items[1] = horizontalItemsMove.items[0];
                horizontalItemsMove.items[0] = temp;
                horizontalItemsMove.items[0].transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// New-game entry. A profile without a name first opens the name prompt. With an existing save
    /// the player confirms in an ask window whose action starts the new game; otherwise the new
    /// game starts at once.
    /// </summary>
    void loader()
    {
        if (!canLoadScene)
        {
            return;
        }

        if (!ProfileManager.Get().ProfileHaveName())
        {
            ProfileManager.Get().createProfileFor = ProfileManager.Get().selectedProfile;
            UIManager.Get().Show("GetProfileName");
            return;
        }

        horizontalItemsMove.DisableMove();

        if (ProfileManager.Get().GetSelectedProfileLastSave() == string.Empty)
        {
            StartCoroutine(StartNewGame());
        }
        else
        {
            System.Action action = () =>
            {
                StartCoroutine(StartNewGame());
            };
            NewHash data = new NewHash(new object[] { "WindowType", "NewGame", "Type", "RunAction", "Action", action });
            UIManager.Get().ShowAskWindow(data);
        }
    }

    public IEnumerator StartNewGame()
    {
        // When the DifficultyMenu exists, this only shows it, waits for it to close and re-enables
        // loading; no scene is loaded on that path.
        Transform DifficultyMenu = transform.parent.Find("Canvas/DifficultyMenu");
        canLoadScene = false;

        if (DifficultyMenu != null)
        {
            UIManager.Get().Show("DifficultyMenu");

            while (UIManager.Get().IsActive("DifficultyMenu"))
            {
                yield return new WaitForEndOfFrame();
            }

            canLoadScene = true;
            yield break;
        }

        SoundManager.Get().PlaySFX("ButtonClick");
        // Deletes the current save and disables input before the garage scene is selected.
        ProfileManager.Get().DeleteSave(false);
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage);
        yield break;
    }

    public void ContinueCareer()
    {
        if (!canLoadScene)
        {
            return;
        }
        // Clearing the flag before loading makes further clicks on any load button return early.
        canLoadScene = false;
        SoundManager.Get().PlaySFX("ButtonClick");
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage);
    }

    public void LoadShowroom()
    {
        if (!canLoadScene)
        {
            return;
        }
        canLoadScene = false;
        SoundManager.Get().PlaySFX("ButtonClick");
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        GameManager.Get().SelectSceneToLoad("Showroom_2", SceneType.Showroom);
    }

    public void LoadCredits()
    {
        if (!canLoadScene)
        {
            return;
        }
        canLoadScene = false;
        SoundManager.Get().PlaySFX("ButtonClick");
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        GameManager.Get().SelectSceneToLoad("Credits", SceneType.Menu);
    }

    public void ShowStats()
    {
        // Each settings handler first asks SettingsDrawer whether a panel may open, then prepares
        // its panel and stops horizontal menu navigation.
        if (!GetComponent<SettingsDrawer>().CanOpen())
        {
            return;
        }
        SoundManager.Get().PlaySFX("ButtonClick");
        GetComponent<SettingsDrawer>().PrepareForStats();
        horizontalItemsMove.DisableMove();
    }
    public void ProfilesSettings()
    {
        if (!GetComponent<SettingsDrawer>().CanOpen())
        {
            return;
        }
        SoundManager.Get().PlaySFX("ButtonClick");
        GetComponent<SettingsDrawer>().PrepareForProfiles();
        horizontalItemsMove.DisableMove();
    }

    public void DLCsSettings()
    {
        if (!GetComponent<SettingsDrawer>().CanOpen())
        {
            return;
        }
        SoundManager.Get().PlaySFX("ButtonClick");
        GetComponent<SettingsDrawer>().PrepareForDLCs();
        horizontalItemsMove.DisableMove();
    }
    public void ChangeSettings()
    {
        if (!GetComponent<SettingsDrawer>().CanOpen())
        {
            return;
        }
        SoundManager.Get().PlaySFX("ButtonClick");
        GetComponent<SettingsDrawer>().Prepare();
        horizontalItemsMove.DisableMove();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
