/*
 * Holds the visual and input state of one button in a ButtonsWindowMenu. It colours itself when
 * marked, plays a hover sound, and passes mouse hover to the owning menu so that pointer and pad
 * share one selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonsWindowMenuItem : MenuItemVertical, IPointerEnterHandler
{
    [HideInInspector]
    public ButtonsWindowMenu ButtonMenu;
    public bool Interactable = true;

    private bool canPlayHoverSound = false;

    public override void Mark(bool isMarked)
    {
        // Disabled items ignore marking and keep their grey colour.
        if (!Interactable)
            return;

        // The first Mark call only arms the sound, so the first selection made when a menu opens
        // stays silent.
        if (canPlayHoverSound && isMarked)
            SoundManager.Get().PlaySFX("ButtonHover");
        else
            canPlayHoverSound = true;

        if (isMarked)
            GetComponent<Image>().color = GlobalData.CMS_ORANGE;
        else
            GetComponent<Image>().color = Helper.HexToColor("B4B4B4FF");
    }

    public override bool CanMark()
    {
        return Interactable;
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (!Interactable)
            return;

        ButtonMenu.GetComponent<ButtonsWindowMenu>().SelectItem(gameObject);
    }

    public void SetDisabled()
    {
        Interactable = false;
        GetComponent<Image>().color = Color.grey;
    }

    public void SetEnabled()
    {
        Interactable = true;
        GetComponent<Image>().color = Helper.HexToColor("B4B4B4FF");
    }

    public void SetParent(ButtonsWindowMenu menu)
    {
        ButtonMenu = menu;
    }
}
