/*
 * Shows the garage objects that match the current garage upgrade level. PrepareGarage reads the
 * "garage_upgrade" value and deactivates the object lists of the other levels before activating
 * the list for the current level. Because of that order, an object listed under several levels
 * ends up active whenever the current level includes it. UpdateGarageLevel wraps the rebuild in a
 * screen fade, blocking input before the first fade and restoring it after the second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageLevel : MonoBehaviour
{
    [HideInInspector]
    public bool IsReady = false;

    [Header("Level 0")]
    [SerializeField]
    private List<GameObject> level0ObjectsToActivate;
    [Header("Level 1")]
    [SerializeField]
    private List<GameObject> level1ObjectsToActivate;
    [Header("Level 2")]
    [SerializeField]
    private List<GameObject> level2ObjectsToActivate;
    [Header("Level 3")]
    [SerializeField]
    private List<GameObject> level3ObjectsToActivate;

    public void PrepareGarage()
    {
        // Cleared while the objects are swapped and set again at the end, so waiters such as
        // UpdateGarageLevel can poll it.
        IsReady = false;

        float garageLevel = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade");
        // Exact float comparison. A value other than 0, 1, 2 or 3 (for example 1.5 or 4) changes
        // no object but still ends with IsReady set.
        if (garageLevel == 0)
        {
            foreach (GameObject gameObject in level1ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level2ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level3ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }

            foreach (GameObject gameObject in level0ObjectsToActivate)
            {
                gameObject.SetActive(true);
            }
        }
        else if (garageLevel == 1)
        {
            foreach (GameObject gameObject in level0ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level2ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level3ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }

            foreach (GameObject gameObject in level1ObjectsToActivate)
            {
                gameObject.SetActive(true);
            }
        }
        else if (garageLevel == 2)
        {
            foreach (GameObject gameObject in level0ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level1ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level3ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }

            foreach (GameObject gameObject in level2ObjectsToActivate)
            {
                gameObject.SetActive(true);
            }
        }
        else if (garageLevel == 3)
        {
            foreach (GameObject gameObject in level0ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level1ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level2ObjectsToActivate)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in level3ObjectsToActivate)
            {
                gameObject.SetActive(true);
            }
        }

        IsReady = true;
    }

    public IEnumerator UpdateGarageLevel()
    {
        // Input is switched off for the whole transition and switched back on only after the
        // second fade has finished.
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        ScreenFader.Get().NormalFadeIn();
        // Waits for the first fade to stop running before any object is swapped.
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        // PrepareGarage runs synchronously and sets IsReady before returning, so the following
        // loop ends at once.
        PrepareGarage();

        while (!IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        // Starts the second fade only after the swap and one more frame.
        ScreenFader.Get().NormalFadeOut();
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }
}
