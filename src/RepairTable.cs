/*
 * Shows and hides the repair table panel with 0.2 second alpha fades, reporting each change
 * through OnActiveStateChanged with UIWindows.RepairTableMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepairTable : MonoBehaviour
{
    private bool isEnabled;

    public System.Action<UIWindows, bool> OnActiveStateChanged;

    public void Show()
    {
		UIManager.Get().SetBlocker(transform);

        transform.Find("MainInfo/GeneralInformation").GetComponent<Text>().text = string.Empty;

        LeanTween.cancel(this.gameObject);
        // Interaction, isEnabled and the active notification wait for the fade-in to complete, so
        // IsActive returns false until then.
        LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 1, 0.2f).setOnComplete(x =>
        {
            this.GetComponent<CanvasGroup>().interactable = true;
            this.GetComponent<CanvasGroup>().blocksRaycasts = true;
            isEnabled = true;
            OnActiveStateChanged(UIWindows.RepairTableMenu, true);

            if (GameSettings.ConsoleMode)
                UIManager.Get().SetIODescription(string.Empty, UIHelper.RepairTable);
        });
        // Sound and UI mode change at once, before the fade ends.
        GameScript.Get().PlayRepairSound(true);
        GameMode.Get().SetCurrentMode(gameMode.UI);
    }

    public void Hide()
    {
        LeanTween.cancel(this.gameObject);
        // Hiding reports inactive immediately and fades out without deactivating the object.
        isEnabled = false;
        OnActiveStateChanged(UIWindows.RepairTableMenu, false);

        this.GetComponent<CanvasGroup>().interactable = false;
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
        LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 0, 0.2f);

        UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
    }

    public bool IsActive()
    {
        return isEnabled;
    }
}
