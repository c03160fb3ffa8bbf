/*
 * Builds a menu panel from an INI text asset, where each section lists numbered items whose id,
 * options and url keys set a row's label, its value list and where pressing it leads. The Prepare
 * methods reparse the INI and call DrawFor, which clears the container, tweens its parent's height
 * with LeanTween and creates one row per item. Each row gets a reference to this component, and
 * SelectFor acts on a press: it moves to another section, runs a profile script, saves, or cycles
 * the row's value through ChangeOption. Rebind rows start the RunRebind coroutine, which waits for
 * a key and writes it into Rewired keyboard maps. The isReady flag, the running tween and
 * RebindIsRunning together decide when drawing, selecting and the cancel-button back step in
 * Update may act.
 */
using Rewired;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using INI;
using UnityEngine.UI;
using System;

/// <summary>
/// Update polls the cancel input, so the back step only works while this component is enabled.
/// </summary>
public class SettingsDrawer : MonoBehaviour
{
    /// <summary>
    /// Container that receives the created rows. Its parent is the object whose RectTransform
    /// height is tweened and whose tween state CanOpen checks.
    /// </summary>
    [SerializeField]
    private Transform PlaceToDraw;
    /// <summary>
    /// INI text asset that is parsed again into ini on every Prepare call.
    /// </summary>
    [SerializeField]
    private TextAsset configFile;
    /// <summary>
    /// Row navigation list. DrawFor disables it while rebuilding, adds each new row to it in order,
    /// and MenuBack uses its last item index.
    /// </summary>
    public VerticalItemsMove verticalItemsMove;
    /// <summary>
    /// Re-enabled only by CloseSettings and disabled by the profile delete and backup recovery
    /// actions.
    /// </summary>
    public HorizontalItemsMove horizontalItemsMove;
    /// <summary>
    /// Parsed config. Every lookup uses keys of the form item{n}id, item{n}options and item{n}url
    /// inside the section named by the category.
    /// </summary>
    public INIUnity ini;

    /// <summary>
    /// True while RunRebind is capturing a key. It blocks a second rebind coroutine and the
    /// cancel-button back step in Update.
    /// </summary>
    private bool RebindIsRunning;

    /// <summary>
    /// Public flag that is true from the first DrawFor until CloseSettings.
    /// </summary>
    public bool SettingsIsDrawer;

    /// <summary>
    /// horizontalMoveBlocker is switched on whenever a section is drawn and off only when the
    /// closing tween completes. patchInfo is hidden for some sections and shown again on close.
    /// </summary>
    public GameObject horizontalMoveBlocker, patchInfo;

    /// <summary>
    /// False only while DrawFor is building rows. SelectFor and MenuBack refuse to act while it is
    /// false, and CanOpen reports false.
    /// </summary>
    private bool isReady = true;

    /// <summary>
    /// Enables the cancel-button back step. DrawFor sets it and CloseSettings clears it.
    /// </summary>
    private bool canBack = false;

    /// <summary>
    /// Section currently on screen; empty means closed, which makes MenuBack do nothing. DrawFor
    /// compares it with the new category before overwriting it.
    /// </summary>
    private string currentCategoryName = string.Empty;

    /// <summary>
    /// Opens the panel on the Settings section and returns whether it could open. CanOpen is
    /// checked before DrawFor because DrawFor starts a height tween, and after that CanOpen would
    /// report false even when the draw succeeded.
    /// </summary>
    public bool Prepare()
    {
        // Reparsing discards any earlier ini contents, so each open starts from the asset.
        ini = INIFile.ReadTextAssets(configFile).ToINIUnity();

        bool _canOpen = CanOpen();

        DrawFor("Settings");

        return _canOpen;
    }

    /// <summary>
    /// Like Prepare, but for the Profiles section and without reporting the result. DrawFor returns
    /// silently when CanOpen is false.
    /// </summary>
    public void PrepareForProfiles()
    {
        ini = INIFile.ReadTextAssets(configFile).ToINIUnity();

        DrawFor("Profiles");
    }

    /// <summary>
    /// Opens the DLCs section. For a row whose options key has no settings list and contains DLC,
    /// PrepareOptions shows an install state instead.
    /// </summary>
    public void PrepareForDLCs()
    {
        ini = INIFile.ReadTextAssets(configFile).ToINIUnity();

        DrawFor("DLCs");
    }

    /// <summary>
    /// Opens the Stats section. ChangeOption plays no click sound for Stats rows and does nothing
    /// for those without a value list.
    /// </summary>
    public void PrepareForStats()
    {
        ini = INIFile.ReadTextAssets(configFile).ToINIUnity();

        DrawFor("Stats");
    }

    /// <summary>
    /// Returns false while a section is being built or while any LeanTween tween on the panel's
    /// parent is running, so opens and back steps during the 0.5 second resize are ignored.
    /// </summary>
    public bool CanOpen()
    {
        return isReady && !LeanTween.isTweening(PlaceToDraw.parent.gameObject);
    }

    /// <summary>
    /// Rebuilds the panel for one INI section: it clears old rows, resizes the panel, then creates
    /// a row for each item number from 1 to 19 that has an id key. Navigation is disabled during
    /// the rebuild and re-enabled at the end, and isReady is false in between.
    /// </summary>
    public void DrawFor(string categoryName)
    {
        if (!CanOpen())
        {
            return;
        }
        // An empty name leaves the current rows and all state untouched.
        if (categoryName == string.Empty)
        {
            return;
        }
        SettingsIsDrawer = true;
        isReady = false;

        // Stays active until the closing tween in CloseSettings completes.
        horizontalMoveBlocker.SetActive(true);

        canBack = true;

        // Every row in every section uses this one prefab. It must have Text and Option children
        // and a SettingsItemVertical component.
        var currentPrefab = Resources.Load<GameObject>("UI/MainMenuItem");

        verticalItemsMove.Disable();

        // ResetItems gets false only when VideoSettings is redrawn while VideoSettings is already
        // current, as ChangeOption does after a quality preset change. Every other transition
        // passes true.
        if (currentCategoryName != "VideoSettings" || categoryName != "VideoSettings")
        {
            verticalItemsMove.ResetItems(true);
        }
        else
        {
            verticalItemsMove.ResetItems(false);
        }

        // Stored before the rows are built, so MenuBack and SelectFor see the new section.
        currentCategoryName = categoryName;

        // Old rows are removed before new ones are created under the same parent.
        CleanElement(PlaceToDraw);

        LeanTween.cancel(PlaceToDraw.parent.gameObject);

        float targetHeight = 59f;

        // patchInfo is hidden for Rebind, GameSettings, VideoSettings, Stats and DLCs, and shown
        // for every other section, such as Settings or Profiles.
        if (categoryName == "Rebind")
        {
            patchInfo.SetActive(false);
        }
        else if (categoryName == "GameSettings")
        {
            patchInfo.SetActive(false);
        }
        else if (categoryName == "VideoSettings")
        {
            patchInfo.SetActive(false);
        }
        else if (categoryName == "Stats")
        {
            patchInfo.SetActive(false);
        }
        else if (categoryName == "DLCs")
        {
            patchInfo.SetActive(false);
        }
        else
        {
            patchInfo.SetActive(true);
        }
        // Height grows with the section's element count. For example, a count of 10 gives 10 / 2 =
        // 5, then 5 * 27.2 + 30 = 166.
        targetHeight = (ini.GetSectionElementsCount(categoryName) / 2) * 27.2f + 30f;

        // Animates the parent's height from its current value to targetHeight over 0.5 seconds;
        // while this runs, CanOpen is false.
        LeanTween.value(PlaceToDraw.parent.gameObject, PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta.y, targetHeight, 0.5f).setOnUpdate((float val) =>
        {
            // sizeDelta is assigned as a whole because the property returns a Vector2 copy.
            PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta = PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta.SetY(val);
        }).setEase(LeanTweenType.easeInOutSine);

        // Item numbers run from 1 to 19. Gaps are allowed because missing ids are skipped, but
        // item20 and higher are never drawn.
        for (int i = 1; i < 20; i++)
        {
            // The id key decides whether item i exists. Without it, none of that number's other
            // keys are read.
            if (string.IsNullOrEmpty(ini.GetString("item" + i + "id", categoryName)))
            {
                continue;
            }

            var newItem = Instantiate(currentPrefab, PlaceToDraw);

            var _id = ini.GetString("item" + i + "id", categoryName);

            // Profile rows show the saved profile name for slot i - 1, so item1 maps to slot 0,
            // and an empty name shows the localized empty-save text. Other rows pass the id to
            // TextLocalize as its key.
            if (_id.Contains("INTERNAL_PROFILE"))
            {
                string _savename = ProfileManager.Get().GetProfileName(i - 1);
                newItem.transform.Find("Text").GetComponent<Text>().text = string.IsNullOrEmpty(_savename) ? Localization.Instance.Get("MM_EmptySave") : _savename;
            }
            else
            {
                newItem.transform.Find("Text").GetComponent<TextLocalize>().SetText(ini.GetString("item" + i + "id", categoryName));
            }

            // Rows without an options key hide their value label.
            if (string.IsNullOrEmpty(ini.GetString("item" + i + "options", categoryName)))
            {
                newItem.transform.Find("Option").gameObject.SetActive(false);
            }

            newItem.name = ini.GetString("item" + i + "id", categoryName);
            // The row keeps a reference to this drawer plus its section and item number, which
            // match what SelectFor's categoryName and index parameters take.
            newItem.GetComponent<SettingsItemVertical>().Menu = this;
            newItem.GetComponent<SettingsItemVertical>().CategoryName = categoryName;
            newItem.GetComponent<SettingsItemVertical>().Index = i;
            newItem.GetComponent<SettingsItemVertical>().SetListener(verticalItemsMove);
            // The options key names a settings list in GlobalData, and PrepareOptions shows its
            // selected entry on the row.
            var tempOption = ini.GetString("item" + i + "options", categoryName);
            if (!string.IsNullOrEmpty(tempOption))
            {
                PrepareOptions(tempOption, newItem);
            }

            // When temp_gfx_quality is anything other than 4, the listed video rows are drawn
            // disabled. The temp value, not GameSettings, decides this, so a preset picked in
            // ChangeOption takes effect in the redraw that follows it.
            if (categoryName == "VideoSettings" && GlobalData.temp_gfx_quality != 4)
            {
                if (_id == "M_OpcjeGrafiki4" || _id == "M_OpcjeGrafiki9" || _id == "M_OpcjeGrafiki10" ||
                    _id == "M_OpcjeGrafiki8" || _id == "M_OpcjeGrafiki5" || _id == "M_OpcjeGrafiki1" ||
                    _id == "M_OpcjeGrafiki12" || _id == "M_OpcjeGrafiki13" || _id == "M_OpcjeGrafiki14" ||
                    _id == "M_OpcjeGrafiki15")
                {
                    newItem.GetComponent<SettingsItemVertical>().SetDisabled();
                }
            }
            else if (categoryName == "ProfileOptions" && _id == "M_Backup_Recover" && !ProfileManager.Get().BackupExsist())
            {
                // The backup recovery row in ProfileOptions is disabled when ProfileManager
                // reports no backup.
                newItem.GetComponent<SettingsItemVertical>().SetDisabled();
            }

            // Rows are added in drawing order, so list position k holds the k-th item that was not
            // skipped, which SaveFor relies on.
            verticalItemsMove.AddItem(newItem);
        }

        // Ready state and navigation come back only after every row exists.
        isReady = true;
        verticalItemsMove.Enable();
    }

    /// <summary>
    /// Cancel step: reads the url of the current section's item at the list's last item index, used
    /// directly as the ini item number, then draws that section or closes the panel. Rebind always
    /// goes back to Settings and ProfileOptionsEmpty to Profiles, whatever their url says.
    /// </summary>
    private void MenuBack()
    {
        int tempIndex = verticalItemsMove.GetLastItemIndex() + 0;
        if (!isReady)
        {
            return;
        }

        if (currentCategoryName != string.Empty)
        {
            string _tempUrl = ini.GetString("item" + tempIndex + "url", currentCategoryName);

            if (currentCategoryName == "Rebind")
            {
                _tempUrl = "Settings";
            } else if (currentCategoryName == "ProfileOptionsEmpty")
            {
                _tempUrl = "Profiles";
            }

            // The url ExitFromSettings closes the panel, just as an exit row does in SelectFor.
            if (_tempUrl.Equals("ExitFromSettings"))
            {
                CloseSettings();
            }
            else
            {
                DrawFor(_tempUrl);
            }

            // The click sound plays for any non-empty current section, even when DrawFor declines
            // to redraw.
            SoundManager.Get().PlaySFX("ButtonClick");
        }
    }

    private void Update()
    {
        // Back navigation needs the panel open, no rebind running, the cancel press reported by
        // InputManager, and no rebuild or resize in progress.
        if (canBack&&!RebindIsRunning&&Singleton<InputManager>.Instance.UICancelButtonDown()&&CanOpen())
        {
            MenuBack();
        }
    }

    /// <summary>
    /// Clears state at once, shrinks the panel back to a height of 59 and removes the rows
    /// immediately. patchInfo and the blocker change only when the shrink completes. It does not
    /// check CanOpen, so it also runs during an opening tween.
    /// </summary>
    public void CloseSettings()
    {
        SettingsIsDrawer = false;
        canBack = false;
        currentCategoryName = string.Empty;

        verticalItemsMove.Disable();

        // Cancelling first stops an opening resize from running alongside the shrink.
        LeanTween.cancel(PlaceToDraw.parent.gameObject);
        LeanTween.value(PlaceToDraw.parent.gameObject, PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta.y, 59f, 0.5f).setOnUpdate((float val) =>
        {
            PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta = PlaceToDraw.parent.GetComponent<RectTransform>().sizeDelta.SetY(val);
        }).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
        {
            patchInfo.SetActive(true);
            horizontalMoveBlocker.SetActive(false);
            verticalItemsMove.Disable();
        });

        // Rows are reset and destroyed right away, so the panel is already empty while it shrinks.
        verticalItemsMove.ResetItems(true);
        CleanElement(PlaceToDraw);

        // Re-enables horizontal movement, which the delete and backup actions disable.
        horizontalItemsMove.EnableMove();
    }

    /// <summary>
    /// Acts on a row press using the row's url key. The checks run in a fixed order: exit,
    /// benchmark, profile options, scripts, save, navigation, and finally an in-place value change
    /// when the url is empty. Most of these use Contains, so a url that matches several substrings
    /// takes the first matching branch.
    /// </summary>
    public void SelectFor(string categoryName, int index, GameObject sender)
    {
        if (!isReady)
        {
            return;
        }

        var tempUrl = ini.GetString("item" + index + "url", categoryName);

        // Entering VideoSettings copies the live GameSettings graphics values into the GlobalData
        // temps. ChangeOption edits these copies, and DrawFor's disabling rule starts from the
        // current quality.
        if (tempUrl == "VideoSettings")
        {
            GlobalData.temp_gfx_quality = (int)GameSettings.gfx_quality;
            GlobalData.temp_gfx_aa = GameSettings.gfx_aa;
            GlobalData.temp_gfx_bloom = GameSettings.gfx_bloom;
            GlobalData.temp_gfx_ssr = GameSettings.gfx_ssr;
            GlobalData.temp_gfx_motion = GameSettings.gfx_motion;
            GlobalData.temp_gfx_ssao = GameSettings.gfx_ssao;
            GlobalData.temp_gfx_textureSize = GameSettings.gfx_textureSize;
            GlobalData.temp_gfx_shadowDistance = GameSettings.gfx_shadowDistance;
            GlobalData.temp_gfx_detailLevel = GameSettings.gfx_detailLevel;
            GlobalData.temp_gfx_sharpness = GameSettings.gfx_sharpness;
            GlobalData.temp_gfx_lqCarShadows = GameSettings.gfx_lqCarShadows;
        }

        if (tempUrl.Equals("ExitFromSettings"))
        {
            CloseSettings();
            return;
        }

        // Benchmark calls ChangeInput with all false, sets the benchmark flag and loads the garage
        // scene, leaving the panel as it is.
        if (tempUrl.Equals("Benchmark"))
        {
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            GameManager.BenchmarkActive = true;
            GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
            return;
        }

        // Profile rows store slot index - 1 in createProfileFor before drawing. An empty slot
        // shows ProfileOptionsEmpty, and a used slot shows the url's own section. The script
        // actions below read createProfileFor later.
        if (tempUrl.Contains("ProfileOptions"))
        {
            string _savename = ProfileManager.Get().GetProfileName(index - 1);
            if (string.IsNullOrEmpty(_savename))
            {
                ProfileManager.Get().createProfileFor = index - 1;
                DrawFor("ProfileOptionsEmpty");
            }
            else
            {
                ProfileManager.Get().createProfileFor = index - 1;
                DrawFor(tempUrl);
            }
            return;
        }

        // Every url containing SCRIPT ends here. Only the three named scripts do anything; any
        // other is just logged.
        if (tempUrl.Contains("SCRIPT"))
        {
            Debug.Log(tempUrl);
            if (tempUrl == "SCRIPT_NewProfile")
            {
                UIManager.Get().Show("GetProfileName");
                return;
            }
            else if (tempUrl == "SCRIPT_SelectProfile")
            {
                // Commits the slot stored earlier in createProfileFor as the selected profile,
                // saves, refreshes the main menu player data and returns to Profiles.
                ProfileManager.Get().selectedProfile = ProfileManager.Get().createProfileFor;
                ProfileManager.Get().Save();
                FindObjectOfType<MainMenuManager>().UpdatePlayerData();
                DrawFor("Profiles");
                return;
            }
            else if (tempUrl == "SCRIPT_DeleteProfile")
            {
                // Navigation stays disabled while the ask window is up. The delegate re-enables
                // it, along with deleting, refreshing and redrawing Profiles, when it is invoked.
                verticalItemsMove.Disable();
                Action _tempAction = () =>
                {
                    Debug.Log("Start delete profile");
                    ProfileManager.Get().DeleteSelectedInMenuProfile();
                    FindObjectOfType<MainMenuManager>().UpdatePlayerData();
                    horizontalItemsMove.DisableMove();
                    verticalItemsMove.Enable();
                    DrawFor("Profiles");
                };

                // Passed as pairs: WindowType, Type and Action, each followed by its value.
                var _dataToWindow = new NewHash("WindowType", "DeleteProfile", "Type", "RunAction", "Action", _tempAction);
                UIManager.Get().ShowAskWindow(_dataToWindow);

                return;
            }
            return;
        }
        if (tempUrl.Contains("Save"))
        {
            // Save urls have the form Save-<section>, and the part after the first '-' names the
            // section to save; for example, Save-GameSettings saves GameSettings. A url without
            // '-' makes index 1 out of range.
            string _categoryName = tempUrl.Split("-"[0])[1];
            SaveFor(_categoryName);
            return;
        }

        // A non-empty url navigates. An empty one keeps the row in place and steps its value
        // forward by one.
        if (!string.IsNullOrEmpty(tempUrl))
        {
            DrawFor(tempUrl);
        }
        else
        {
            ChangeOption(categoryName, sender, index, 1);
        }
    }

    /// <summary>
    /// Pairs list position i with ini item i + 1, so it assumes the section's items are numbered
    /// from 1 without gaps. Rows with an empty options key are skipped, and each saved value is the
    /// row's CurrentSelectedOption label.
    /// </summary>
    public void SaveFor(string categoryName)
    {
        var itemsInCurrentCategory = verticalItemsMove.GetItems();

        for (int i = 0; i < itemsInCurrentCategory.Count; i++)
        {
            var tempOption = ini.GetString("item" + (i + 1) + "options", categoryName);
            if (!string.IsNullOrEmpty(tempOption))
            {
                GlobalData.SaveSettings(tempOption, itemsInCurrentCategory[i].GetComponent<SettingsItemVertical>().CurrentSelectedOption);
            }
        }
    }

    /// <summary>
    /// Here categoryName is the item's options key, not a section. When no settings list exists, a
    /// key containing DLC is read as DLC-&lt;number&gt;, and the row shows GUI_Installed or '-'
    /// based on SteamScript.GetDLC.
    /// </summary>
    public void PrepareOptions(string categoryName, GameObject sender)
    {
        var categories = GlobalData.GetSettingsFor(categoryName);

        if (categories == null)
        {
            if (categoryName.Contains("DLC"))
            {
                // Convert.ToInt32 throws if the part after the '-' is not numeric.
                string _tempId = categoryName.Split("-"[0])[1];
                bool _isInstalled = SteamScript.GetDLC(Convert.ToInt32(_tempId));
                sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(_isInstalled ? "GUI_Installed" : "-");
            }
            else
            {
                Debug.Log("Nie ma opcji dla : " + categoryName);
            }
            return;
        }
        // With a list, the row's value becomes the entry at GlobalData's selected index. It is
        // stored as the label string that ChangeOption later searches for.
        sender.GetComponent<SettingsItemVertical>().CurrentSelectedOption = categories[GlobalData.GetSelectedSettingsFor(categoryName)];
        sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(categories[GlobalData.GetSelectedSettingsFor(categoryName)]);
    }

    /// <summary>
    /// Moves a row's value by nextIndex steps through its settings list, wrapping at both ends,
    /// then applies it. Rebind rows hand off to RunRebind, VideoSettings rows write GlobalData temp
    /// values, and the backup row opens an ask window; other rows only change the label shown.
    /// </summary>
    public void ChangeOption(string categoryName, GameObject sender, int index, int nextIndex)
    {
        // The list is named by the row's options key, read from the ini using this section and
        // index.
        var categorys = GlobalData.GetSettingsFor(ini.GetString("item" + index + "options", categoryName));

        if (categorys == null)
        {
            if (categoryName == "DLCs")
            {
                return;
            }
            else if (categoryName == "Stats")
            {
                return;
            }
            Debug.Log("categorys == null");
            return;
        }

        if (categoryName != "Stats")
        {
            SoundManager.Get().PlaySFX("ButtonClick");
        }

        // The current position is found by matching the stored label. If the label is not in the
        // list, IndexOf gives -1, so a step of +1 lands on 0.
        int selectedCategoryIndex = System.Array.IndexOf(categorys, sender.GetComponent<SettingsItemVertical>().CurrentSelectedOption);

        selectedCategoryIndex += nextIndex;

        // Wraps once: with 3 entries, position 2 plus 1 is 3, which exceeds 2 and becomes 0, and
        // position 0 minus 1 becomes 2. A step bigger than the list length is not folded any
        // further.
        if (selectedCategoryIndex > categorys.Length - 1)
        {
            selectedCategoryIndex = 0;
        }
        else if (selectedCategoryIndex < 0)
        {
            selectedCategoryIndex = categorys.Length - 1;
        }

        // Any options key containing REBIND starts the rebind coroutine. The wrapped index is
        // passed only so the label can be restored afterwards, and the row's stored value is left
        // unchanged.
        if (ini.GetString("item" + index + "options", categoryName).Contains("REBIND"))
        {
            StartCoroutine(RunRebind(ini.GetString("item" + index + "options", categoryName), sender, selectedCategoryIndex, index, categoryName));
            return;
        }

        string _text = categorys[selectedCategoryIndex];
        if (categoryName == "VideoSettings")
        {
            // The five quality preset labels store their index as the temp quality and redraw the
            // whole section, so DrawFor applies the quality-4 disabling rule again.
            if (_text == "M_Stopniowanie1" || _text == "M_Stopniowanie2" || _text == "M_Stopniowanie3" ||
                _text == "M_Stopniowanie4" || _text == "M_Stopniowanie0")
            {
                sender.GetComponent<SettingsItemVertical>().CurrentSelectedOption = categorys[selectedCategoryIndex];
                sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(categorys[selectedCategoryIndex]);
                GlobalData.temp_gfx_quality = selectedCategoryIndex;
                DrawFor("VideoSettings");

                return;
            }
            // The options key picks which temp setting changes. For on/off settings the list's
            // first entry means on: index 0 gives true and any other index gives false. Texture,
            // Shadow and DetailLevel store the index itself.
            var _currentAction = ini.GetString("item" + index + "options", categoryName);
            switch (_currentAction)
            {
                case "AA":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_aa = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_aa = false;
                    }
                    break;

                case "Bloom":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_bloom = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_bloom = false;
                    }
                    break;

                case "SSR":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_ssr = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_ssr = false;
                    }
                    break;

                case "Motion":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_motion = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_motion = false;
                    }
                    break;

                case "SSAO":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_ssao = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_ssao = false;
                    }
                    break;

                case "Texture":
                    GlobalData.temp_gfx_textureSize = selectedCategoryIndex;
                    break;

                case "Shadow":
                    GlobalData.temp_gfx_shadowDistance = selectedCategoryIndex;
                    Debug.Log(GlobalData.temp_gfx_shadowDistance + " " + selectedCategoryIndex);
                    break;

                case "DetailLevel":
                    GlobalData.temp_gfx_detailLevel = selectedCategoryIndex;
                    Debug.Log(GlobalData.temp_gfx_detailLevel + " " + selectedCategoryIndex);
                    break;

                case "Sharpness":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_sharpness = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_sharpness = false;
                    }
                    break;

                case "LqCarShadows":
                    if (selectedCategoryIndex == 0)
                    {
                        GlobalData.temp_gfx_lqCarShadows = true;
                    }
                    else
                    {
                        GlobalData.temp_gfx_lqCarShadows = false;
                    }
                    break;

                default:
                    break;
            }

            // Video rows update their label and return here, skipping the backup check below.
            sender.GetComponent<SettingsItemVertical>().CurrentSelectedOption = categorys[selectedCategoryIndex];
            sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(categorys[selectedCategoryIndex]);

            return;
        }
        // The backup row opens an ask window that shows entry 0 of the SCRIPT_SelectBackup list as
        // the backup date and recovers the save through the delegate. The row label below is
        // updated regardless.
        if (ini.GetString("item" + index + "options", categoryName) == "SCRIPT_SelectBackup")
        {
            verticalItemsMove.Disable();
            Action _tempAction = () =>
            {
                Debug.Log("Start load save from backup");
                ProfileManager.Get().TryRecoverSave();
                horizontalItemsMove.DisableMove();
                verticalItemsMove.Enable();
                DrawFor("Profiles");
            };

            var _dataToWindow = new NewHash("WindowType", "SelectBackup",
                                            "Type", "RunAction",
                                            "Action", _tempAction,
                                            "BackupDate", GlobalData.GetSettingsFor("SCRIPT_SelectBackup")[0]);
            UIManager.Get().ShowAskWindow(_dataToWindow);
        }

        // Reached by every row with a list that is neither a video row nor a rebind row.
        sender.GetComponent<SettingsItemVertical>().CurrentSelectedOption = categorys[selectedCategoryIndex];
        sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(categorys[selectedCategoryIndex]);
    }

    /// <summary>
    /// Coroutine that captures one keyboard key and writes it into Rewired keyboard map entries for
    /// the action, then restores the row label and saves the mappings. Only one runs at a time, and
    /// while it runs, row navigation and the cancel back step are blocked.
    /// </summary>
    public IEnumerator RunRebind(string action, GameObject sender, int selectedCategoryIndex, int index, string categoryName)
    {
        if (RebindIsRunning)
        {
            yield break;
        }

        Debug.Log("Run rebind " + action);

        RebindIsRunning = true;

        verticalItemsMove.Disable();

        sender.transform.Find("Option").GetComponent<TextLocalize>().SetText("GUI_Rebind_PressToAssign");
        // Waits one second, then waits frame by frame until some key is held.
        yield return new WaitForSeconds(1f);

        while (!Input.anyKey)
        {
            yield return new WaitForEndOfFrame();
        }

        KeyCode keyToAssign = KeyCode.None;
        bool shouldCheck = true;

        // Scans every KeyCode each frame and takes the first held one whose name contains neither
        // Mouse nor Joystick. If only mouse or joystick keys are down, scanning continues on the
        // next frame.
        while (shouldCheck)
        {
            foreach (KeyCode tempKeyCode in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKey(tempKeyCode) && !tempKeyCode.ToString().Contains("Mouse") && !tempKeyCode.ToString().Contains("Joystick"))
                {
                    shouldCheck = false;
                    keyToAssign = tempKeyCode;
                    break;
                }
            }
            // It also yields after a key is found, so the assignment happens one frame later.
            yield return new WaitForEndOfFrame();
        }

        Debug.Log(keyToAssign + "  ");

        // Each rebind action expands to one or more entries across input categories, each with its
        // own ActionID, range and contribution. An action string not listed leaves the list empty,
        // so nothing is remapped, but the label is still restored and the store saved.
        List<RebindButton> buttonsToRebind = new List<RebindButton>();

        RebindButton buttonToRebind = new RebindButton();

        switch (action)
        {
            case "REBIND_Vertical_Positive":
                buttonToRebind.ID = "Vertical";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 2;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                // A new RebindButton is created after each Add so the entries do not share one
                // object.
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "VerticalMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 8;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVertical";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 17;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVerticalButton";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 35;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVerticalButtonUp";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 40;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "VerticalCar";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 42;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_Vertical_Negative":
                buttonToRebind.ID = "Vertical";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 2;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "VerticalMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 8;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;
                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVertical";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 17;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;
                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVerticalButton";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 35;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIVerticalButtonDown";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 39;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "VerticalCar";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 42;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;
                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_Horizontal_Positive":
                buttonToRebind.ID = "Horizontal";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 1;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;
                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "HorizontalMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 7;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontal";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 16;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontalButton";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 34;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontalButtonRight";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 37;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "HorizontalCar";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 41;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_Horizontal_Negative":
                buttonToRebind.ID = "Horizontal";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 1;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "HorizontalMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 7;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;
                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontal";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 16;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontalButton";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 34;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIHorizontalButtonLeft";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 38;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "HorizontalCar";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 41;
                buttonToRebind.ARange = AxisRange.Negative;
                buttonToRebind.AContribution = Pole.Negative;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_ExitFromMechanic":
                buttonToRebind.ID = "ExitFromMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 15;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_Crouch":
                buttonToRebind.ID = "Crouch";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 3;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "UIChangePaintShopCamera";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 51;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "ChangeCamera";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 48;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_BackCameraMechanic":
                buttonToRebind.ID = "BackCameraMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 12;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_ForwardCameraMechanic":
                buttonToRebind.ID = "ForwardCameraMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 11;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_ShowTablet":
                buttonToRebind.ID = "ShowTablet";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 49;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "ShowTabletMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 50;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_Inventory":
                buttonToRebind.ID = "Inventory";
                buttonToRebind.CategoryType = "Gameplay";
                buttonToRebind.ActionID = 20;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                buttonToRebind = new RebindButton();

                buttonToRebind.ID = "InventoryMechanic";
                buttonToRebind.CategoryType = "GameplayMechanic";
                buttonToRebind.ActionID = 21;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_UIEnter":
                buttonToRebind.ID = "UIEnter";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 32;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_UISubmitModifier":
                buttonToRebind.ID = "UISubmitModifier";
                buttonToRebind.CategoryType = "UI";
                buttonToRebind.ActionID = 30;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
            case "REBIND_HandbrakeCar":
                buttonToRebind.ID = "HandbrakeCar";
                buttonToRebind.CategoryType = "Car";
                buttonToRebind.ActionID = 43;
                buttonToRebind.ARange = AxisRange.Positive;
                buttonToRebind.AContribution = Pole.Positive;

                buttonsToRebind.Add(buttonToRebind);
                break;
        }

        var player = ReInput.players.GetPlayer(0);

        for (int i = 0; i < buttonsToRebind.Count; i++)
        {
            // Uses player 0's keyboard map for the entry's category in the Default layout.
            var map = player.controllers.maps.GetMap(ControllerType.Keyboard, 0, buttonsToRebind[i].CategoryType, "Default");

            Rewired.ElementAssignment newAssignment = new Rewired.ElementAssignment();
            // Searches existing keyboard element maps for the action and replaces the first one
            // whose action name contains the entry's ID and whose axis contribution matches. The
            // break after ReplaceElementMap means at most one element map changes per entry, and
            // an entry with no match changes nothing.
            foreach (var actionMap in player.controllers.maps.ButtonMapsWithAction(ControllerType.Keyboard, buttonsToRebind[i].ID, false))
            {
                var inputActionForMap = ReInput.mapping.GetAction(actionMap.actionId);

                Debug.Log(actionMap.elementIdentifierName + " " + inputActionForMap.name);
                if (!inputActionForMap.name.Contains(buttonsToRebind[i].ID))
                {
                    continue;
                }
                if (actionMap.axisContribution != buttonsToRebind[i].AContribution)
                {
                    continue;
                }

                // Every branch fills the assignment the same way: the matched element map id, the
                // entry's action id, contribution and range, and the captured key, with no
                // modifier keys and no inversion.
                if (inputActionForMap.type == InputActionType.Axis)
                {
                    if (actionMap.axisContribution == buttonsToRebind[i].AContribution)
                    {
                        newAssignment.elementMapId = actionMap.id;
                        newAssignment.actionId = buttonsToRebind[i].ActionID;
                        newAssignment.axisContribution = buttonsToRebind[i].AContribution;
                        newAssignment.axisRange = buttonsToRebind[i].ARange;
                        newAssignment.keyboardKey = keyToAssign;
                        newAssignment.elementIdentifierId = -1;
                        newAssignment.invert = false;
                        newAssignment.modifierKeyFlags = 0;
                    }
                    else
                    {
                        newAssignment.elementMapId = actionMap.id;
                        newAssignment.actionId = buttonsToRebind[i].ActionID;
                        newAssignment.axisContribution = buttonsToRebind[i].AContribution;
                        newAssignment.axisRange = buttonsToRebind[i].ARange;
                        newAssignment.keyboardKey = keyToAssign;
                        newAssignment.elementIdentifierId = -1;
                        newAssignment.invert = false;
                        newAssignment.modifierKeyFlags = 0;
                    }
                }
                else
                {
                    newAssignment.elementMapId = actionMap.id;
                    newAssignment.actionId = buttonsToRebind[i].ActionID;
                    newAssignment.axisContribution = buttonsToRebind[i].AContribution;
                    newAssignment.axisRange = buttonsToRebind[i].ARange;
                    newAssignment.keyboardKey = keyToAssign;
                    newAssignment.elementIdentifierId = -1;
                    newAssignment.invert = false;
                    newAssignment.modifierKeyFlags = 0;
                }

                var success = map.ReplaceElementMap(newAssignment);
                Debug.Log(success);

                break;
            }
        }

        // Restores the row's label from its settings list at the wrapped index computed in
        // ChangeOption, replacing the press-to-assign prompt.
        var categorys = GlobalData.GetSettingsFor(ini.GetString("item" + index + "options", categoryName));

        sender.transform.Find("Option").GetComponent<TextLocalize>().SetText(categorys[selectedCategoryIndex]);

        Debug.Log("Stop rebind");

        RebindIsRunning = false;
        verticalItemsMove.Enable();

        // Asks Rewired's user data store to save the changed maps after navigation is re-enabled.
        ReInput.userDataStore.Save();
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so DetachChildren removes the children from
    /// t immediately; rows added in the same frame are then its only children.
    /// </summary>
    public void CleanElement(Transform t)
    {
        foreach (Transform child in t)
        {
            Destroy(child.gameObject);
        }
        t.DetachChildren();
    }

    /// <summary>
    /// Runs the same steps as the delete delegate in SelectFor: delete the profile selected in the
    /// menu, refresh the main menu data, disable horizontal movement, re-enable rows and redraw
    /// Profiles.
    /// </summary>
    private void DeleteProfile()
    {
        Debug.Log("Start delete profile");
        ProfileManager.Get().DeleteSelectedInMenuProfile();
        FindObjectOfType<MainMenuManager>().UpdatePlayerData();
        horizontalItemsMove.DisableMove();
        verticalItemsMove.Enable();
        DrawFor("Profiles");
    }
}
