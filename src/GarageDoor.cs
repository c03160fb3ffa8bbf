/*
 * Toggles a door between local Y rotation 0 and OpenAngle with a LeanTween rotation, playing an
 * optional sound for each direction. At Awake it turns itself and its InteractiveObject off when a
 * required DLC is not owned.
 */
using UnityEngine;

public class GarageDoor : MonoBehaviour
{
    [SerializeField]
    private string OpenSound;
    [SerializeField]
    private string CloseSound;

    [SerializeField]
    private float OpenAngle = 45;
    [SerializeField]
    private float OpenTime = 1.0f;
    [SerializeField]
    private float CloseTime = 1.0f;
    [SerializeField]
    private LeanTweenType OpenTweenType = LeanTweenType.linear;
    [SerializeField]
    private LeanTweenType CloseTweenType = LeanTweenType.linear;

    [SerializeField]
    private int dlcToActivate = -1;//Jeśli nie potrzebujesz żadnego dlc zostaw -1.

    private void Awake()
    {
        // -1 skips the DLC check, leaving the door usable.
        if (dlcToActivate == -1)
            return;

        if (!SteamScript.GetDLC(dlcToActivate))
        {
            GetComponent<InteractiveObject>().enabled = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Only tracks state. It starts as closed whatever the door's rotation in the scene is.
    /// </summary>
    private bool isOpen = false;
    public void Switch(bool instant)
    {
        // Input during a running tween is ignored, so a click mid-animation cannot flip isOpen
        // away from the target rotation.
        if (LeanTween.isTweening(gameObject))
            return;

        // Only Y is replaced, so the X and Z angles of the door are kept.
        Vector3 rotation = transform.localEulerAngles;
        if (isOpen)
        {
            isOpen = false;
            rotation.y = 0;
            LeanTween.rotateLocal(gameObject, rotation, instant ? 0f : CloseTime).setEase(CloseTweenType);

            // An empty name means no sound for this direction.
            if (CloseSound != string.Empty)
            {
                SoundManager.Get().PlaySFX(CloseSound, transform.position);
            }
        }
        else
        {
            isOpen = true;
            rotation.y = OpenAngle;
            LeanTween.rotateLocal(gameObject, rotation, instant ? 0f : OpenTime).setEase(OpenTweenType);

            if (OpenSound != string.Empty)
            {
                SoundManager.Get().PlaySFX(OpenSound, transform.position);
            }
        }
    }

    /// <summary>
    /// Snaps the door shut with a zero-length tween and no sound. Nothing happens if the door is
    /// already closed.
    /// </summary>
    public void Close()
    {
        if (isOpen)
        {
            isOpen = false;
            Vector3 rotation = transform.localEulerAngles;
            rotation.y = 0;
            LeanTween.rotateLocal(gameObject, rotation, 0f).setEase(CloseTweenType);
        }
    }
}
