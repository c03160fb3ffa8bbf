/*
 * When gameVer is set, shows the build version, adding " (Safe Mode)" unless workshop loading is
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class UIGameInformation : MonoBehaviour
{
    Text label;

    public bool gameVer;

    void Awake()
    {
        label = GetComponent<Text>();

        if (gameVer)
        {
            label.text = GameSettings.BuildVersion + (DevSettings.LoadFromWorkshop ? string.Empty : " (Safe Mode)");
        }
    }
}
