/*
 * Runs a dyno session for the car held by the connected CarLoader. RunDyno calls PrepareDyno,
 * which scales idle and peak torque by tuning and part condition and finds the audio sources and
 * camera, then moves the main camera under the dyno camera and shows the dyno menu. StartDyno
 * drives a chain of coroutines and tween callbacks: ThrottleFirst, ThrottleSecond, FinalThrottle,
 * HolderLimitRpm, EndTweenCar and EndDyno, each raising the gear and changing rpm rates and model
 * tilt. canRunDyno and canCloseDyno gate re-running and the roll animation in Update. CloseDyno
 * restores the camera, cursor, player, input and game mode, then disables the component.
 */
using System.Collections;
using UnityEngine;

public class DynoManager : MonoBehaviour
{
    /// <summary>
    /// Set when FinalThrottle starts the chart and cleared in CloseDyno; nothing in this class
    /// reads it.
    /// </summary>
    public bool startDynoChart;
    /// <summary>
    /// True between runs. While it is true, Update returns right after the console check, so rolls
    /// and roll audio stop updating. StartDyno clears it and the last tween in EndDyno sets it
    /// again.
    /// </summary>
    public bool canCloseDyno=false;
    /// <summary>
    /// Cleared by StartDyno and set again only by PrepareDyno, so each RunDyno allows one run.
    /// </summary>
    public bool canRunDyno=true;
    /// <summary>
    /// Cached by Get and cleared in OnDestroy.
    /// </summary>
    private static DynoManager m_instance = null;
    public CarLoader carLoader;
    [SerializeField] private Transform platform = null;
    [SerializeField] private Transform model = null;
    [SerializeField] private EngineStartAudio engineAudio = null;

    /// <summary>
    /// Needs at least two entries; only indices 0 and 1 are tweened.
    /// </summary>
    [SerializeField] private Transform[] fans;
    /// <summary>
    /// Needs four entries. Indices 0 and 1 turn for FWD, 2 and 3 for RWD, and all four for 4x4.
    /// </summary>
    public Transform[] rolls;
    private AudioSource fanSource;
    private AudioSource rollSource;
    /// <summary>
    /// Saved in RunDyno so that CloseDyno can put the main camera back under its old parent.
    /// </summary>
    private Transform cameraParent;
    /// <summary>
    /// Found in PrepareDyno; CloseDyno reactivates its game object.
    /// </summary>
    private CharacterController player;
    public Transform frontWheels;
    /// <summary>
    /// Countdown for the coast phases, reduced by deltaTime * 0.1 per frame. A value of 0.05 lasts
    /// about 0.5 s and 0.25 lasts about 2.5 s.
    /// </summary>
    private float breakTime=1.0f;

    /// <summary>
    /// Seconds HolderLimitRpm holds at the limiter. That coroutine consumes it, so PrepareDyno and
    /// CloseDyno reset it to 0.25.
    /// </summary>
    private float delayTime=0.25f;

    private float firstGear;
    private float secondGear;
    private float thirdGear;
    private Transform dynoCamera;
    private MenuDyno menuDyno;
    /// <summary>
    /// Percentage from CalcTuningValue divided by 100, so 15 becomes 0.15 and each torque is
    /// multiplied by 1.15.
    /// </summary>
    public float tuningValue = 0.0f;
    /// <summary>
    /// Position of the current rpm between idle and the limiter: 0 at idle and 1 at the limiter.
    /// With idle 800, limiter 6800 and current 3800 it is 0.5.
    /// </summary>
    public float howMuchChar = 0.0f;
    /// <summary>
    /// 0 until ThrottleFirst sees the engine working, then 1, 2 and 3. It multiplies roll speed in
    /// Update, so gear 0 keeps the rolls still.
    /// </summary>
    private int gear = 0;
    /// <summary>
    /// Taken from the car in PrepareDyno. The phase thresholds are 52% and 47% of it, and the
    /// limiter is set 500 below it.
    /// </summary>
    private float rpmMax = 0.0f;
    /// <summary>
    /// Finds the instance with FindObjectOfType on first use and caches it. If no DynoManager is in
    /// the scene, the result is null.
    /// </summary>
    public static DynoManager Get()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<DynoManager>();
        }

        return m_instance;
    }

    public void ConnectCarLoader(CarLoader cl)
    {
        carLoader = cl;
    }
    public void PrepareDyno()
    {
       Debug.Log("Prepare Dyno");
        // Re-enables Update, which CloseDyno switched off.
        enabled = true;
        canCloseDyno=true;
        canRunDyno=true;
        // Must run before the torque scaling below, which reads it.
        tuningValue = carLoader.CalcTuningValue()/100.0f;
        // Connect to UI

        menuDyno = UIManager.Get().GetMenu("MenuDyno") as MenuDyno;
        menuDyno.DynoButton();
        // Requires children named FansAudioSource, RollAudioSource and DynoCamera under this
        // object. RunDyno depends on dynoCamera being set here.
        fanSource = transform.Find("FansAudioSource").gameObject.GetComponent<AudioSource>();
        rollSource = transform.Find("RollAudioSource").gameObject.GetComponent<AudioSource>();
        dynoCamera = transform.Find("DynoCamera");
        model = carLoader.GetRoot().transform.Find("model(Clone)");
        player=FindObjectOfType<CharacterController>();
        breakTime = 1.0f;
        delayTime = 0.25f;
        // Base idle and peak torque are read from inventory engine data by the engine's name.
        float gear1TorqueBoth = GameInventory.Get().GetEngineData(carLoader.GetEngine().name,"idleRpmTorque");
        float gear2TorqueBoth = GameInventory.Get().GetEngineData(carLoader.GetEngine().name,"peakRpmTorque");
        rpmMax = carLoader.GetMaxRpm();

        // Rescales both torques by the car's e_scale over the engine's scaleDiv entry.
        gear1TorqueBoth *= carLoader.e_scale/GameInventory.Get().GetEngineData(carLoader.GetEngine().name,"scaleDiv");
        gear2TorqueBoth *= carLoader.e_scale/GameInventory.Get().GetEngineData(carLoader.GetEngine().name,"scaleDiv");

        // Example: torque 200, tuningValue 0.15 and average condition 0.9 give (200 + 30) * 0.9 =
        // 207.
        gear1TorqueBoth = (gear1TorqueBoth+ (tuningValue * gear1TorqueBoth)) *carLoader.GetEnginePartsAvgCondition();
        gear2TorqueBoth = (gear2TorqueBoth+ (tuningValue * gear2TorqueBoth)) * carLoader.GetEnginePartsAvgCondition();

        carLoader.SetIdleRpmTorque(gear1TorqueBoth);
        carLoader.SetPeakRpmTorque(gear2TorqueBoth);

        menuDyno.ConnectCarLoader(carLoader); // Connect for Menu input


    }

    public void SetCarInDyno()
    {
        Debug.Log("Set Car In Dyno");
        // Copies the ground pose, then adds groundRotation as an Euler offset on top of it.
        carLoader.GetRoot().transform.position = carLoader.groundPosition.transform.position;
        carLoader.GetRoot().transform.rotation = carLoader.groundPosition.transform.rotation;
        Quaternion rot= carLoader.GetRoot().transform.rotation;
        rot.eulerAngles = rot.eulerAngles+ carLoader.groundRotation;
        carLoader.GetRoot().transform.rotation = rot;
        // Slides the car along x so the front-left wheel handle lines up with frontWheels. If
        // frontWheels.x is 2.0 and the wheel is at 1.6, the root moves by +0.4.
        carLoader.GetRoot().transform.position = carLoader.GetRoot().transform.position.SetX(carLoader.GetRoot().transform.position.x +
                                                                                            (DynoManager.Get().frontWheels.position.x -
                                                                                             carLoader.GetWheelFLHandle().transform.position.x));
        Vector3 pos2 = carLoader.GetRoot().transform.position;
        // Height is ground y plus the rear wheel radius, minus s_heightRear and 0.005. The next
        // statement then lifts the car by another 0.05.
        pos2.y = carLoader.groundPosition.transform.position.y+
                 carLoader.GetRearWheelRadius()-carLoader.s_heightRear- 0.005f;
        carLoader.GetRoot().transform.position = pos2 ;
        carLoader.GetRoot().transform.position = carLoader.GetRoot().transform.position.SetY(
            carLoader.GetRoot().transform.position.y + 0.05f);
        // Moves the platform along x under the rear-left wheel after the car has been placed.
        platform.position =platform.position.SetX(carLoader.GetWheelRLHandle().transform.position.x);


    }


    private void Update()
    {
        // Checked before the canCloseDyno gate, so the console enter button can start a run while
        // the car sits idle on the dyno.
        if (GameSettings.ConsoleMode && InputManager.Instance.UIEnterButtonDown()) {
            Debug.Log("Try run dyno");
            if(canRunDyno)
            StartCoroutine(StartDyno());
        }
        if(canCloseDyno)
            return;

        if (model == null)
            return;
        // Pitch and volume are rpm * 0.0001 clamped to 0–0.5. At 3000 rpm both are 0.3, and from
        // 5000 rpm up they stay at 0.5.
        rollSource.pitch = Mathf.Clamp(engineAudio.currentRpm * 0.0001f,0,0.5f);
        rollSource.volume = Mathf.Clamp(engineAudio.currentRpm * 0.0001f,0,0.5f);

        // Only updated while the engine runs; otherwise the last value stays, which EndDyno tweens
        // to zero. At 60 fps, 3000 rpm and gear 3 the value is about 0.0167 * 3000 * 0.1 * 3 = 15,
        // which turns the rolls 54 degrees per frame.
        if (engineAudio.working)
            carLoader.rotateWheels = Time.deltaTime * engineAudio.currentRpm * 0.1f * gear;

        // Any other transmission string leaves every roll still.
        if (carLoader.GetTransmissionType() == "FWD")
        {
            rolls[0].Rotate(0, 0, carLoader.rotateWheels*3.6f);
            rolls[1].Rotate(0, 0, carLoader.rotateWheels*3.6f);
        }
        else if (carLoader.GetTransmissionType() == "RWD")
        {
            rolls[2].Rotate(0, 0, carLoader.rotateWheels*3.6f);
            rolls[3].Rotate(0, 0, carLoader.rotateWheels*3.6f);
        }
        if (carLoader.GetTransmissionType() == "4x4")
        {
            rolls[0].Rotate(0, 0, carLoader.rotateWheels*3.6f);
            rolls[1].Rotate(0, 0, carLoader.rotateWheels*3.6f);
            rolls[2].Rotate(0, 0, carLoader.rotateWheels*3.6f);
            rolls[3].Rotate(0, 0, carLoader.rotateWheels*3.6f);
        }

        howMuchChar = (engineAudio.currentRpm-engineAudio.idleRpm)/(engineAudio.rpmLimiter-engineAudio.idleRpm);
    }
    public void RunDyno()
    {
        Debug.Log("Run Dyno");

        ScreenFader.Get().NormalFadeIn();
        // PrepareDyno must run before the camera move, because it looks up dynoCamera.
        PrepareDyno();
        carLoader.CloseCar();
        GameMode.Get().SetCurrentMode(gameMode.Dyno);
        InputManager.Instance.CarInputEnable(true);
        Cursor3D.Get().ShowCursor(false);
        cameraParent = Camera.main.transform.parent;
        Camera.main.gameObject.GetComponent<CameraManager>().enabled = false;
        Camera.main.gameObject.GetComponent<FPSCamera>().enabled = false;
        // With worldPositionStays false the old local pose is kept, so the next two lines zero it
        // and the camera sits exactly on dynoCamera.
        Camera.main.transform.SetParent(dynoCamera,false);
        Camera.main.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Camera.main.transform.localPosition = Vector3.zero;
        ScreenFader.Get().NormalFadeOut();
        UIManager.Get().Show("MenuDyno");
    }

    public IEnumerator StartDyno()
    {
        // Keeps the rolls still until ThrottleFirst sees the engine working.
        gear = 0;
        Debug.Log("Start Dyno");

        if(!rollSource.isPlaying) rollSource.Play();

        // Blocks another start until the next PrepareDyno and lets Update animate the rolls again.
        canRunDyno=false;
        menuDyno.DynoButton();
        canCloseDyno = false;
        engineAudio.StartAudio(carLoader);
        // Puts the limiter 500 below the car's maximum rpm. FinalThrottle and HolderLimitRpm run
        // up to this value.
        engineAudio.setRpmLimiter(rpmMax-500.0f);

        yield return new WaitForSeconds(0.5f);

        // Both fans turn to 357 degrees over 1.5 s. Only fan 0's completion starts the fan audio.
        LeanTween.value(gameObject, fans[0].localEulerAngles.z, 357.0f, 1.5f).setOnUpdate((val) => {
            fans[0].localEulerAngles = fans[0].localEulerAngles.SetZ(val);
        }).setOnComplete((y) => {
            StartFans();
        });
        LeanTween.value(gameObject, fans[1].localEulerAngles.z, 357.0f, 1.5f).setOnUpdate((val) => {
            fans[1].localEulerAngles = fans[1].localEulerAngles.SetZ(val);
        });
        UIManager.Get().SetIODescription(string.Empty, UIHelper.None);

        // ThrottleFirst runs on its own; StartDyno ends right after starting it.
        StartCoroutine(ThrottleFirst());

        if(!rollSource.isPlaying) rollSource.Play();
    }

    void StartFans()
    {
        Debug.Log("Start Fans");
        if(!fanSource.isPlaying) fanSource.Play();
        // Pitch and volume rise from 0.3 to 0.5 over 3 s.
        LeanTween.value(gameObject, 0.3f, 0.5f, 3.0f).setOnUpdate((val) =>
        {
            fanSource.pitch = val;
        });
        LeanTween.value(gameObject, 0.3f, 0.5f, 3.0f).setOnUpdate((val) =>
        {
            fanSource.volume = val;
        });
    }
    void StopFans()
    {
        Debug.Log("Stop Fans");
        // Fades from the current pitch and volume down to 0 over 3 s; the source keeps playing.
        LeanTween.value(gameObject, fanSource.pitch, 0, 3.0f).setOnUpdate((val) =>
        {
            fanSource.pitch = val;
        });
        LeanTween.value(gameObject, fanSource.volume, 0, 3.0f).setOnUpdate((val) =>
        {
            fanSource.volume = val;
        });
    }

    IEnumerator ThrottleFirst()
    {
        Debug.Log("Throttle First");

        // Waits for StartAudio in StartDyno to get the engine working before it applies any
        // throttle.
        while (!engineAudio.working)
        {
            yield return new WaitForEndOfFrame();
        }

        gear = 1;
        engineAudio.SetCanPlay(true);
        // The pairs passed to SetRpmUpDown get smaller with each gear: 2600/1300, then 1500/900,
        // then 1000/750.
        engineAudio.SetRpmUpDown(2600f, 1300f);
        // Restarts the pull from idle whatever rpm the engine reached while starting.
        engineAudio.currentRpm = engineAudio.idleRpm;
        engineAudio.desireRpm = engineAudio.idleRpm;
        breakTime = 0.05f;

        // Tweens the raw z component of the model's local quaternion to lean the car under load.
        // Each phase sets it and later returns it to 0.
        LeanTween.value(gameObject, model.localRotation.z, -0.0007f, 0.7f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        });
        // Throttles once per frame until the target is reached. With rpmMax 7000 the target is
        // 3640 rpm.
        do
        {
            engineAudio.ThrottleUp();
            yield return new WaitForEndOfFrame();
        } while (engineAudio.currentRpm < rpmMax * 0.52f);

        LeanTween.value(gameObject, model.localRotation.z, 0.0f, 0.2f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        });
        // Coasts with throttle down for about 0.5 s (0.05 / 0.1) to model the gear change.
        do
        {
            engineAudio.ThrottleDown();
            breakTime -= Time.deltaTime * 0.1f;
            yield return new WaitForEndOfFrame();
        } while (breakTime > 0.0f);

        // The second coast uses 0.25, so it lasts about 2.5 s.
        breakTime = 0.25f;
        StartCoroutine(ThrottleSecond());

    }

    IEnumerator ThrottleSecond()
    {
        Debug.Log("Throttle Second");

        gear = 2;
        engineAudio.SetCanPlay(true);
        engineAudio.SetRpmUpDown(1500f, 900f);

        LeanTween.value(gameObject, model.localRotation.z, -0.0030f, 0.7f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        });

        // Climbs to 47% of rpmMax, which is 3290 rpm for 7000.
        do
        {
            engineAudio.ThrottleUp();
            yield return new WaitForEndOfFrame();

        } while (engineAudio.currentRpm < rpmMax * 0.47f);

        LeanTween.value(gameObject, model.localRotation.z, 0.0f, 0.2f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        });
        do
        {
            engineAudio.ThrottleDown();
            breakTime -= Time.deltaTime * 0.1f;
            yield return new WaitForEndOfFrame();
        } while (breakTime > 0.0f);
        breakTime = 0.05f;
        // Called directly rather than started as a coroutine; it only sets up tweens.
        FinalThrottle();
    }

    void FinalThrottle()
    {
        Debug.Log("Wrzucony 3 bieg " + engineAudio.currentRpm);
        gear = 3;

        engineAudio.SetCanPlay(true);
        engineAudio.SetRpmUpDown(1000f, 750f);

        // The chart is fed from the rpm tween below, which calls DrawChart on each update.
        menuDyno.StartShowData();
        startDynoChart= true;
        // Leans the model a further 0.01 from its current z instead of toward a fixed value.
        LeanTween.value(gameObject, model.localRotation.z, model.localRotation.z - 0.01f, 0.5f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        });

        // Takes rpm control away from throttle: currentRpm is written straight from a 5 s tween up
        // to the limiter. Its completion starts the hold at the limiter.
        LeanTween.value(gameObject, engineAudio.currentRpm, engineAudio.rpmLimiter, 5.0f).setOnUpdate((val) =>
        {
            engineAudio.currentRpm = val;
            menuDyno.DrawChart();
        }).setOnComplete((b) =>
        {
            Debug.Log(" ");
            StartCoroutine(HolderLimitRpm());
        });

    }

    IEnumerator HolderLimitRpm()
    {
        Debug.Log("HOLDER LIMIT RPM");

        do
        {
            // Keeps throttling while clamping current and desired rpm to the limiter, so the
            // engine holds there.
            engineAudio.ThrottleUp();
            if (engineAudio.currentRpm >= engineAudio.rpmLimiter)
            {
                engineAudio.currentRpm = engineAudio.rpmLimiter;
                engineAudio.desireRpm = engineAudio.rpmLimiter;
            }

            // Uses real frame time, so the hold lasts delayTime seconds, 0.25 by default.
            delayTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        } while (delayTime >= 0.0f);

        EndTweenCar();
    }

    void EndTweenCar()
    {
        Debug.Log("End Tween Car");
        // Levels the model over 0.5 s. It then stores the new result in the menu and starts
        // EndDyno.
        LeanTween.value(gameObject, model.localRotation.z, 0.0f, 0.5f).setOnUpdate((val) =>
        {
            Quaternion rotT = model.localRotation;
            rotT.z = val;
            model.localRotation = rotT;
        }).setOnComplete((y) =>
        {
            Debug.Log("Start EndDyno");
            menuDyno.SetNewData();
            StartCoroutine(EndDyno());
        });
    }

    IEnumerator EndDyno()
    {
        Debug.Log("End Dyno");

        // Blocks until the engine audio falls back to idle. Mathf.Approximately allows only a tiny
        // float tolerance, so rpm must settle essentially on idleRpm.
        while (!Mathf.Approximately(engineAudio.idleRpm,engineAudio.currentRpm))
        {
            yield return new WaitForEndOfFrame();
        }

        StopFans();

        // Turns both fans back to 342 degrees over 1 s while their sound fades.
        LeanTween.value(gameObject, fans[0].localEulerAngles.z, 342.0f, 1.0f).setOnUpdate((val) =>
        {
            fans[0].localEulerAngles = fans[0].localEulerAngles.SetZ(val);
        }).setOnComplete((x) =>
        {
        });
        LeanTween.value(gameObject, fans[1].localEulerAngles.z, 342.0f, 1.0f).setOnUpdate((val) =>
        {
            fans[1].localEulerAngles = fans[1].localEulerAngles.SetZ(val);
        });
        
        yield return new WaitForSeconds(2.0f);

        // Once the engine stops working, Update no longer rewrites rotateWheels, so the 0.1 s
        // tween to zero is what stops the rolls.
        engineAudio.ClickStopEngine();
        LeanTween.value(gameObject, carLoader.rotateWheels, 0.0f, 0.1f).setOnUpdate((val) =>
        {
            carLoader.rotateWheels = val;
        }).setOnComplete((x) =>
        {
            Debug.Log("Close Dyno ");
            // Ends the run. Update goes idle again, and on console the exit prompt is shown.
            canCloseDyno = true;
            if (GameSettings.ConsoleMode) UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuDynoExit);
        });
    }

    public void CloseDyno()
    {
        Debug.Log("Close dyno - Set new game mode");

        ScreenFader.Get().NormalFadeIn();
        Cursor3D.Get().ShowCursor(true);
        startDynoChart = false;
        canCloseDyno = false;
        // Restores the camera's parent saved in RunDyno; the zeroed local pose carries over to the
        // old parent.
        Camera.main.transform.SetParent(cameraParent,false);
        Camera.main.gameObject.GetComponent<CameraManager>().enabled = true;
        Camera.main.gameObject.GetComponent<FPSCamera>().enabled = true;
        GameMode.Get().SetCurrentMode(gameMode.Garage);
        player.gameObject.SetActive(true);
        // Prepares the hold time for the next run, since HolderLimitRpm used it up.
        delayTime = 0.25f;
        menuDyno.Hide();

        // Tire indices 0 to 3 map to FLSusp, FRSusp, RLSusp and RRSusp. For each wheel, the
        // rim_mounts object and then the rim object named by w_rim has its local rotation zeroed.
        // Paths that are not found are skipped.
        if (carLoader.GetRoot().transform.Find("FLSusp/" + carLoader.GetTires()[0].w_rim + "_mounts") != null) carLoader.GetRoot().transform.Find("FLSusp/" + carLoader.GetTires()[0].w_rim + "_mounts").localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("FRSusp/" + carLoader.GetTires()[1].w_rim + "_mounts") != null) carLoader.GetRoot().transform.Find("FRSusp/" + carLoader.GetTires()[1].w_rim + "_mounts").localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("RLSusp/" + carLoader.GetTires()[2].w_rim + "_mounts") != null) carLoader.GetRoot().transform.Find("RLSusp/" + carLoader.GetTires()[2].w_rim + "_mounts").localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("RRSusp/" + carLoader.GetTires()[3].w_rim + "_mounts") != null) carLoader.GetRoot().transform.Find("RRSusp/" + carLoader.GetTires()[3].w_rim + "_mounts").localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("FLSusp/" + carLoader.GetTires()[0].w_rim) != null) carLoader.GetRoot().transform.Find("FLSusp/" + carLoader.GetTires()[0].w_rim).localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("FRSusp/" + carLoader.GetTires()[1].w_rim) != null) carLoader.GetRoot().transform.Find("FRSusp/" + carLoader.GetTires()[1].w_rim).localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("RLSusp/" + carLoader.GetTires()[2].w_rim) != null) carLoader.GetRoot().transform.Find("RLSusp/" + carLoader.GetTires()[2].w_rim).localEulerAngles = Vector3.zero;
        if (carLoader.GetRoot().transform.Find("RRSusp/" + carLoader.GetTires()[3].w_rim) != null) carLoader.GetRoot().transform.Find("RRSusp/" + carLoader.GetTires()[3].w_rim).localEulerAngles = Vector3.zero;

        ScreenFader.Get().NormalFadeOut();
        InputManager.Instance.ChangeInput(true, true, false);
        // Stops Update until PrepareDyno enables the component again.
        enabled = false;
    }



    void OnDestroy()
    {
        // clear the cached singleton instance when destroyed
        // so scene reload can construct a new Instance again.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }


}
