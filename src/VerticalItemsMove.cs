/*
 * Keeps one marked row in a vertical list of MenuItemVertical items and moves it with up/down
 * input, wrapping at both ends and skipping rows whose CanMark is false. The list is built at
 * runtime with ResetItems, AddItem and SetIndex, and Update does nothing until Enable is called.
 * After moving, Update marks the row through SelectItem and then sends enter as Select and
 * left/right as ChangeOption(-1 or 1) to that same row, so an option change applies to the row
 * just reached.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Rewired;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class VerticalItemsMove : MonoBehaviour
{
    private GameObject selectedObject;
    private int selectedObjectIndex;

    [SerializeField]
    private List<GameObject> items;

    private bool canMove;

    public void SelectItem(GameObject go)
    {
        // Comparing the stored index as well lets the same object be marked again after SetIndex
        // has changed the index.
        if (go == selectedObject && selectedObjectIndex == go.transform.GetSiblingIndex())
        {
            return;
        }

        // The sibling index is stored here and then used by Update as a list index, so rows must
        // be added in sibling order.
        selectedObjectIndex = go.transform.GetSiblingIndex();
        selectedObject = go;

        selectedObject.GetComponent<MenuItemVertical>().Mark(true);

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == selectedObject)
            {
                continue;
            }
            items[i].GetComponent<MenuItemVertical>().Mark(false);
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
        if (!canMove || items == null || items.Count == 0)
        {
            return;
        }

        bool movedUp = Singleton<InputManager>.Instance.UIVerticalButtonUpDown();
        if (movedUp)
        {
            // Steps until a markable row is found. For example, with four rows at index 0, up
            // gives -1, which wraps to 3, and if row 3 cannot be marked the index moves on to 2.
            // The upper-bound check also brings back an index that SetIndex set past the end.
            do
            {
                selectedObjectIndex--;
                if (selectedObjectIndex > items.Count - 1)
                {
                    selectedObjectIndex = 0;
                }
                else if (selectedObjectIndex < 0)
                {
                    selectedObjectIndex = items.Count - 1;
                }
            } while (!items[selectedObjectIndex].GetComponent<MenuItemVertical>().CanMark());
        }

        bool movedDown = Singleton<InputManager>.Instance.UIVerticalButtonDownDown();
        if (movedDown)
        {
            do{
                selectedObjectIndex++;
                if (selectedObjectIndex > items.Count - 1)
                {
                    selectedObjectIndex = 0;
                }
                else if (selectedObjectIndex < 0)
                {
                    selectedObjectIndex = items.Count - 1;
                }
            } while (!items[selectedObjectIndex].GetComponent<MenuItemVertical>().CanMark());
        }

        SelectItem(items[selectedObjectIndex]);

        if (Singleton<InputManager>.Instance.UIEnterButtonDown())
        {
            items[selectedObjectIndex].GetComponent<MenuItemVertical>().Select();
        }
        bool movedLeft = Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown();
        if (movedLeft)
        {
            items[selectedObjectIndex].GetComponent<MenuItemVertical>().ChangeOption(-1);

        }
        bool movedRight = Singleton<InputManager>.Instance.UIHorizontalButtonRightDown();
        if (movedRight)
        {
            items[selectedObjectIndex].GetComponent<MenuItemVertical>().ChangeOption(1);

        }
    }

    public void ResetItems(bool b) {
        items = new List<GameObject>();
        if (b) {
            selectedObjectIndex = 0;
        }
    }

    public void SetIndex(int newIndex)
    {
        selectedObjectIndex = newIndex;
    }

    /// <summary>
    /// Returns Count, which is the index the next AddItem will take.
    /// </summary>
    public int GetLastItemIndex()
    {
        return items.Count;
    }

    public void AddItem(GameObject go) {
        if (items == null) {
            items = new List<GameObject>();
        }
        items.Add(go);
    }

    public List<GameObject> GetItems()
    {
        return items;
    }

    public void Enable() {
        canMove = true;
    }

    public void Disable() {
        canMove = false;
    }
}
