/*
 * Lets a developer run car actions (loading, spawning, damage, repair, color and livery) on the
 * CarLoader of the same GameObject by ticking boolean fields in the Inspector. Update checks each
 * flag every frame and clears it at once, then either calls a plain method or starts a coroutine.
 * Coroutines that need a loaded car poll CarLoader.IsCarLoaded at each frame end before acting.
 * The spawn coroutines start CarLoader.LoadCar themselves. All actions share the one carLoader
 * reference set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Development and test methods
/// </summary>
public class CarDebug : MonoBehaviour 
{
    [SerializeField]
    private CarLoader carLoader;
    [SerializeField]
    private bool RandomPartCondition = false;
    [SerializeField]
    private bool ExamineAll = false;
    [SerializeField]
    private bool RepairAll = false;
    [SerializeField]
    private bool ReloadCar = false;
    [SerializeField]
    private bool SpawnRandomCar = false;
    [SerializeField]
    private bool SetFactoryColor = false;
    [SerializeField]
    private bool SpawnCar = false;
    /// <summary>
    /// Car name handed to CarLoader.LoadCar by the parameterless Test_SpawnCar when its flag is
    /// ticked.
    /// </summary>
    [SerializeField]
    private string SpawnCarName;
    [SerializeField]
    private bool AuctionCar = false;
    [SerializeField]
    private bool DustCar = false;
    [SerializeField]
    private bool DebugValues = false;
    [SerializeField]
    private bool RandomLivery = false;
    [SerializeField]
    private bool DefaultLivery = false;

    /// <summary>
    /// Minimum and maximum for each ColorHSV component of a random paint color, sampled with
    /// UnityEngine.Random.Range; X feeds the first component, Y the second and Z the third.
    /// </summary>
    private Vector2 CONST_COLOR_HSV_X = new Vector2(0, 256);
    private Vector2 CONST_COLOR_HSV_Y = new Vector2(0.1f, 1.0f);
    private Vector2 CONST_COLOR_HSV_Z = new Vector2(0.1f, 0.8f);

    public IEnumerator Test_RandomPartCondition()
    {
        // Polls once per frame end until CarLoader reports the car loaded; if it never does, the
        // coroutine keeps waiting.
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        // The x and y of each condition vector are passed as the two arguments, panel values for
        // rust and part values for part conditions.
        carLoader.SetRustRandomParts(carLoader.GetPanelsCondition().x, carLoader.GetPanelsCondition().y);
        carLoader.SetRandomPartsConditions(carLoader.GetPartsCondition().x, carLoader.GetPartsCondition().y);
    }

    public IEnumerator Test_ExamineAll()
    {
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        // A loaded car with no root ends the coroutine with nothing examined.
        if (carLoader.GetRoot() == null) yield break;
        Component[] parts = null;
        // The Type overload without includeInactive skips inactive children, so parts on disabled
        // objects are left out.
        parts = carLoader.GetRoot().GetComponentsInChildren(typeof(PartScript));
        foreach (PartScript part in parts)
        {
            part.Examine(true);
        }
    }

    public IEnumerator Test_RepairAll()
    {
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        if (carLoader.GetRoot() == null) yield break;
        Component[] parts = null;
        parts = carLoader.GetRoot().GetComponentsInChildren(typeof(PartScript));
        foreach (PartScript part in parts)
        {
            // Each part is examined before its condition is set to 1.0; the body is repaired in
            // one call after the loop.
            part.Examine(true);
            part.SetCondition(1.0f);
        }
        carLoader.Dev_RepairAllBody();
    }

    public void Test_DebugValues()
    {
        carLoader.CalcTuningValue();
    }

    public void Test_CarReload()
    {
        carLoader.LoadCarFromFile();
    }

    public IEnumerator Test_SpawnRandom()
    {
        string carFile = Singleton<CarBundleLoader>.Instance.RandomCarName();
        // A free garage place is claimed only when none is set yet and the current scene is the
        // garage; elsewhere groundPosition is left as it was.
        if (carLoader.groundPosition == null && GameScript.Get().CurrentSceneType == SceneType.Garage)
        {
            carLoader.groundPosition = CarLoaderPlaces.Get().GetFreePlace();
        }
        // LoadCar runs as its own coroutine, so this one waits on IsCarLoaded rather than on the
        // load coroutine itself.
        StartCoroutine(carLoader.LoadCar(carFile));
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        // One extra frame passes after IsCarLoaded turns true before the car is painted, given
        // full oil and placed.
        yield return new WaitForEndOfFrame();
        ColorHSV randomHSV = new ColorHSV(UnityEngine.Random.Range(CONST_COLOR_HSV_X.x, CONST_COLOR_HSV_X.y),
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Y.x, CONST_COLOR_HSV_Y.y),
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Z.x, CONST_COLOR_HSV_Z.y));

        Color randomColor = randomHSV.ToColor();
        // Alpha is forced to 1 so the random paint is opaque whatever ToColor returns.
        randomColor.a = 1.0f;
        carLoader.SetCarColor(null, randomColor);
        carLoader.SetOilLevelAndCondition(1.0f, 1.0f);
        carLoader.PlaceAtPosition();
    }

    public void Test_SetFactoryColor()
    {
        var factoryColor = carLoader.GetFactoryColor();
        carLoader.SetCarColor(null, factoryColor);
    }

    public IEnumerator Test_SpawnCar()
    {
        // Loading starts here, before the garage place check below.
        StartCoroutine(carLoader.LoadCar(SpawnCarName));
        if (carLoader.groundPosition == null && GameScript.Get().CurrentSceneType == SceneType.Garage)
        {
            carLoader.groundPosition = CarLoaderPlaces.Get().GetFreePlace();
        }
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        ColorHSV randomHSV = new ColorHSV(UnityEngine.Random.Range(CONST_COLOR_HSV_X.x, CONST_COLOR_HSV_X.y),
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Y.x, CONST_COLOR_HSV_Y.y),
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Z.x, CONST_COLOR_HSV_Z.y));

        Color randomColor = randomHSV.ToColor();
        randomColor.a = 1.0f;
        carLoader.SetCarColor(null, randomColor);
        carLoader.SetOilLevelAndCondition(1.0f, 1.0f);
        carLoader.PlaceAtPosition();
    }

    /// <summary>
    /// Overload taking the name directly; it assigns no ground place and recolors white only when
    /// keepNoninstancedMaterials is false.
    /// </summary>
    public IEnumerator Test_SpawnCar(string carName)
    {
        // Cleared before loading so a fatal flag left by an earlier load does not carry into this
        // one.
        carLoader.isFatalException = false;
        StartCoroutine(carLoader.LoadCar(carName));
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        if (!carLoader.keepNoninstancedMaterials)
        {
            var randomColor = Color.white;
            carLoader.SetCarColor(null, randomColor);
        }
        carLoader.SetOilLevelAndCondition(1.0f, 1.0f);
        carLoader.PlaceAtPosition();
    }

    public void Test_DustCar()
    {
        carLoader.EnableDust(true);
    }

    public void Test_AuctionCar()
    {
        // Runs at once without waiting for IsCarLoaded, so it acts on whatever car is loaded now;
        // the random color keeps the alpha that ToColor returns.
        carLoader.SetRandomMissingPanels(25);
        carLoader.SetRustRandomParts(carLoader.GetPanelsCondition().x, carLoader.GetPanelsCondition().y);
        carLoader.SetRandomPartsConditions(carLoader.GetPartsCondition().x, carLoader.GetPartsCondition().y);
        ColorHSV randomHSV = new ColorHSV(UnityEngine.Random.Range(CONST_COLOR_HSV_X.x, CONST_COLOR_HSV_X.y), 
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Y.x, CONST_COLOR_HSV_Y.y), 
                                                UnityEngine.Random.Range(CONST_COLOR_HSV_Z.x, CONST_COLOR_HSV_Z.y));

        Color randomColor = randomHSV.ToColor();
        carLoader.SetCarColor(null, randomColor);
    }

    void Test_RandomLivery()
    {
        carLoader.SetRandomCarLivery();
    }

    void Test_DefaultLivery()
    {
        carLoader.SetDefaultCarLivery();
    }


    void Awake()
    {
        // Overwrites any Inspector-assigned carLoader with the CarLoader on this GameObject; with
        // none there, the field becomes null.
        carLoader = GetComponent<CarLoader>();
    }

    void Update()
    {
        // Each flag is reset before its action starts, so one tick fires the action once; flags
        // ticked together all run in this frame in the order below.
        if (RandomPartCondition)
        {
            RandomPartCondition = false;
            StartCoroutine(Test_RandomPartCondition());
        }
        if (ExamineAll)
        {
            ExamineAll = false;
            StartCoroutine(Test_ExamineAll());
        }
        if (RepairAll)
        {
            RepairAll = false;
            StartCoroutine(Test_RepairAll());
        }
        if (ReloadCar)
        {
            ReloadCar = false;
            Test_CarReload();
        }
        if (SpawnRandomCar)
        {
            SpawnRandomCar = false;
            StartCoroutine(Test_SpawnRandom());
        }
        if (SetFactoryColor)
        {
            SetFactoryColor = false;
            Test_SetFactoryColor();
        }
        if (SpawnCar)
        {
            SpawnCar = false;
            StartCoroutine(Test_SpawnCar());
        }
        if (AuctionCar)
        {
            AuctionCar = false;
            Test_AuctionCar();
        }
        if (DustCar)
        {
            DustCar = false;
            Test_DustCar();
        }
        if (DebugValues)
        {
            DebugValues = false;
            Test_DebugValues();
        }
        if (RandomLivery)
        {
            RandomLivery = false;
            Test_RandomLivery();
        }
        if (DefaultLivery)
        {
            DefaultLivery = false;
            Test_DefaultLivery();
        }
    }
}
