/*
 * Runs a timed start for a speed-test track. The scene is blacked out and held on load, and the
 * car is loaded. After a two-second pause the screen fades in and the stage light shows. Once the
 * player presses the throttle, three yellow lights and a green light follow one second apart. The
 * car is released and the timer starts only at green. Restart resets the test and the lights and
 * runs the sequence again.
 */
using UnityEngine;
using System.Collections;

public class SpeedTrackManager : RaceTrackBase
{
    [SerializeField]
    private SpeedTest speedTest;
    [SerializeField]
    private StartLights startLights;

    /// <summary>
    /// Blocks scene progress and blacks out the screen before Start runs, so the track is not shown
    /// before preparation fades it in.
    /// </summary>
    protected override void Awake()
    {
        TrackManager.Instance = this;

        SceneLoader.BlockProgress = true;
        if (ScreenFader.Get())
        {
            ScreenFader.Get().SetBlack();
        }
    }

    private void Start()
    {
        Localization.Instance.Localize();

        GameManager.IsGameReady = true;

        StartCoroutine(Prepare());
    }

    override public IEnumerator Prepare()
    {
        while (restarting)
        {
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(base.Prepare());

        Singleton<InputManager>.Instance.CarInputEnable(false);

        StartCoroutine(carPhysics.LoadCar());
        yield return new WaitForEndOfFrame();

        GameMode.Get().SetCurrentMode(gameMode.CarDrive);

        isLoadingRace = true;

        carInput.canMove = false;
        readySetGo = false;

        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;
        yield return new WaitForSeconds(2);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
        }
        // Checks for the fader on every pass, so a missing fader ends the wait instead of
        // throwing.
        while (ScreenFader.Get() && ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        Singleton<InputManager>.Instance.CarInputEnable(true);

        if (startLights)
        {
            startLights.Show(StartLightType.Stage);
        }

        // Input is live from this point, but canMove stays false. Pressing the throttle starts the
        // countdown rather than moving the car.
        while (carInput.GetThrottle() <= 0)
        {
            yield return new WaitForEndOfFrame();
        }

        // Each of the four one-second steps starts a CountingDown, which adds one to bibCount a
        // second later. A full start therefore raises bibCount by four, and the last tick lands
        // one second after green.
        yield return new WaitForSeconds(1);
        StartCoroutine(CountingDown());
        if (startLights)
        {
            startLights.Show(StartLightType.Yellow1);
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(CountingDown());
        if (startLights)
        {
            startLights.Show(StartLightType.Yellow2);
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(CountingDown());
        if (startLights)
        {
            startLights.Show(StartLightType.Yellow3);
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(CountingDown());
        if (startLights)
        {
            startLights.Show(StartLightType.Green);
        }

        // Releasing the car, setting the go flag and starting the timer happen in the same frame,
        // so the recorded time begins exactly when the car can move.
        carInput.canMove = true;
        readySetGo = true;
        if (speedTest)
        {
            speedTest.StartCountTime();
        }
        isLoadingRace = false;
    }

    override public IEnumerator Restart()
    {
        StartCoroutine(base.Restart());

        IsFinished = false;
        if (speedTest)
        {
            speedTest.Prepare();
        }

        // Prepare runs synchronously only until its first yield, before any light is shown. The
        // lights are therefore reset before the stage light appears again.
        StartCoroutine(Prepare());

        if (startLights)
        {
            startLights.Reset();
        }

        yield break;
    }

    public override void ReturnToGarage()
    {
        base.ReturnToGarage();

        GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
    }
}
