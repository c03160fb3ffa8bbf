/*
 * DownMenuButton tells its parent HorizontalItemsMove to select it when the pointer enters.
 * SetDisabled stops this until SetEnabled is called. DownMenuPanel has only empty Start and Update
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class DownMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private bool isActive = true;

    public void OnPointerEnter(PointerEventData data)
    {
        if(!isActive)
        {
            return;
        }
        // Looks up the nearest HorizontalItemsMove in this object's parents each time the pointer
        // enters.
        GetComponentInParent<HorizontalItemsMove>().SelectItem(gameObject);
    }
    public void OnPointerExit(PointerEventData data)
    {
    }

    public void SetEnabled()
    {
        isActive = true;
    }

    public void SetDisabled()
    {
        isActive = false;
    }
}

public class DownMenuPanel : MonoBehaviour
{
	
	void Start () {
    }
	
	void Update () {
	
	}
}
