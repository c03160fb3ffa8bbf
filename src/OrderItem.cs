/*
 * Animates one order row between a collapsed height of 45 and an expanded height of 90 when
 * MenuOrders marks it. The expanded state shows the SelectedImage child and asks UIManager to load
 * the job's details.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderItem : MonoBehaviour
{
    [SerializeField]
    public Job job;
    /// <summary>
    /// Whether the row is expanded. Mark uses it to ignore repeated calls.
    /// </summary>
    bool open = false;

    public void Mark(bool isActive)
    {
        // Repeated calls with the same state return here, which is what lets MenuOrders call Mark
        // every frame.
        if (open == isActive)
        {
            return;
        }

        LeanTween.cancel(gameObject);

        RectTransform rt = gameObject.GetComponent<RectTransform>();
        if (isActive)
        {
            open = true;
            transform.Find("SelectedImage").gameObject.SetActive(true);
            // The duration scales with the distance left to travel: (90 − height) × 0.1 / 40
            // seconds. So 45 to 90 takes 0.1125 s, and a row already at 70 takes 0.05 s.
            float just = 90 - rt.sizeDelta.y;
            just *= 0.1f;
            just /= 40f;
            LeanTween.value(gameObject, rt.sizeDelta.y, 90, just).setOnUpdate(resize);
            // The job info coroutine starts again each time the row expands.
            StartCoroutine(UIManager.Get().UpdateCarJobInfoInMenuOrders(job, gameObject));
        }
        else
        {
            open = false;
            transform.Find("SelectedImage").gameObject.SetActive(false);
            float just = rt.sizeDelta.y - 45;
            just *= 0.1f;
            just /= 40f;
            LeanTween.value(gameObject, rt.sizeDelta.y, 45, just).setOnUpdate(resize);
        }
    }

    public void resize(float x)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        if (rt == null)
        {
            return;
        }

        // Writes the tweened value into the height through SetY. The parent's VerticalLayoutGroup
        // is then switched off and on, but only while a tween is running on this row.
        rt.sizeDelta = rt.sizeDelta.SetY(x);
        if (transform.parent != null)
        {
            if (transform.parent.GetComponent<VerticalLayoutGroup>() != null)
            {
                if (!LeanTween.isTweening(gameObject))
                {
                    return;
                }

                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
            }
        }
    }

    public void OnDestroy()
    {
        // Stops this row's height tween so it does not call resize after the object is gone.
        LeanTween.cancel(gameObject);
    }
}
