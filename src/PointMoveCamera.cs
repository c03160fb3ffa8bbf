/*
 * Flies the camera along randomly chosen paths, each made of a parent transform's children, while
 * Update keeps it facing a fixed target. ChangeTarget waits for the fader, then takes a path out
 * of a pool that is refilled from PathToMove when empty. It jumps to the path's first child and
 * starts StartMove. Each finished move calls OnCompleteChangeTarget, which either advances
 * pointIndex or begins another path. The fader is faded in near the end of a path and faded out
 * after each jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointMoveCamera : MonoBehaviour
{
    public class PathsForPointMoveCamera
    {
        public List<Transform> ListOfPoints;
    }

    [SerializeField] private Transform LookAtTarget;
    [SerializeField] private List<Transform> PathToMove;
    [SerializeField] private RectTransform CameraFader;

    private List<Transform> TempPaths;
    private List<Transform> points;
    private int pointIndex;

    public void Awake()
    {
        StartCoroutine(ChangeTarget());
    }

    public IEnumerator ChangeTarget()
    {
        while (LeanTween.isTweening(CameraFader.gameObject))
        {
            yield return new WaitForEndOfFrame();
        }

        if (TempPaths == null || TempPaths.Count == 0)
        {
            TempPaths = new List<Transform>();
            TempPaths.AddRange(PathToMove);
        }

        var randomPath = Random.Range(0, TempPaths.Count - 1);
        var newPath = TempPaths[randomPath];
        TempPaths.RemoveAt(randomPath);

        points = new List<Transform>();

        foreach (Transform child in newPath)
        {
            points.Add(child);
        }

        pointIndex = 0;

        transform.position = points[pointIndex].position;

        pointIndex = 1;

        StartCoroutine(StartMove(points[pointIndex]));

        yield return new WaitForSeconds(1.0f);

        LeanTween.alpha(CameraFader, 0, 2.0f).setEase(LeanTweenType.linear);

        while (LeanTween.isTweening(CameraFader.gameObject))
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public void Update()
    {
        transform.LookAt(LookAtTarget);
    }

    public void OnCompleteChangeTarget()
    {
        pointIndex++;
        // With four children, the moves go to indices 1 and 2. When the index reaches 3, a new
        // path begins, so the last child is never a move target.
        if (pointIndex >= points.Count - 1)
        {
            StartCoroutine(ChangeTarget());
        }
        else
        {
            StartCoroutine(StartMove(points[pointIndex]));
        }
    }

    public IEnumerator StartMove(Transform target)
    {
        LeanTween.move(gameObject, target.position, 5.0f).setOnComplete(OnCompleteChangeTarget);

        yield return new WaitForSeconds(4.0f);
        // This check runs 4 seconds into the 5-second move, so the 1-second fade to opaque ends as
        // the path's final move ends.
        if (pointIndex >= points.Count - 2)
        {
            LeanTween.alpha(CameraFader, 1, 1.0f).setEase(LeanTweenType.linear);
        }
    }

    public void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }
}
