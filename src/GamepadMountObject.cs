/*
 * Lets a gamepad drive a part's mount objects one at a time, in array order. Each frame the
 * current mount object is marked as hovered. Pressing the action button enables action on all of
 * them, holding it runs Action with a looping ratchet sound, and releasing it stops the sound.
 * When the current object reports finished, the index advances. After the last one, all are reset,
 * the component disables itself and the PartScript turns gamepad mounting off.
 */
using UnityEngine;

public class GamepadMountObject : MonoBehaviour
{
    private MountObject[] MountObjects;
    private int MountObjectIndex;

    private void OnEnable()
    {
        // Re-read on every enable, and the sequence restarts from the first mount object each
        // time.
        MountObjects = GetComponent<PartScript>().MountObjects;
        MountObjectIndex = 0;
    }

    private void Update()
    {
        MountObject MountObject = MountObjects[MountObjectIndex];

        MountObject.SetMouseOver(true);

        if (Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown())
        {
            for (int i = 0; i < MountObjects.Length; i++)
            {
                MountObjects[i].SetCanAction(true);
            }
        }

        if (Singleton<InputManager>.Instance.GameplayMechanicActionButton())
        {
            if (!SoundManager.Get().IsLooping(MountObject.gameObject))
            {
                if (MountObject.IsAlternativeSFX())
                {
                    SoundManager.Get().PlayLoopSFX(MountObject.gameObject, "Airratchet", 0.347f, 2.174f);
                }
                else
                {
                    SoundManager.Get().PlayLoopSFX(MountObject.gameObject, "Ratchet", 0.382f, 2.763f);
                }
            }
            MountObject.Action();
        }
        else if (SoundManager.Get().IsLooping(MountObject.gameObject))
        {
            SoundManager.Get().StopLoopSFX(MountObject.gameObject, true);
        }

        if (Singleton<InputManager>.Instance.GameplayMechanicActionButtonUp())
        {
            if (SoundManager.Get().IsLooping(MountObject.gameObject))
            {
                SoundManager.Get().StopLoopSFX(MountObject.gameObject, true);
            }
        }

        // The sound is stopped before moving on, so the next object starts its own loop on the
        // next held frame.
        if (MountObject.ActionFinish())
        {
            if (SoundManager.Get().IsLooping(MountObject.gameObject))
            {
                SoundManager.Get().StopLoopSFX(MountObject.gameObject, true);
            }

            MountObjectIndex++;
            if (MountObjectIndex >= MountObjects.Length)
            {
                MountObjectIndex = 0;
                for (int i = 0; i < MountObjects.Length; i++)
                {
                    MountObjects[i].SetCanAction(false);
                }
                enabled = false;
                GetComponent<PartScript>().EnableGamepadMountObject(false);
            }
        }
    }
}
