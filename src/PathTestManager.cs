/*
 * Runs a four-stage brake and suspension check on a car the player drives along a path: front
 * brakes, rear brakes, front suspension, then rear suspension. SitingInCar calls Prepare to reset
 * state, seat the player and align the markers, then sets ready so Update starts working each
 * frame. Update checks whether the stage's wheel has reached its marker, gates car movement and
 * engine audio, and calls doTests. doTests runs the stage's timer, writes wheel results to the UI
 * and advances numberOfTest. After the fourth stage EndAllTests marks the test complete and opens
 * the report, and ExitFromCar lets the player out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathTestManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, found lazily by Get, and cleared in OnDestroy only while it still points at
    /// this component.
    /// </summary>
    private static PathTestManager m_instance = null;

    /// <summary>
    /// Stopping markers: index 0 is the x line for the brake stages and index 1 for the suspension
    /// stages, so at least two entries are needed. Prepare overwrites their y.
    /// </summary>
    public Transform[] places;
    public CarLoader carLoader = null;

    [SerializeField] public CharacterController player = null;


    /// <summary>
    /// Set by EndAllTests, cleared by ConnectCarLoader and overwritten by SetCarPositionAfterLoad.
    /// </summary>
    [SerializeField] public bool testIsComplete = false;

    [SerializeField] public Transform playerSpawnPos;
    [SerializeField] private Transform carSpawnPosition;

    /// <summary>
    /// Root position captured at the end of Prepare; every lift, lower and shake tween is an offset
    /// from its y.
    /// </summary>
    private Vector3 orgPos;

    /// <summary>
    /// Current stage: 1 front brakes, 2 rear brakes, 3 front suspension, 4 rear suspension. Prepare
    /// sets it to 1 before ready becomes true.
    /// </summary>
    private int numberOfTest = 3;

    /// <summary>
    /// Brake-stage countdown in seconds; reset to CONST_TEST_TIME whenever the brake input is not
    /// held past the threshold.
    /// </summary>
    private float testTime = 2f;
    /// <summary>
    /// Suspension-stage countdown in seconds; reset to CONST_SHAKE_TEST_TIME at the end of stages 2
    /// and 3.
    /// </summary>
    private float shakeTestTime = 5f;

    private float CONST_TEST_TIME = 2f;
    private float CONST_SHAKE_TEST_TIME = 5f;

    private float dist;

    /// <summary>
    /// canMove allows the car to roll this frame, isOnPlace means the stage's wheel reached its
    /// marker, ready is set by SitingInCar, and inProgres means a stage has started.
    /// </summary>
    private bool canMove = false;
    private bool played = false;
    private bool isOnPlace = false;
    private bool ready = false;
    private bool inProgres = false;
    private bool isShaking = false;

    /// <summary>
    /// Per-stage completion flags. Stages 1–3 return early from doTests once their flag is set, and
    /// Update and ExitFromCar read fourthDone.
    /// </summary>
    private bool firstDone = false;
    private bool secondDone = false;
    private bool thirdDone = false;
    private bool fourthDone = false;

    [SerializeField] private AudioSource shakeEnterSource;
    [SerializeField] private AudioSource shakeSource;
    [SerializeField] private AudioSource brakeRollSource;

    /// <summary>
    /// Cleared when Delay starts and set when its wait ends; ExitFromCar and EndAllTests poll it
    /// each frame.
    /// </summary>
    private bool endYield = false;
    /// <summary>
    /// Set by DelayShake two seconds after the lift tween finishes. The shake and its countdown
    /// only run while it is true.
    /// </summary>
    private bool readyToShake = false;

    public void Awake()
    {
        m_instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Cached so ExitFromCar can copy this transform's rotation onto the player.
        playerSpawnPos = transform.parent.Find("PlayerSpawnPosition");
    }

    // Update is called once per frame
    void Update()
    {
        // Once the last stage is done, keep showing the final command and skip all movement
        // handling.
        if(numberOfTest == 4 && fourthDone == true)
        {
            UIManager.Get().GetPathTest().UpdateCommand("DiagCommand9");
            return;
        }
        // Nothing runs until SitingInCar has finished Prepare.
        if (!ready)
            return;

        // While no stage is running, recheck whether the stage's wheel has reached its marker. The
        // car approaches along decreasing x, so <= means reached or passed. Example: with
        // places[0].x at 5, a front-left wheel at 5.2 keeps moving, while one at 4.98 stops the
        // car and sets isOnPlace.
        if (!inProgres)
        {
            isOnPlace = false;
            canMove = true;

            if (numberOfTest == 1) // FR
            {
                if (carLoader.GetWheelFLHandle().transform.position.x <= places[0].position.x)
                {
                    canMove = false;
                    isOnPlace = true;
                }
                    
            }
            else if (numberOfTest == 2) // RR
            {
                if (carLoader.GetWheelRLHandle().transform.position.x <= places[0].position.x)
                {
                    canMove = false;
                    isOnPlace = true;
                }
                   
            }
            else if (numberOfTest == 3) // FS
            {
                if (carLoader.GetWheelFLHandle().transform.position.x <= places[1].position.x)
                {
                    canMove = false;
                    isOnPlace = true;
                }
                   
            }
            else if (numberOfTest == 4) //RS
            {
                if (carLoader.GetWheelRLHandle().transform.position.x <= places[1].position.x)
                {
                    canMove = false;
                    isOnPlace = true;
                }
                    
            }
        }

        // Not at the marker yet, so show the drive instruction for this stage.
        if (isOnPlace == false)
        {
            canMove = true;

            if (numberOfTest == 1)
                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand1");
            else if (numberOfTest == 2)
                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand3");
            else if (numberOfTest == 3)
                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand5");
            else if (numberOfTest == 4)
                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand7");
        }
        else if(numberOfTest == 1 || numberOfTest == 2)
        {
           
            // Once a brake stage is running, doTests is called only while there is vertical input.
            // With zero input it is skipped, so the countdown pauses rather than resets, and the
            // roll sound is restarted if it stopped.
            if(inProgres == false || (inProgres == true && Singleton<InputManager>.Instance.CarVertical() != 0))
            {
                canMove = false;
                doTests();
            }
            else if(inProgres == true && Singleton<InputManager>.Instance.CarVertical() == 0 && brakeRollSource.isPlaying == false)
            {
                brakeRollSource.Play();
            }
            
        }
        else if(numberOfTest == 3 || numberOfTest == 4)
        {
            // isShaking is set on the first doTests call of a suspension stage, so after that the
            // stage runs every frame regardless of input.
            if(inProgres == false || (inProgres == true && isShaking == true))
            {
                canMove = false;
                doTests();
            }
        }
        else
        {
            // Any other stage number skips the movement handling below.
            return;
        }

        // The car rolls only when allowed and the engine audio reports working. Negative input
        // gives zero wheel rotation, so the car can only go forward or stand still.
        if(canMove == true && EngineStartAudio.Get().working == true)
        {
            EngineStartAudio.Get().SetCanPlay(true);

            carLoader.moveCarWithWheels = true;
            if (Singleton<InputManager>.Instance.CarVertical() < 0)
            {
                carLoader.rotateWheels = 0;
            }
            else
            {
                carLoader.rotateWheels = Singleton<InputManager>.Instance.CarVertical();
            }
        }
        else
        {
            // Otherwise freeze the car and block engine audio.
            carLoader.moveCarWithWheels = false;
            carLoader.rotateWheels = 0;
            EngineStartAudio.Get().SetCanPlay(false);
        }
        
    }

    /// <summary>
    /// Runs one frame of the current stage, chosen by numberOfTest.
    /// </summary>
    private void doTests()
    {
        if(numberOfTest == 1) // FR
        {
            if (firstDone == true)
                return;

            UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);

            

            inProgres = true;
            // Lowers the root 0.05 below orgPos over 0.1 s while braking; the car is tweened back
            // up when the stage ends.
            LeanTween.moveY(carLoader.GetRoot(), orgPos.y - 0.05f, 0.1f);
            if(brakeRollSource.isPlaying == false)
            {
                brakeRollSource.Play();
            }
            // The brake must be held below -0.4 for the countdown to run. With CONST_TEST_TIME at
            // 2 and 60 fps, about 120 frames in a row finish the stage, and any frame above -0.4
            // resets it to 2.
            if (Singleton<InputManager>.Instance.CarVertical() < -0.4f)
            {
                brakeRollSource.pitch = Mathf.Lerp(brakeRollSource.pitch, 0, Time.deltaTime);
                testTime -= Time.deltaTime;
            }
            else
            {
                brakeRollSource.pitch = Mathf.Lerp(0.8f, 1f, Time.deltaTime);
                testTime = CONST_TEST_TIME;
            }
            UIManager.Get().GetPathTest().UpdateCommand("DiagCommand2");
            // On finish: record the results, restore the height, and move to stage 2. Clearing
            // inProgres makes Update look for the rear-left wheel at places[0] next.
            if (testTime < 0)
            {
                brakeRollSource.Stop();
                GetResultFrontBrakes();
                isOnPlace = false;
                testTime = CONST_TEST_TIME;
                LeanTween.moveY(carLoader.GetRoot(), orgPos.y, 0.1f);
                numberOfTest++;
                inProgres = false;
                firstDone = true;
                brakeRollSource.pitch = Mathf.Lerp(brakeRollSource.pitch, 1f, Time.deltaTime);
            }     
        }
        else if(numberOfTest == 2) // RR
        {
            if (secondDone == true)
                return;

            UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, true);       

            inProgres = true;
            LeanTween.moveY(carLoader.GetRoot(), orgPos.y - 0.05f, 0.1f);

            if(brakeRollSource.isPlaying == false)
            {
                brakeRollSource.Play();
            }

            if (Singleton<InputManager>.Instance.CarVertical() < -0.4f)
            {
                brakeRollSource.pitch = Mathf.Lerp(brakeRollSource.pitch, 0, Time.deltaTime);
                testTime -= Time.deltaTime;
            }
            else
            {
                brakeRollSource.pitch = Mathf.Lerp(0.8f, 1f, 1f);
                testTime = CONST_TEST_TIME;
            }
            UIManager.Get().GetPathTest().UpdateCommand("DiagCommand4");
            if (testTime < 0)
            {
                brakeRollSource.Stop();
                GetResultRearBrakes();
                isOnPlace = false;
                testTime = CONST_TEST_TIME;
                // Also rearms the shake timer before the suspension stages begin.
                shakeTestTime = CONST_SHAKE_TEST_TIME;
                LeanTween.moveY(carLoader.GetRoot(), orgPos.y, 0.1f);
                numberOfTest++;
                inProgres = false;
                secondDone = true;
                brakeRollSource.pitch = Mathf.Lerp(brakeRollSource.pitch, 1f, Time.deltaTime);
            }
        }
        else if(numberOfTest == 3) // FS
        {
            if (thirdDone == true)
                return;

            UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);

            // On the stage's first frame, lift the car 0.05 and start DelayShake once the tween
            // completes, giving a two-second pause. readyToShake is cleared first so a leftover
            // true cannot start the shake early.
            if (inProgres == false )
            {
                readyToShake = false;
                LeanTween.moveY(carLoader.GetRoot(), orgPos.y + 0.05f, 0.1f).setOnComplete( (x) => {
                    Debug.Log("Zakonczono podnoszenie");
                    StartCoroutine(DelayShake(2));
                });
            }

            inProgres = true;
            // played keeps the entry sound to one play per stage; it is cleared when stage 3 ends.
            if(shakeEnterSource.isPlaying == false && played == false)
            {
                shakeEnterSource.Play();
                played = true;
            }
                

            isShaking = true;

            if(readyToShake == true)
            {
                if (shakeSource.isPlaying == false)
                {
                    shakeSource.Play();
                }

                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand6");
                // Each frame adds a random offset in [-0.01, 0.01] to the root's y. This makes a
                // random walk around the lifted height, which the end tween returns to orgPos.
                carLoader.GetRoot().transform.position = carLoader.GetRoot().transform.position.SetY(carLoader.GetRoot().transform.position.y + UnityEngine.Random.Range(-0.01f,0.01f));
                shakeTestTime -= Time.deltaTime;
                // After five seconds of shaking, record the front results and advance to stage 4.
                if (shakeTestTime < 0)
                {
                    played = false;
                    readyToShake = false;
                    LeanTween.moveY(carLoader.GetRoot(), orgPos.y, 0.1f);
                    shakeSource.Stop();
                    GetResultFrontSusp();
                    isOnPlace = false;
                    shakeTestTime = CONST_SHAKE_TEST_TIME;
                    numberOfTest++;
                    inProgres = false;
                    isShaking = false;
                    thirdDone = true;

                   
                }
            }
           
        }
        else if(numberOfTest == 4) // RS
        {
            // Mirrors stage 3 for the rear wheels. On finish it leaves numberOfTest at 4 and sets
            // fourthDone, so Update stops at its first check while EndAllTests runs.
            UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, true);
            UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, true);

            if (inProgres == false)
            {
                LeanTween.moveY(carLoader.GetRoot(), orgPos.y + 0.05f, 0.1f).setOnComplete((x) => {
                    Debug.Log("Zakonczono podnoszenie");
                    StartCoroutine(DelayShake(2));
                });
            }

            inProgres = true;
            if (shakeEnterSource.isPlaying == false && played == false)
            {
                shakeEnterSource.Play();
                played = true;
            }

            isShaking = true;

            if (readyToShake == true)
            {
                if (shakeSource.isPlaying == false)
                {
                    shakeSource.Play();
                }

                UIManager.Get().GetPathTest().UpdateCommand("DiagCommand8");
                carLoader.GetRoot().transform.position = carLoader.GetRoot().transform.position.SetY(carLoader.GetRoot().transform.position.y + UnityEngine.Random.Range(-0.01f, 0.01f));
                shakeTestTime -= Time.deltaTime;
                if (shakeTestTime < 0)
                {
                    readyToShake = false;
                    // Tweens the root to 0.03 above orgPos, not back to orgPos itself.
                    LeanTween.moveY(carLoader.GetRoot(), orgPos.y + 0.03f, 0.1f);
                    shakeSource.Stop();
                    GetResultRearSusp();
                    isOnPlace = false;
                    isShaking = false;
                    fourthDone = true;

                    StartCoroutine(EndAllTests());
                }
            }
            
        }
    }

    /// <summary>
    /// Takes the first CharacterController in the scene and moves it to the sibling spawn point.
    /// </summary>
    public void SetCharacterController()
    {
        player = FindObjectOfType<CharacterController>();
        player.gameObject.transform.position = transform.parent.Find("PlayerSpawnPosition").transform.position;
    }

    /// <summary>
    /// Clears completion, takes the car loader from GameScript and puts it in state 0; EndAllTests
    /// later sets state 1.
    /// </summary>
    public void ConnectCarLoader()
    {
        testIsComplete = false;
        carLoader = GameScript.Get().GetIOMouseOverCarLoader2();
        carLoader.ChangeState(0);
    }

    public void SetCarLoader(CarLoader cl)
    {
        carLoader = cl;
        Debug.Log("Ustawiono special test w carLoaderze i wynosi on: " + carLoader.specialState);
    }

    public CarLoader GetConnectedCarLoader()
    {
        return carLoader;
    }

    public bool TestIsComplete()
    {
        return testIsComplete;
    }

    /// <summary>
    /// Order matters: flags reset, seat anchor parented to the car root, player placed and seated,
    /// input enabled, then markers aligned and orgPos captured.
    /// </summary>
    private void Prepare()
    {
        inProgres = false;
        canMove = false;
        played = false;
        isOnPlace = false;
        ready = false;
        testTime = CONST_TEST_TIME;
        isShaking = false;
        firstDone = false;
        secondDone = false;
        thirdDone = false;
        fourthDone = false;
        numberOfTest = 1;
        UIManager.Get().ResetPathTest();

        GameScript.Get().SitInsidePosition.transform.SetParent(Get().GetConnectedCarLoader().GetRootTransform(), false);

        SetCharacterController();

       StartCoroutine(GameScript.Get().SitInside(carLoader, !carLoader.GetRightHandDrive(), gameMode.PathTest));

        Singleton<InputManager>.Instance.CarInputEnable(true);


        // The front-left wheel's height is used as the common y for all markers.
        Vector3 lastWheel = carLoader.GetWheelFLHandle().transform.position;


        // Only y changes; x and z stay. SetCarPositionAfterLoad measures a 3D distance to
        // places[1], so this y feeds into it.
        for (int i = 0; i < places.Length; i++)
        {
            places[i].position = new Vector3(places[i].position.x, lastWheel.y, places[i].position.z);
        }

        orgPos = carLoader.GetRootPosition();
    }

    /// <summary>
    /// Entry point once the player is in the car. ready is set last so Update cannot act before
    /// Prepare and the engine audio are set up.
    /// </summary>
    public void SitingInCar()
    {
        Prepare();
        EngineStartAudio.Get().setRpmLimiter(1500);
        EngineStartAudio.Get().StartAudio(carLoader);
        ready = true;

        Debug.Log(numberOfTest + " numer testu !");
    }

    /// <summary>
    /// Acts only after all four stages are done; otherwise the coroutine ends at once. It waits
    /// about one second via Delay, then toggles the driver-side front door, chosen by drive side.
    /// </summary>
    public IEnumerator ExitFromCar()
    {
       
        if (numberOfTest == 4 && fourthDone == true)
        {

            Singleton<InputManager>.Instance.CarInputEnable(false);
            GameScript.Get().SitInsidePosition.transform.SetParent(GameScript.Get().transform.parent);
            StartCoroutine(GameScript.Get().ExitFromInterior());
            EngineStartAudio.Get().ClickStopEngine();
            player.transform.localRotation = playerSpawnPos.localRotation;

            StartCoroutine(Delay(1f));
            while (endYield == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if (carLoader.GetRightHandDrive() == false && carLoader.GetCarPart("door_front_left") != null)
            {
                carLoader.SwitchCarPart("door_front_left");
            }
            else if (carLoader.GetRightHandDrive() == true && carLoader.GetCarPart("door_front_right") != null)
            {
                carLoader.SwitchCarPart("door_front_right");
            }
        }
    }

    /// <summary>
    /// Sets endYield after the given seconds; callers start it and then poll the flag.
    /// </summary>
    private IEnumerator Delay(float time)
    {
        endYield = false;
        yield return new WaitForSeconds(time);
        endYield = true;
    }


    /// <summary>
    /// Opens the shake phase after the given seconds; started from the lift tween's completion
    /// callback.
    /// </summary>
    private IEnumerator DelayShake(float time)
    {
        yield return new WaitForSeconds(time);
        readyToShake = true;
    }

    /// <summary>
    /// Marks the test complete and moves the loader to state 1, waits about one second, then
    /// toggles the driver door. It clears highlights, zeroes wheel and bolt rotations, and opens
    /// the report.
    /// </summary>
    private IEnumerator EndAllTests()
    {
        Debug.Log("Test complete");
        fourthDone = true;
        testIsComplete = true;
        carLoader.ChangeState(1);

        StartCoroutine(Delay(1f));
        while (endYield == false)
        {
            yield return new WaitForEndOfFrame();
        }

        if (carLoader.GetRightHandDrive() == false && carLoader.GetCarPart("door_front_left") != null)
        {
            carLoader.SwitchCarPart("door_front_left");
        }
        else if (carLoader.GetRightHandDrive() == true && carLoader.GetCarPart("door_front_right") != null)
        {
            carLoader.SwitchCarPart("door_front_right");
        }

        UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);

        // Wheel rotation during driving leaves bolts and wheels turned, so each is reset to zero
        // rotation where the component exists.
        if (carLoader.GetWheelFLHandle().GetComponent<WheelBolts>())
        {
            carLoader.GetWheelFLHandle().GetComponent<WheelBolts>().GetBolts().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelFRHandle().GetComponent<WheelBolts>())
        {
            carLoader.GetWheelFRHandle().GetComponent<WheelBolts>().GetBolts().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelRRHandle().GetComponent<WheelBolts>())
        {
            carLoader.GetWheelRRHandle().GetComponent<WheelBolts>().GetBolts().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelRLHandle().GetComponent<WheelBolts>())
        {
            carLoader.GetWheelRLHandle().GetComponent<WheelBolts>().GetBolts().transform.localEulerAngles = Vector3.zero;
        }

        if (carLoader.GetWheelFLHandle())
        {
            carLoader.GetWheelFLHandle().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelFRHandle())
        {
            carLoader.GetWheelFRHandle().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelRRHandle())
        {
            carLoader.GetWheelRRHandle().transform.localEulerAngles = Vector3.zero;
        }
        if (carLoader.GetWheelRLHandle())
        {
            carLoader.GetWheelRLHandle().transform.localEulerAngles = Vector3.zero;
        }

        GameScript.Get().SetCurrentExamineType(ExamineType.PathTest);
        UIManager.Get().Show("ExamineReport");

    }

    #region Wyliczenie wyników
    /// <summary>
    /// Reads the average brake condition for each front side and writes it to that side's UI fill,
    /// then clears all highlights; the other three result methods follow the same pattern.
    /// </summary>
    public void GetResultFrontBrakes()
    {
        float one = carLoader.GetBrakeAvgCondition("FL");
        float second = carLoader.GetBrakeAvgCondition("FR");
        UIManager.Get().UpdatePathTestValue("Brake-FrontLeftFill", one);
        UIManager.Get().UpdatePathTestValue("Brake-FrontRightFill", second);

        UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);
    }

    public void GetResultRearBrakes()
    {
        float one = carLoader.GetBrakeAvgCondition("RL");
        float second = carLoader.GetBrakeAvgCondition("RR");
        UIManager.Get().UpdatePathTestValue("Brake-RearLeftFill", one);
        UIManager.Get().UpdatePathTestValue("Brake-RearRightFill", second);

        UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);
    }

    public void GetResultFrontSusp()
    {
        float one = carLoader.GetSuspensionAvgCondition("FL");
        float second = carLoader.GetSuspensionAvgCondition("FR");
        UIManager.Get().UpdatePathTestValue("Susp-FrontLeftFill", one);
        UIManager.Get().UpdatePathTestValue("Susp-FrontRightFill", second);

        UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);
    }

    public void GetResultRearSusp()
    {
        float one = carLoader.GetSuspensionAvgCondition("RL");
        float second = carLoader.GetSuspensionAvgCondition("RR");
        UIManager.Get().UpdatePathTestValue("Susp-RearLeftFill", one);
        UIManager.Get().UpdatePathTestValue("Susp-RearRightFill", second);

        UIManager.Get().GetPathTest().Highlight(WheelType.FrontRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.FrontLeft, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearRight, false);
        UIManager.Get().GetPathTest().Highlight(WheelType.RearLeft, false);
    }
    #endregion

    public void SetActivePathtest()
    {
        enabled = true;
    }

    /// <summary>
    /// Without a loader or rear-left wheel it only logs a warning. An incomplete test puts the car
    /// at the spawn point. A complete one shifts the root back along x by the rear-left wheel's
    /// distance to places[1] minus 0.3, so 4.3 becomes 4.0 and root x becomes spawn x minus 4.0.
    /// </summary>
    public void SetCarPositionAfterLoad(bool stateOfTest)
    {
        if(carLoader == null)
        {
            Debug.LogWarning("carLoader == null");
            return;
        }

        if (carLoader.GetWheelRLHandle() == null)
        {
            Debug.LogWarning("carLoader.GetWheelRLHandle == null");
            return;
        }    
        
        dist = Vector3.Distance(carLoader.GetWheelRLHandle().transform.position, places[1].position);

        dist -= 0.3f;

        testIsComplete = stateOfTest;

        if (testIsComplete == false)
        {
            carLoader.transform.position = carSpawnPosition.position;
        }
        else
        {
            carLoader.GetRoot().transform.position = new Vector3(carSpawnPosition.transform.position.x - dist, carLoader.GetRoot().transform.position.y, carLoader.GetRoot().transform.position.z);
        }
        
    }

    /// <summary>
    /// Returns the cached instance, searching the scene only when none is cached.
    /// </summary>
    public static PathTestManager Get()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<PathTestManager>();
        }

        return m_instance;
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
