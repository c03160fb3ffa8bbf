/*
 * Builds and runs the upgrades screen. PrepareAndShow matches each UpgradeButton child to its
 * Upgrade data and decides whether the tile is locked, unlocked or available. It bases this on the
 * level chain, the player level and prerequisites on other upgrades, and it sets every tile's
 * ButtonAction to request its details. UpdateDetails fills the UpgradeDetails panel for the
 * clicked tile and sets the unlock and reset buttons up with action hashes that other code runs.
 * Show and Hide fade the screen, toggle the blocker and switch the game mode. In console mode,
 * Update maps gamepad buttons to the two panel buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesMenu : MonoBehaviour
{
    private bool isEnabled;
    public Action<UIWindows, bool> OnActiveStateChanged;

    /// <summary>
    /// Starts hidden and inert: no input, list navigation off, Update disabled and the object
    /// inactive, until Show runs.
    /// </summary>
    private void Awake()
    {
        isEnabled = false;

        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        GetComponent<UIListManager>().enabled = false;
        GetComponent<UIListManager>().SetEnabled(false);

        enabled = false;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // A second Show while the menu is open is ignored, so the mode switch below is not
        // repeated.
        if (isEnabled)
        {
            return;
        }

        isEnabled = true;
        OnActiveStateChanged(UIWindows.UpgradesMenu, true);
        enabled = true;

        UIManager.Get().SetBlocker(transform);

        gameObject.SetActive(true);

        LeanTween.cancel(gameObject);
        // Input, and in console mode list navigation, start only when the 0.2 s fade-in ends,
        // while the game mode switches to UI at once.
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, .2f).setOnComplete(delegate
        {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;

            if (GameSettings.ConsoleMode)
            {
                GetComponent<UIListManager>().enabled = true;
                GetComponent<UIListManager>().SetEnabled(true);
                UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuUpgrades);
            }
        });

        GameMode.Get().SetCurrentMode(gameMode.UI);
    }

    public void Hide()
    {
        // Cancelling first stops a pending Show completion from turning input back on after the
        // menu is hidden.
        LeanTween.cancel(gameObject);

        isEnabled = false;
        OnActiveStateChanged(UIWindows.UpgradesMenu, false);
        enabled = false;
        // The object is switched off at once, not at the end of the fade below.
        gameObject.SetActive(false);

        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        if (GameSettings.ConsoleMode)
        {
            GetComponent<UIListManager>().enabled = false;
            GetComponent<UIListManager>().SetEnabled(false);
        }

        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, .2f);

        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
    }

    public bool IsActive()
    {
        return isEnabled;
    }

    /// <summary>
    /// With onlyPrepare true, only the tile states are refreshed. Otherwise the fast_examine level
    /// 1 tile is also selected, its details are shown and the menu opens. Buttons with no matching
    /// data are left as they are.
    /// </summary>
    public void PrepareAndShow(bool onlyPrepare)
    {
        List<Upgrade> dataUpgrades = Singleton<UpgradeSystem>.Instance.GetUpgrades();
        UpgradeButton[] upgradeButtons = GetComponentsInChildren<UpgradeButton>();
        int playerLvl = GlobalData.GetPlayerLevel();
        Debug.Log("Player lvl " + playerLvl);
        int objectsAvailableToUse = 0;
        foreach (UpgradeButton ub in upgradeButtons)
        {
            string id = ub.ID;
            // Every ID containing garage_upgrade reads the single garage_upgrade data entry, and
            // Level then picks the step.
            if (id.Contains("garage_upgrade"))
            {
                id = "garage_upgrade";
            }
            Upgrade u = dataUpgrades.Find(x => x.ID == id);

            if (u == null)
            {
                continue;
            }

            // Levels are 1-based, while Unlocked, MinLvl, PrevRequired and Cost are indexed from
            // 0, so a level 3 tile stays locked unless Unlocked[1] (level 2) is set.
            if (ub.Level > 1 && !u.Unlocked[ub.Level - 2])
            {
                DisableButton(ub);
                continue;
            }

            // A tile also stays locked below its MinLvl entry; for example, MinLvl[0] = 5 locks
            // level 1 for a level 4 player.
            if (playerLvl < u.MinLvl[ub.Level - 1])
            {
                DisableButton(ub);
                continue;
            }

            // PrevRequired entries have the form name.level, so "fast_examine.2" locks the tile
            // until fast_examine's Unlocked[1] is set. A missing entry, an empty name or a name
            // with no data adds no requirement.
            if (u.PrevRequired.Length > ub.Level - 1)
            {
                var prevName = u.PrevRequired[ub.Level - 1].Split('.')[0];
                if (!string.IsNullOrEmpty(prevName))
                {
                    var level = Convert.ToInt32(u.PrevRequired[ub.Level - 1].Split('.')[1]);
                    Upgrade prev = dataUpgrades.Find(x => x.ID == prevName);
                    if (prev != null && !prev.Unlocked[level - 1])
                    {
                        DisableButton(ub);
                        continue;
                    }
                }
            }

            if (u.Unlocked[ub.Level - 1])
            {
                SetUnlocked(ub);
            }
            else
            {
                SetAvailableToUnlock(ub);
            }

            objectsAvailableToUse++;
        }

        if (!onlyPrepare)
        {
            // Needs a child button with ID fast_examine and Level 1; its ButtonAction hash goes to
            // UpdateDetails as if the tile had been clicked.
            UpgradeButton fastExamine = upgradeButtons.ToList().Find(x =>
                x.ID == "fast_examine" && x.Level == 1);
            UpdateDetails(fastExamine.GetComponent<ButtonAction>().Get());
            fastExamine.GetComponent<UpgradeButton>().SetSelected(true);
        }

        if (!onlyPrepare)
        {
            Show();
        }
    }

    /// <summary>
    /// hash must hold the clicked tile's GameObject under Sender. Data and text keys use the tile's
    /// raw ID; for example, fast_examine at Level 2 reads UPGdesc_fast_examine.2.
    /// </summary>
    public void UpdateDetails(NewHash hash)
    {
        Transform pDetails = transform.Find("UpgradeDetails");

        GameObject go = hash.GetFromKey("Sender") as GameObject;

        UpgradeButton ub = go.GetComponent<UpgradeButton>();

        Upgrade u = Singleton<UpgradeSystem>.Instance.GetUpgrades().Find(x => x.ID == ub.ID);

        ResetSelected(ub);

        pDetails.Find("UpgradeName").GetComponent<Text>().text = Localization.Instance.Get("UPGname_" + ub.ID);

        // Locked tiles share one locked image, garage levels 1–3 each have their own image, and
        // any other tile reuses its own icon.
        if (ub.upgradeState == UpgradeState.Locked)
        {
            pDetails.Find("UpgradePreview").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Upgrades/locked");
        }
        else
        {
            if (ub.ID == "garage_upgrade" && ub.Level == 1)
            {
                pDetails.Find("UpgradePreview").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Upgrades/garage_lvl1");
            }
            else if (ub.ID == "garage_upgrade" && ub.Level == 2)
            {
                pDetails.Find("UpgradePreview").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Upgrades/garage_lvl2");
            }
            else if (ub.ID == "garage_upgrade" && ub.Level == 3)
            {
                pDetails.Find("UpgradePreview").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Upgrades/garage_lvl3");
            }
            else
            {
                pDetails.Find("UpgradePreview").GetComponent<Image>().sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
            }
        }

        pDetails.Find("UpgradeDescriptionValue").GetComponent<Text>().text = Localization.Instance.Get("UPGdesc_" + ub.ID + "." + ub.Level);
        int cost = u.Cost[ub.Level - 1];
        pDetails.Find("UpgradeCostValue").GetComponent<Text>().text = $"{cost}";
        pDetails.Find("AvailableSkillPointsValue").GetComponent<Text>().text = $"{Singleton<UpgradeSystem>.Instance.GetAvaiablePoints()} / {Singleton<UpgradeSystem>.Instance.GetMaxPoints()}";
        // The unlock button is set up only for a tile available to unlock while at least one point
        // remains; its BuyUpgrade hash names the ID and Level for the handler.
        if (ub.upgradeState == UpgradeState.Locked || ub.upgradeState == UpgradeState.Unlocked || Singleton<UpgradeSystem>.Instance.GetAvaiablePoints() < 1)
        {
            pDetails.Find("UnlockUpgradeButton").GetComponent<Button>().interactable = false;
            pDetails.Find("UnlockUpgradeButton").GetComponent<ButtonAction>().interactable = false;
        }
        else
        {
            NewHash stateHash = new NewHash(
                "WindowType", "UpgradesMenu",
                "Type", "BuyUpgrade",
                "ID", ub.ID,
                "Level", ub.Level,
                "Sender", ub.gameObject
            );

            pDetails.Find("UnlockUpgradeButton").GetComponent<ButtonAction>().Set(stateHash);
            pDetails.Find("UnlockUpgradeButton").GetComponent<Button>().interactable = true;
            pDetails.Find("UnlockUpgradeButton").GetComponent<ButtonAction>().interactable = true;
        }

        // Reset is offered only when some points are spent, the player can pay, and the reset is
        // not free.
        if (Singleton<UpgradeSystem>.Instance.GetMaxPoints() != Singleton<UpgradeSystem>.Instance.GetAvaiablePoints() && GlobalData.GetPlayerMoney() >= Singleton<UpgradeSystem>.Instance.GetCostForReset() &&
            Singleton<UpgradeSystem>.Instance.GetCostForReset() != 0)
        {
            var resetUpgradesHash = new NewHash(
                "WindowType", "ResetUpgrades",
                "Type", "RunAction",
                "ID", ub.ID,
                "Level", ub.Level,
                "Sender", ub.gameObject,
                "Price", Singleton<UpgradeSystem>.Instance.GetCostForReset()
            );

            // Runs after the player confirms: charges the reset cost as read at that moment,
            // resets the upgrades and refreshes the menu.
            void ResetAction()
            {
                GlobalData.AddPlayerMoney(-Singleton<UpgradeSystem>.Instance.GetCostForReset());
                Singleton<UpgradeSystem>.Instance.ResetUpgradesFromUpgradesMenu();
                UIManager.Get().UpdateMenu("UpgradesMenu");
                UIManager.Get().UpdateUpgradesMenuInfo(resetUpgradesHash);
            }

            // The reset button does not reset directly; its action, ResetAction2, opens an ask
            // window whose hash carries ResetAction as the confirmed action.
            var resetUpgradesHash2 = new NewHash(
                "WindowType", "ResetUpgrades",
                "Type", "RunAction",
                "Action", (Action) ResetAction,
                "ID", ub.ID,
                "Level", ub.Level,
                "Sender", ub.gameObject,
                "Price", Singleton<UpgradeSystem>.Instance.GetCostForReset()
            );

            void ResetAction2()
            {
                UIManager.Get().ShowAskWindow(resetUpgradesHash2);
            }


            var stateHash = new NewHash(
                "WindowType", "ResetUpgrades",
                "Type", "RunAction",
                "Action", (Action) ResetAction2
            );

            pDetails.Find("ResetUpgradesButton").GetComponent<ButtonAction>().Set(stateHash);
            pDetails.Find("ResetUpgradesButton").GetComponent<Button>().interactable = true;
            pDetails.Find("ResetUpgradesButton").GetComponent<ButtonAction>().interactable = true;
        }
        else
        {
            pDetails.Find("ResetUpgradesButton").GetComponent<Button>().interactable = false;
            pDetails.Find("ResetUpgradesButton").GetComponent<ButtonAction>().interactable = false;
        }

        ub.SetSelected(true);
    }

    /// <summary>
    /// Clears the highlight on every tile except ub, which UpdateDetails selects at its end.
    /// </summary>
    private void ResetSelected(UpgradeButton ub)
    {
        UpgradeButton[] upgradeButtons = GetComponentsInChildren<UpgradeButton>();
        foreach (UpgradeButton b in upgradeButtons)
        {
            if (b == ub)
            {
                continue;
            }

            b.SetSelected(false);
        }
    }

    /// <summary>
    /// DisableButton, SetUnlocked and SetAvailableToUnlock set the same UpdateUpgradesMenuInfo
    /// hash, so any tile, locked or not, can be clicked to view its details; they differ only in
    /// the state set on the tile.
    /// </summary>
    private void DisableButton(UpgradeButton b)
    {
        var stateHash = new NewHash(
            "WindowType", "UpgradesMenu",
            "Type", "UpdateUpgradesMenuInfo",
            "ID", b.ID,
            "Level", b.Level,
            "Sender", b.gameObject
        );

        b.GetComponent<ButtonAction>().Set(stateHash);
        b.SetLocked();
    }

    private void SetUnlocked(UpgradeButton b)
    {
        var stateHash = new NewHash(
            "WindowType", "UpgradesMenu",
            "Type", "UpdateUpgradesMenuInfo",
            "ID", b.ID,
            "Level", b.Level,
            "Sender", b.gameObject
        );

        b.GetComponent<ButtonAction>().Set(stateHash);
        b.SetUnlocked();
    }

    private void SetAvailableToUnlock(UpgradeButton b)
    {
        var stateHash = new NewHash(
            "WindowType", "UpgradesMenu",
            "Type", "UpdateUpgradesMenuInfo",
            "ID", b.ID,
            "Level", b.Level,
            "Sender", b.gameObject
        );

        b.GetComponent<ButtonAction>().Set(stateHash);
        b.SetAvailableToUnlock();
    }

    private void Update()
    {
        if (!GameSettings.ConsoleMode)
        {
            return;
        }

        // Submit presses the unlock button and button 0 the reset button, each only while it is
        // interactable; submit wins if both happen in one frame.
        if (InputManager.Instance.UISubmitButtonDown())
        {
            if (transform.Find("UpgradeDetails/UnlockUpgradeButton").GetComponent<Button>().interactable)
            {
                transform.Find("UpgradeDetails/UnlockUpgradeButton").GetComponent<ButtonAction>().SimulateClick();
            }
        }

        else if (InputManager.Instance.UIButton0())
        {
            if (transform.Find("UpgradeDetails/ResetUpgradesButton").GetComponent<Button>().interactable)
            {
                transform.Find("UpgradeDetails/ResetUpgradesButton").GetComponent<ButtonAction>().SimulateClick();
            }
        }
    }
}
