/*
 * Lets a gamepad or keyboard pick an order from the children of OrderList/LayoutGroup and act on
 * it. Update moves selectedObjectIndex with wraparound and calls SelectOrder, which calls Mark on
 * each OrderItem with true only for the chosen one. In console mode, Update also cancels the
 * selected job through OrderGenerator or takes it through GameManager. DeleteCorruptedOrders
 * removes items whose car name resolves to the default name.
 */
using UnityEngine;

public class MenuOrders : MonoBehaviour
{
    /// <summary>
    /// Sibling index of the selected order. It is reset to 0 each time the component is enabled.
    /// </summary>
    int selectedObjectIndex = 0;
    Transform orderList;

    public void SelectOrder(GameObject go)
    {
        // Selecting by pointer also sets the index, so keyboard or gamepad navigation continues
        // from the clicked item.
        selectedObjectIndex = go.transform.GetSiblingIndex();

        for (int i = 0; i < orderList.childCount; i++)
        {
            Transform child = orderList.GetChild(i);
            child.GetComponent<OrderItem>().Mark(child.gameObject == go);
        }
    }

    public void Start()
    {
        // Set here in Start. DeleteCorruptedOrders looks it up itself in case it runs before
        // Start.
        orderList = transform.Find("OrderList/LayoutGroup");
    }

    public void OnEnable()
    {
        selectedObjectIndex = 0;
    }

    public void Update()
    {
        // With no orders there is nothing to index, so navigation and all actions are skipped.
        if (orderList.childCount == 0)
        {
            return;
        }

        if (Singleton<InputManager>.Instance.UIVerticalButtonUpDown())
        {
            selectedObjectIndex--;
        }

        if (Singleton<InputManager>.Instance.UIVerticalButtonDownDown())
        {
            selectedObjectIndex++;
        }

        // Wraps around at both ends. With 3 orders, moving down from 2 gives 3, which becomes 0;
        // moving up from 0 gives -1, which becomes 2.
        if (selectedObjectIndex > orderList.childCount - 1)
        {
            selectedObjectIndex = 0;
        }
        else if (selectedObjectIndex < 0)
        {
            selectedObjectIndex = orderList.childCount - 1;
        }

        // Called every frame, but Mark returns early for items whose state has not changed, so
        // tweens restart only when the selection changes.
        SelectOrder(orderList.GetChild(selectedObjectIndex).gameObject);
        if (GameSettings.ConsoleMode)
        {
            if (Singleton<InputManager>.Instance.UIPieMenuButtonDown())
            {
                Transform job = orderList.GetChild(selectedObjectIndex);
                OrderItem jobController = job.GetComponent<OrderItem>();
                if (jobController == null)
                {
                    return;
                }

                // Missions cannot be cancelled this way. Destroy takes effect after the frame, and
                // if the index then lies past the shorter list, it wraps to 0 on the next frame.
                if (jobController.job.IsMission )
                {
                    return;
                }

                OrderGenerator.Get().CancelJob(jobController.job.id);
                Destroy(job.gameObject);
            }

            if (Singleton<InputManager>.Instance.UIEnterButtonDown())
            {
                Transform job = orderList.GetChild(selectedObjectIndex);
                OrderItem jobController = job.GetComponent<OrderItem>();
                if (jobController == null)
                {
                    return;
                }

                NewHash hash = new NewHash()
                {
                    {"WindowType", "MenuOrders"},
                    {"Type", "TakeJob"},
                    {"Job", jobController.job},
                    {"Sender", job.gameObject}
                };
                GameManager.Get().ButtonAccept(hash);
            }
        }
    }

    public void DeleteCorruptedOrders()
    {
        if (orderList == null)
        {
            orderList = transform.Find("OrderList/LayoutGroup");
        }

        // Destroy takes effect after the frame, so childCount and the indices stay stable while
        // this loop runs.
        for (int i = 0; i < orderList.childCount; i++)
        {
            Transform child = orderList.GetChild(i);

            OrderItem jobController = child.GetComponent<OrderItem>();
            if (jobController == null)
            {
                continue;
            }

            // An order counts as corrupted when CarBundleLoader returns "Untitled Car" for its car
            // file and config version. Its job is cancelled before the item is destroyed.
            if (Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(jobController.job.carFile, jobController.job.configVersion) == "Untitled Car")
            {
                OrderGenerator.Get().CancelJob(jobController.job.id);
                Destroy(child.gameObject);
            }
        }
    }
}
