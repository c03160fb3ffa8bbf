/*
 * Tweens this object's local position from one point to another with a sine ease-out. MoveComplete
 * lets callers poll for when the motion has finished or been stopped.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    [HideInInspector] public bool MoveComplete;

    public void Awake()
    {
        MoveComplete = true;
    }

    public void Move(Vector3 from, Vector3 to, Vector3 rot, float time)
    {
        MoveComplete = false;
        // Position and rotation are set at once, and only the position is tweened afterwards.
        transform.localPosition = from;
        transform.localEulerAngles = rot;
        LeanTween.moveLocal(gameObject, to, time).setEase(LeanTweenType.easeOutSine).setOnComplete((x) =>
        {
            MoveComplete = true;
            Debug.Log("MoveComplete");
        });
    }

    public void StopMove()
    {
        LeanTween.cancel(gameObject);
        MoveComplete = true;
    }
}
