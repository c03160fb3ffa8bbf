/*
 * Component with an OnEnable hook and ResetScrollPosition, both empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetScroll : MonoBehaviour
{
    public void OnEnable()
    {
    }

    public void ResetScrollPosition()
    {
    }
}
