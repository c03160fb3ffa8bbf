/*
 * Keeps part of the UI manager's window bookkeeping. It holds a flag table indexed by the
 * UIWindows enum, a combined check that decides whether the pie menu may open, and a helper that
 * passes an ignore-next-submit request to both item-exchange grids. SetWindowActive writes the
 * table and IsWindowActive reads it. While the windows array is null, writes do nothing and reads
 * report false.
 */
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Kinds of operation on a machine. None is 0, so a default-initialised value means no
    /// operation.
    /// </summary>
    public enum OperationOnMachine
    {
        None = 0,
        Create = 1,
        Separate = 2,
        Balance = 3,
        Charge = 4,
    }
    /// <summary>
    /// Either grid may be null. Each grid that exists is told to drop its next submit.
    /// </summary>
    public void ItemsExchangeIgnoreNextSubmit()
    {
        if (itemsExchangeInventoryGridManager != null)
        {
            itemsExchangeInventoryGridManager.IgnoreNextSubmit();
        }
        if (itemsExchangeTrashGridManager != null)
        {
            itemsExchangeTrashGridManager.IgnoreNextSubmit();
        }
    }

    public bool CanShowPieMenu()
    {
        // This is checked first: when the game script exists but forbids the pie menu, the answer
        // is false at once. If the script is null, the later null check in the long expression
        // short-circuits to false instead.
        if (GameScript.Get() != null && !GameScript.Get().CanOpenPieMenu)
        {
            return false;
        }
        // The menu is allowed only when none of the named windows is open and the game mode is
        // none of the listed part, test, tool, photo or benchmark modes. The cursor must also not
        // be over a repair table, the active scene must not be the one named Menu, and the game
        // must allow exit and be ready. One failing condition blocks it.
        return !IsActive("Shop") &&
               !IsActive("NewChooseItemsMenu") &&
               !IsActive("CreateGroupMenu") &&
               !IsActive("CarPaintMenu") &&
               !IsActive("Inventory") &&
               !IsActive("Warehouse") &&
               !IsActive("MenuOrders") &&
               !IsActive("UpgradesMenu") &&
               !IsActive("TutorialWindow") &&
               !IsActive("GarageLookMenu") &&
               !IsActive("ExamineReport") &&
               !IsActive("TakenItemsSummary") &&
               !IsActive("CarLocationAskWindow") &&
               !IsActive("RadioStations") &&
               !IsActive("CarInfo") &&
               !IsActive("Info") &&
               !IsActive("PauseQuitMenu") &&
               !IsActive("TuneMenu") &&
               !IsActive("MenuDyno") &&
               !IsActive("Ask") &&
               !IsActive("ParkingMenu") &&
               !IsActive("Map") &&
               !IsActive("ErrorInfoWindow") &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.PartUnMount) &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.PathTest) &&
               !IsActive("ItemsExchange") &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.PartMount) &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.ExamineTools) &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.PhotoMode) &&
               !GameMode.Get().CompareWithCurrentMode(gameMode.Benchmark) &&
               GameScript.Get() != null && GameScript.Get().GetMachineOnMouseOverType() != IOSpecialType.RepairTable &&
               SceneManager.GetActiveScene().name != "Menu" &&
               GameScript.Get().CanExit &&
               GameManager.IsGameReady;
    }

    /// <summary>
    /// Show or Hide User interface group
    /// </summary>
    /// <param name="window">Window name that will be shown or hided.</param>
    /// <param name="active">Is active state, true - show , false - hide.</param>
    public void SetWindowActive(UIWindows window, bool active = true)
    {
        if (windows != null)
        {
            // The enum value is used directly as the array index, so the array needs a slot for
            // every UIWindows value. The name written here labels the slot with its window.
            windows[(int)window].name = window.ToString();
            windows[(int)window].isActive = active;
        }
    }

    /// <summary>
    /// Check has UI group active state.
    /// </summary>
    /// <param name="window">Window name that will be checked.</param>
    /// <returns>True, active, False - hided.</returns>
    private bool IsWindowActive(UIWindows window)
    {
        if (windows != null)
        {
            return windows[(int)window].isActive;
        }
        return false;
    }
}
