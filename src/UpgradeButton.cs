/*
 * Holds one upgrade tile's ID and Level and shows its state by recolouring the BG and Icon child
 * images. Each Set method also records the matching UpgradeState, which UpgradesMenu reads to
 * choose the preview and whether the unlock button works.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    public string ID;
    public int Level;
    /// <summary>
    /// Public colours can be changed in the Inspector; the two private ones are fixed in code.
    /// </summary>
    public Color32 ColorUnlocked = new Color32(255, 160, 0, 255);
    public Color32 ColorIconUnlocked = Color.white;
    public Color32 ColorIconLocked = Color.black;
    private Color ColorAvailableToUnlock = new Color32(0x8F, 0x8F, 0x8F, 255);
    private Color ColorIconAvailableToUnlock = Color.white;
    public UpgradeState upgradeState;

    public void SetUnlocked()
    {
        transform.Find("BG").GetComponent<Image>().color = ColorUnlocked;

        transform.Find("Icon").GetComponent<Image>().color = ColorIconAvailableToUnlock;
        upgradeState = UpgradeState.Unlocked;
    }

    /// <summary>
    /// Uses the same background as SetAvailableToUnlock; only the black icon sets a locked tile
    /// apart.
    /// </summary>
    public void SetLocked()
    {
        transform.Find("BG").GetComponent<Image>().color = ColorAvailableToUnlock;

        transform.Find("Icon").GetComponent<Image>().color = ColorIconLocked;
        upgradeState = UpgradeState.Locked;
    }

    public void SetAvailableToUnlock()
    {
        transform.Find("BG").GetComponent<Image>().color = ColorAvailableToUnlock;

        transform.Find("Icon").GetComponent<Image>().color = ColorIconAvailableToUnlock;
        upgradeState = UpgradeState.Available;
    }

    public void SetSelected(bool b)
    {
        transform.Find("Selected").gameObject.SetActive(b);
    }
}
