/*
 * Runs the start-up sequence for a free-drive track. It waits out any restart, loads the car,
 * switches to car-drive mode and fades the screen in. It then holds the car until the player
 * presses the throttle. Restart runs the same sequence again after the base restart.
 */
using UnityEngine;
using System.Collections;

public class FreeTrackManager : TrackManager
{
    protected void Start()
    {
        TrackManager.Instance = this;
        StartCoroutine(Prepare());
    }

    override public IEnumerator Prepare()
    {
        // Polls the inherited restarting flag once per frame so that preparation never overlaps a
        // restart still in progress.
        while (restarting)
        {
            yield return new WaitForEndOfFrame();
        }

        // The base preparation is started as a separate coroutine and is not awaited, so it runs
        // alongside the steps below.
        StartCoroutine(base.Prepare());

        carInput.canMove = false;
        Singleton<InputManager>.Instance.CarInputEnable(false);

        StartCoroutine(carPhysics.LoadCar());
        yield return new WaitForEndOfFrame();

        GameMode.Get().SetCurrentMode(gameMode.CarDrive);

        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;
        yield return new WaitForSeconds(2);

        ScreenFader.Get().NormalFadeOut();
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        Singleton<InputManager>.Instance.CarInputEnable(true);
        // Input is already enabled so the throttle can be read, but the car stays locked until the
        // throttle reads above zero.
        while (carInput.GetThrottle() <= 0)
        {
            yield return new WaitForEndOfFrame();
        }

        carInput.canMove = true;
    }

    override public IEnumerator Restart()
    {
        StartCoroutine(base.Restart());

        StartCoroutine(Prepare());

        yield break;
    }

    public override void ReturnToGarage()
    {
        base.ReturnToGarage();

        GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
    }
}
