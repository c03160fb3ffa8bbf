/*
 * Runs a scripted graphics benchmark in the garage and then shows a results report. RunBenchmark
 * prepares the scene, loads cars one at a time and fades in. It then calls Stage1 each frame until
 * Update sees a key press and sets canStart. In the Running state, Update samples frame rates
 * after a warm-up and tracks the camera path. When the path ends, the state becomes Done and
 * StopBenchmark builds the report. A second StopBenchmark call, made in the Report state, loads
 * the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class Benchmark : MonoBehaviour
{
    /// <summary>
    /// States run None, Running, Done, Report in that order. Stage1 sets Running, Update sets Done
    /// and CreateReport sets Report; StopBenchmark reads the state to choose between building the
    /// report and leaving.
    /// </summary>
    private enum BenchmarkState
    {
        None,
        Running,
        Report,
        Done
    }

    /// <summary>
    /// Names at or beyond index GameSettings.MaxCarsAmountInGarage are never loaded.
    /// </summary>
    public List<string> CarsToSpawn;

    public GameObject PathController;
    /// <summary>
    /// Indexed in step with CarsToSpawn, so it needs an entry for every car that gets loaded.
    /// </summary>
    public CarLoader[] CarLoaders;
    public GarageLevel GarageLevel;

    public Transform StartCameraPosition;

    private BenchmarkState currentState;
    
    private int frameCounter;
    private float timeCounter;
    private float currentFPS;
    /// <summary>
    /// A zero here means no reading yet; CalculateFPS replaces it with the next value.
    /// </summary>
    private float minFPS;
    private float maxFPS;
    private float averageFPS;
    private float totalFPS;
    private int totalFrameCount;

    private CameraManager cameraManager;
    private FPSCamera fpsCamera;
    private CameraPathBezierAnimator cameraAnimator;

    private GameObject benchmarkOverlay;
    private GameObject benchmarkReport;

    private Image benchmarkSlider;
    private Text benchmarkPrompt;
    private Text FPSText;

    private GameObject statsContainer;
    private GameObject gameVersion;

    /// <summary>
    /// canStart turns true on the first key press after the fade. canCalculate turns true 1.5
    /// seconds later, and only then are frame rates recorded.
    /// </summary>
    private bool canStart;
    private bool canCalculate;

    // Singleton
    private static Benchmark m_instance = null;

    /// <summary>
    /// Finds UI and camera objects by path under the parent transform, so those children must exist
    /// under exactly these names. Turning vSync off keeps the frame rate from being capped at the
    /// display refresh.
    /// </summary>
    private void Prepare()
    {
        cameraManager = transform.parent.Find("MainCamera").GetComponent<CameraManager>();
        fpsCamera = transform.parent.Find("MainCamera").GetComponent<FPSCamera>();
        cameraAnimator = PathController.GetComponent<CameraPathBezierAnimator>();
        benchmarkOverlay = transform.parent.Find("Canvas/Benchmark/Overlay").gameObject;
        benchmarkReport = transform.parent.Find("Canvas/Benchmark/Report").gameObject;
        benchmarkSlider = transform.parent.Find("Canvas/Benchmark/Overlay/ProgressBar").GetComponent<Image>();
        benchmarkPrompt = transform.parent.Find("Canvas/Benchmark/Overlay/Prompt").GetComponent<Text>();
        statsContainer = transform.parent.Find("Canvas/StatsContainer").gameObject;
        gameVersion = transform.parent.Find("Canvas/GameVersion").gameObject;
        FPSText = transform.parent.Find("Canvas/Benchmark/Overlay/FPS").GetComponent<Text>();

        transform.parent.Find("MainCamera").gameObject.transform.position = StartCameraPosition.position;
        transform.parent.Find("MainCamera").gameObject.transform.eulerAngles = StartCameraPosition.eulerAngles;

        PathController.SetActive(true);

        benchmarkPrompt.text = "Press any key to start";
        FPSText.text = string.Empty;
        canStart = false;
        
        QualitySettings.vSyncCount = 0;

        EnableComponents(false);
    }

    /// <summary>
    /// Every one of these components must be present on this same GameObject.
    /// </summary>
    private void EnableComponents(bool enable)
    {
        GetComponent<Raycast>().enabled = enable;
        GetComponent<GameScript>().enabled = enable;
        GetComponent<Cursor3D>().enabled = enable;
        GetComponent<Inventory>().enabled = enable;
        GetComponent<Warehouse>().enabled = enable;
        GetComponent<OrderGenerator>().enabled = enable;
        GetComponent<CarPaintLogic>().enabled = enable;
        GetComponent<ToolsMoveManager>().enabled = enable;
        GetComponent<PhotoMode>().enabled = enable;
        GetComponent<EventsObjectsEnabler>().enabled = enable;
    }

    /// <summary>
    /// Ignored while already Running. Every wait yields frame by frame, so the steps are strictly
    /// sequential: garage ready, each car loaded, a two-second pause, the fade, then Stage1 until a
    /// key press.
    /// </summary>
    public IEnumerator RunBenchmark()
    {
        if (currentState != BenchmarkState.Running)
        {
            GameMode.Get().SetCurrentMode(gameMode.Benchmark);

            Prepare();

            TutorialManager.Instance.CompleteAllTutorials();
            UpgradeSystem.Instance.UnlockAll();

            GarageLevel.PrepareGarage();
            while (!GarageLevel.IsReady)
            {
                yield return new WaitForEndOfFrame();
            }

            int carIndex = 0;
            foreach (string car in CarsToSpawn)
            {
                // Caps loading at garage capacity: with five names and a capacity of three, only
                // the first three load, into loaders 0 to 2.
                if (carIndex == GameSettings.MaxCarsAmountInGarage) break;

                StartCoroutine(CarLoaders[carIndex].LoadCar(car));
                // The next car is not started until this one reports loaded, so loaders never run
                // at once.
                while (!CarLoaders[carIndex].IsCarLoaded())
                {
                    yield return new WaitForEndOfFrame();
                }

                // The loop index doubles as the place value, so loader 0 goes to place 0, loader 1
                // to place 1, and so on.
                CarLoaderPlaces.Get().ChangeGroundPosition(CarLoaders[carIndex], -1, (CarPlace)carIndex);
                CarLoaders[carIndex].SetRandomCarColor();
                CarLoaders[carIndex].SwitchCarPart("hood", true);
                CarLoaders[carIndex].SwitchCarPart("trunk", true);

                carIndex++;
            }

            SceneLoader.BlockProgress = false;

            // Update also waits for this flag before reacting to keys.
            GameManager.IsGameReady = true;

            ShowGUI(false);
            ShowOverlay(true);
            ShowReport(false);

            yield return new WaitForSeconds(2);

            ScreenFader.Get().FadeTo(2, 1, 0, false, true);
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }

            // Stage1 returns false until Update sets canStart on a key press, so this loop is
            // where the run waits for the user.
            while (!Stage1())
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// In Done, this stops the path, writes the report and restores vSync from GameSettings.
    /// CreateReport moves the state to Report, so the next call loads the menu; in any other state
    /// nothing happens.
    /// </summary>
    public void StopBenchmark()
    {
        if (currentState == BenchmarkState.Report)
        {
            StartCoroutine(GameManager.Get().SelectSceneToLoad("Menu", SceneType.Menu, true, false));
        }
        else if (currentState == BenchmarkState.Done)
        {
            cameraAnimator.Stop();

            ShowOverlay(false);
            CreateReport();
            ShowReport(true);

            GameManager.BenchmarkActive = false;

            QualitySettings.vSyncCount = GameSettings.gfx_vsync ? 1 : 0;

            // Only GameScript comes back on; the other components switched off in Prepare stay
            // off.
            GetComponent<GameScript>().enabled = true;
        }
    }

    /// <summary>
    /// Called every frame by RunBenchmark. It sets Running on each call, which lets Update start
    /// listening for the key. Only once canStart is set does it change the prompt, start the camera
    /// path and return true.
    /// </summary>
    public bool Stage1()
    {
        cameraManager.enabled = false;
        fpsCamera.enabled = false;

        currentState = BenchmarkState.Running;

        if (canStart)
        {
            benchmarkPrompt.text = "Benchmark in progress...";

            cameraAnimator.Play();
            return true;
        }

        return false;
    }

    public bool IsRunning()
    {
        return currentState == BenchmarkState.Running;
    }

    /// <summary>
    /// averageFPS is the mean of every per-frame reading: a total of 6000 over 100 frames gives
    /// 60.00. The report uses rich-text tags for the UI label.
    /// </summary>
    private void CreateReport()
    {
        String report = string.Empty;
        // Tables indexed by the stored setting, index 0 being the highest: gfx_textureSize 1 shows
        // 2048x2048 and gfx_shadowDistance 2 shows 15. These settings must be 0 to 3.
        int[] shadowDist = new int[] { 50, 30, 15, 0 };
        string[] texSize = new string[] { "4096x4096", "2048x2048", "1024x1024", "512x512" };
        string[] detail = new string[] { "M_Stopniowanie44", "M_Stopniowanie33", "M_Stopniowanie22", "M_Stopniowanie11" };

        averageFPS = totalFPS / totalFrameCount;

        report += "<b><size=28>Benchmark Result (<color=#FFA000FF>" + GameSettings.BuildVersion + "</color>)</size></b>\n";
        report += "FPS: <b><color=#FFA000FF>" + averageFPS.ToString("F2") + "</color></b>\n";
        report += "Min FPS: <b><color=#FFA000FF>" + minFPS.ToString("F2") + "</color></b>\n";
        report += "Max FPS: <b><color=#FFA000FF>" + maxFPS.ToString("F2") + "</color></b>\n\n";

        report += "<b><size=28>System info</size></b>\n";
        report += "Operating system: <b><color=#FFA000FF>" + SystemInfo.operatingSystem + "</color></b>\n";
        report += "CPU: <b><color=#FFA000FF>" + SystemInfo.processorType + "</color></b>\n";
        report += "GPU: <b><color=#FFA000FF>" + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + " MB</color></b>\n";
        report += "RAM: <b><color=#FFA000FF>" + SystemInfo.systemMemorySize + " MB</color></b>\n\n";

        report += "<b><size=28>Settings</size></b>\n";
        report += "Resolution: <b><color=#FFA000FF>" + GameSettings.gfx_screenResX + "x" + GameSettings.gfx_screenResY + "</color></b>\n";
        report += "Fullscreen: <b><color=#FFA000FF>" + GameSettings.gfx_fullScreen + "</color></b>\n";
        report += "Quality level: <b><color=#FFA000FF>" + GetGFXLevelName(GameSettings.gfx_quality) + "</color></b>\n";
        report += "Antialiasing: <b><color=#FFA000FF>" + GameSettings.gfx_aa + "</color></b>\n";
        report += "Bloom: <b><color=#FFA000FF>" + GameSettings.gfx_bloom + "</color></b>\n";
        report += "SSR: <b><color=#FFA000FF>" + GameSettings.gfx_ssr + "</color></b>\n";
        report += "Motion Blur: <b><color=#FFA000FF>" + GameSettings.gfx_motion + "</color></b>\n";
        report += "Ambient Occlusion: <b><color=#FFA000FF>" + GameSettings.gfx_ssao + "</color></b>\n";
        report += "Texture size: <b><color=#FFA000FF>" + texSize[GameSettings.gfx_textureSize] + "</color></b>\n";
        report += "Shadow distance: <b><color=#FFA000FF>" + shadowDist[GameSettings.gfx_shadowDistance] + "</color></b>\n";
        report += "Detail Level: <b><color=#FFA000FF>" + GetDetailLevelName(detail[GameSettings.gfx_detailLevel]) + "</color></b>\n";
        report += "Sharpness: <b><color=#FFA000FF>" + GameSettings.gfx_sharpness + "</color></b>\n";
        report += "Low Quality Shadows: <b><color=#FFA000FF>" + GameSettings.gfx_lqCarShadows + "</color></b>\n";

        transform.parent.Find("Canvas/Benchmark/Report/Label").GetComponent<Text>().text = report;

        currentState = BenchmarkState.Report;
    }

    private void ShowGUI(bool show)
    {
        statsContainer.SetActive(show);
        gameVersion.SetActive(show);
    }

    private void ShowOverlay(bool show)
    {
        benchmarkOverlay.SetActive(show);
    }

    private void ShowReport(bool show)
    {
        benchmarkReport.SetActive(show);
    }

    /// <summary>
    /// A value outside 0 to 4 gives an empty string.
    /// </summary>
    private string GetGFXLevelName(int level)
    {
        string name = string.Empty;

        switch (level)
        {
            case 0: name = "Ultra"; break;
            case 1: name = "High"; break;
            case 2: name = "Medium"; break;
            case 3: name = "Low"; break;
            case 4: name = "Custom"; break;
        }

        return name;
    }

    private string GetDetailLevelName(string level)
    {
        string name = string.Empty;

        switch (level)
        {
            case "M_Stopniowanie44": name = "Ultra"; break;
            case "M_Stopniowanie33": name = "High"; break;
            case "M_Stopniowanie22": name = "Medium"; break;
            case "M_Stopniowanie11": name = "Low"; break;
        }

        return name;
    }

    /// <summary>
    /// Counts frames until at least 0.1 s has passed. On the next frame it sets currentFPS to
    /// frames over seconds, rounded to two decimals: 6 frames in 0.1 s gives 60.00, and 60.123
    /// becomes 60.12. Between readings the last value is reused, so totals, min and max still
    /// update every frame.
    /// </summary>
    private void CalculateFPS()
    {
        if (timeCounter < 0.1f)
        {
            timeCounter += Time.deltaTime;
            frameCounter++;
        }
        else
        {
            currentFPS = frameCounter / timeCounter;
            currentFPS = Mathf.Round(currentFPS * 100f) * 0.01f;

            frameCounter = 0;
            timeCounter = 0.0f;
        }

        totalFPS += currentFPS;
        totalFrameCount++;

        // Because zero counts as unset, the zero currentFPS before the first window closes is
        // replaced by the first real reading rather than staying as the minimum.
        if (minFPS == 0f) minFPS = currentFPS;
        if (maxFPS == 0f) maxFPS = currentFPS;

        minFPS = Mathf.Min(minFPS, currentFPS);
        maxFPS = Mathf.Max(maxFPS, currentFPS);
    }

    /// <summary>
    /// Supplies the 1.5-second warm-up that Update requests before any frame is counted.
    /// </summary>
    private IEnumerator WaitBeforeCalculate(float time)
    {
        yield return new WaitForSeconds(time);
        canCalculate = true;
    }

    /// <summary>
    /// Does nothing unless Running, the fade has ended and the game is ready. The run ends on the
    /// frame when the path percentage equals exactly 1.0.
    /// </summary>
    private void Update()
    {
        if (currentState == BenchmarkState.Running)
        {
            if (!ScreenFader.Get().IsRunning() && GameManager.IsGameReady)
            {
                if (!canStart && Input.anyKey)
                {
                    canStart = true;
                }

                if (canStart)
                {
                    if (!canCalculate)
                    {
                        StartCoroutine(WaitBeforeCalculate(1.5f));
                    }
                    else
                    {
                        CalculateFPS();
                        UpdateFPSCounter();
                    }

                    benchmarkSlider.fillAmount = cameraAnimator.percentage;

                    if (cameraAnimator.percentage == 1.0f)
                    {
                        currentState = BenchmarkState.Done;

                        StopBenchmark();
                    }
                }
            }
        }
    }

    private void UpdateFPSCounter()
    {
        FPSText.text = "FPS: " + currentFPS.ToString("F2");
    }

    /// <summary>
    /// The last Benchmark to wake becomes what Get returns. OnDestroy clears it only while this
    /// object is still that instance, so a newer one is kept.
    /// </summary>
    private void Awake()
    {
        m_instance = this;
    }

    public static Benchmark Get()
    {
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
