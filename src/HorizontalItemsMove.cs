/*
 * Drives keyboard or controller navigation across a row of MenuItemHorizontal items. Each frame
 * Update reads left/right presses from the InputManager singleton, moves a wrapping index, and
 * hands the chosen object to SelectItem, which marks it and unmarks every other item. Pointer code
 * can also call SelectItem directly, because it takes the index from the object's sibling
 * position. An enter press calls Select on the current item, and DisableMove/EnableMove turn the
 * whole Update on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Rewired;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class HorizontalItemsMove : MonoBehaviour
{
    private GameObject selectedObject;
    /// <summary>
    /// Update uses this as a position in items, while SelectItem sets it from the sibling index, so
    /// item order is expected to match sibling order.
    /// </summary>
    private int selectedObjectIndex;

    public GameObject[] items;

    private bool canMove = true;

    public void SelectItem(GameObject go)
    {
        if (go == selectedObject)
        {
            return;
        }

        selectedObjectIndex = go.transform.GetSiblingIndex();
        selectedObject = go;


        selectedObject.GetComponent<MenuItemHorizontal>().Mark(true);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == selectedObject)
            {
                continue;
            }
            items[i].GetComponent<MenuItemHorizontal>().Mark(false);
        }
    }

    public void Start()
    {
        if (Singleton<InputManager>.Instance)
        {
            Singleton<InputManager>.Instance.ChangeInput(true, true, true);
        }
    }

    public void Update()
    {
        if (items.Length == 0 || !canMove)
        {
            return;
        }

        bool movedLeft = Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown();
        if (movedLeft)
        {
            selectedObjectIndex--;

        }
        bool movedRight = Singleton<InputManager>.Instance.UIHorizontalButtonRightDown();
        if (movedRight)
        {
            selectedObjectIndex++;

        }

        if (selectedObjectIndex > items.Length - 1)
        {
            selectedObjectIndex = 0;
        }
        else if (selectedObjectIndex < 0)
        {
            selectedObjectIndex = items.Length - 1;
        }

        // A disabled target is stepped past once in the same direction. For example, with three
        // items at index 2, right gives 3, which wraps to 0, and a disabled item 0 moves the index
        // on to 1.
        if (!items[selectedObjectIndex].GetComponent<MenuItemHorizontal>().IsEnabled())
        {
            if (movedLeft)
            {
                selectedObjectIndex--;
            }
            else if (movedRight)
            {
                selectedObjectIndex++;
            }
        }

        if (selectedObjectIndex > items.Length - 1)
        {
            selectedObjectIndex = 0;
        }
        else if (selectedObjectIndex < 0)
        {
            selectedObjectIndex = items.Length - 1;
        }

        // This runs every frame, and the early return in SelectItem stops it from re-marking the
        // item and replaying its hover effects when nothing moved.
        SelectItem(items[selectedObjectIndex]);
        if (Singleton<InputManager>.Instance.UIEnterButtonDown())
        {
            items[selectedObjectIndex].GetComponent<MenuItemHorizontal>().Select();
        }
    }

    public void DisableMove() {
        canMove = false;
    }
    public void EnableMove()
    {
        canMove = true;
    }

	/// <summary>
	/// Lowers the button row's layout spacing by one and restores it a frame later. Spacing ends
	/// unchanged, but the HorizontalLayoutGroup lays its children out again. It must run as a
	/// coroutine.
	/// </summary>
	public IEnumerator _Localize() {
        yield return new WaitForEndOfFrame();  
        var downMenu = transform.Find("DownMenu/Background/ButtonsBackground/Buttons").GetComponent<HorizontalLayoutGroup>();
        downMenu.spacing -= 1f;

        yield return new WaitForEndOfFrame();
        var downMenu2 = transform.Find("DownMenu/Background/ButtonsBackground/Buttons").GetComponent<HorizontalLayoutGroup>();
        downMenu2.spacing += 1f;
        
	}
}
