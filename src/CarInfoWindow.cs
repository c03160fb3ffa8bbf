using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#if DUPLICATE_DECLARATIONS // WindowType.cs holds the fuller declaration
public enum WindowType
{
    CarInfo,
    CarBuy,
    CheckOrder,
    CarParking
}
#endif

/// <summary>
/// Gamepad handling for car and order windows, active only in console mode and while no Ask or Info
/// popup is open.
/// </summary>
public class CarInfoWindow : MonoBehaviour
{
    [SerializeField]
    public WindowType CurrentWindowType;
    private int SelectedCategoryIndex = 0;
    private int SelectedCategoryItemIndex = 0;

    [SerializeField]
    private UIListManager[] UiListManagers;
    [SerializeField]
    private int IndexUiListManagers = 0;

    private void Update()
    {
        if (!GameSettings.ConsoleMode || UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("Info"))
            return;

        // Submit triggers the window type's main action button, found by a fixed child path that
        // must exist in the prefab.
        if (Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            if (CurrentWindowType == WindowType.CarInfo)
            {
                transform.Find("SellCarRow/SellButton").GetComponent<ButtonAction>().SimulateClick();
            }
            else if (CurrentWindowType == WindowType.CarBuy)
            {
                transform.Find("BuyCarRow/BuyButton").GetComponent<ButtonAction>().SimulateClick();
            }
            else if (CurrentWindowType == WindowType.CarParking)
            {
                transform.Find("MoveCarRow/MoveToGarageButton").GetComponent<ButtonAction>().SimulateClick();
            }
            else if (CurrentWindowType == WindowType.CheckOrder)
            {
                transform.Find("FinishOrderRow/FinishOrderButton").GetComponent<ButtonAction>().SimulateClick();
            }
        }

        // Only the order view has two lists: index 0 is the task list and index 1 is the items of
        // the selected task.
        if (CurrentWindowType == WindowType.CheckOrder)
        {
            if (Singleton<InputManager>.Instance.UILeftShoulderDown() || Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown())
                SelectUIListManager(IndexUiListManagers - 1);

            else if (Singleton<InputManager>.Instance.UIRightShoulderDown() || Singleton<InputManager>.Instance.UIHorizontalButtonRightDown())
                SelectUIListManager(IndexUiListManagers + 1);

            else if (Singleton<InputManager>.Instance.UIButton0() && UiListManagers[1].enabled)
                SelectUIElement(SelectedCategoryItemIndex);
        }
    }

    public void SetIODescription()
    {
        switch(CurrentWindowType)
        {
            case WindowType.CarInfo:
                UIManager.Get().SetIODescription(string.Empty, UIHelper.CarInfo);
                break;

            case WindowType.CarBuy:
                UIManager.Get().SetIODescription(string.Empty, UIHelper.CarBuy);
                break;

            case WindowType.CheckOrder:
                UIManager.Get().SetIODescription(string.Empty, UIHelper.CheckOrder);
                break;

            case WindowType.CarParking:
                UIManager.Get().SetIODescription(string.Empty, UIHelper.CarParking);
                break;
        }
    }

    private void OnEnable()
    {
        if (!GameSettings.ConsoleMode)
            return;
        // Always starts on the task list with its first task, which fills list 1 through the
        // simulated click.
        SelectUIListManager(0);
        SelectCategory(0);
    }

    private void OnDisable()
    {
        if (!GameSettings.ConsoleMode)
            return;
        UiListManagers[0].enabled = false;
        UiListManagers[1].enabled = false;
    }

    private void SelectUIListManager(int index)
    {
        // Only two lists are supported; moving past either end clamps instead of wrapping.
        IndexUiListManagers = Mathf.Clamp(index, 0, 1);

        // Switching to an empty item list is refused with an error sound and focus stays on the
        // tasks.
        if (IndexUiListManagers == 1 && UiListManagers[1].GetElements().Count == 0)
        {
            IndexUiListManagers = 0;
            SoundManager.Get().PlaySFX("Error");
        }

        for (int i =0; i< UiListManagers.Length; i++)
        {
            if (i == IndexUiListManagers)
            {
                UiListManagers[i].enabled = true;
                UiListManagers[i].SetEnabled(true);
            }
            else if(UiListManagers[i].enabled)
            {
                UiListManagers[i].enabled = false;
                UiListManagers[i].SetEnabled(false);
            }
        }
        UiListManagers[1].SetEnabledList(IndexUiListManagers == 1);
    }

    public void SelectCategory(int index)
    {
        SelectedCategoryIndex = index;
        Transform TaskList = transform.Find("OrderList/TasksList/LayoutGroup");

        // Task selection wraps: -1 goes to the last task and Count goes to 0.
        if (SelectedCategoryIndex < 0)
            SelectedCategoryIndex = TaskList.childCount - 1;
        else if (SelectedCategoryIndex > TaskList.childCount - 1)
            SelectedCategoryIndex = 0;

        for (int i = 0; i < TaskList.childCount; i++)
        {
            Transform child = TaskList.GetChild(i);
            if (i == SelectedCategoryIndex)
            {
                child.GetComponent<TaskBehaviour>().OnPointerEnter(null);
                child.GetComponent<TaskBehaviour>().IsSelected(true);
                // The click loads that task's items into list 1, so switching tasks refreshes the
                // item list.
                child.GetComponent<ButtonAction>().SimulateClick();
            }
            else
            {
                child.GetComponent<TaskBehaviour>().OnPointerExit(null);
                child.GetComponent<TaskBehaviour>().IsSelected(false);
            }
        }
    }

    public void SelectCategoryItem(int index)
    {
        List<UIElement> ListElement = UiListManagers[1].GetElements();

        SelectedCategoryItemIndex = index;
            
        // On an empty list this wraps to -1, and the loop below then does nothing.
        if (SelectedCategoryItemIndex < 0)
        {
            SelectedCategoryItemIndex = ListElement.Count - 1;
        }       
        else if (SelectedCategoryItemIndex > ListElement.Count - 1)
        {
            SelectedCategoryItemIndex = 0;
        }           

        for (int i = 0; i < ListElement.Count; i++)
        {
            if (i == SelectedCategoryItemIndex)
            {
                ListElement[i].gameObject.GetComponent<ImageMarkButton>().OnPointerEnter(null);
            }
            else
            {
                ListElement[i].gameObject.GetComponent<ImageMarkButton>().OnPointerExit(null);
            }
        }
    }

    /// <summary>
    /// No bounds check; callers must pass an index inside list 1.
    /// </summary>
    public void SelectUIElement(int index)
    {
        List<UIElement> ListElement = UiListManagers[1].GetElements();
        ListElement[index].gameObject.GetComponent<ButtonAction>().SimulateClick();
    }
}
