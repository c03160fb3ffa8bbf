/*
 * Collects names of items that failed to load, as " - name" lines, and shows them in one error
 * window.
 */
using UnityEngine;

public class DLCError : Singleton<DLCError> {
    private string itemsToShow;
    public void AddToList(string item)
    {
        itemsToShow += " - " + item + "\n";
    }

    public bool ShouldShow()
    {
        return !string.IsNullOrEmpty(itemsToShow);
    }

    public void Show()
    {
        if (!UIManager.Get())
        {
            return;
        }
        UIManager.Get().ShowErrorWindow(itemsToShow);

        // Cleared only after showing. If no UIManager exists yet, the list is kept for a later
        // call.
        itemsToShow = string.Empty;
    }
}
