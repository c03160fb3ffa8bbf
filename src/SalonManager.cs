/*
 * Builds the salon scene. It holds scene progress and game readiness, waits for the loaders it
 * depends on, loads global stats, then fills every serialized CarLoader with a random salon car at
 * the same time and waits for all of them. Only then does it release the scene, switch to garage
 * mode, apply difficulty and fade in, keeping input off until the fade ends.
 */
using System.Collections;
using UnityEngine;

public class SalonManager : MonoBehaviour
{
    [SerializeField]
    private CarLoader[] carLoaders;
    

    /// <summary>
    /// Lowers the flags in Awake so they are already down before Start launches Generate; Generate
    /// raises them again once every car has loaded.
    /// </summary>
    private void Awake()
    {
        SceneLoader.BlockProgress = true;
        GameManager.IsGameReady = false;
    }

    private void Start()
    {
        StartCoroutine(Generate());
    }

    private IEnumerator Generate()
    {
        ScreenFader.Get().SetBlack();
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        
        // Each of these three waits passes at once when its service is absent, because the loop
        // continues only while the instance exists.
        while ((Singleton<CarBundleLoader>.Instance) && !Singleton<CarBundleLoader>.Instance.Ready) 
            yield return new WaitForEndOfFrame();
        
        while (Localization.Instance && !Localization.Instance.IsReady)
            yield return new WaitForEndOfFrame();
        
        while (GameInventory.Get() && !GameInventory.Get().IsReady)
            yield return new WaitForEndOfFrame();
        
        GlobalData.Load();
        StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));
        
        ScreenFader.Get().SetBlack();
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        
        // This wait reads CarBundleLoader without a null check, so that singleton must exist at
        // this point.
        while (!Singleton<CarBundleLoader>.Instance.Ready) 
            yield return new WaitForEndOfFrame();
        
        Singleton<TempInventory>.Instance.CleanListOfItems();
        GameManager.CanMount = false;
        GameManager.CanUnmount = false;
        StartCoroutine(UIManager.Get().cleanElement("CanvasInventory/Inventory/Content/ScrollRect/Content"));

        // All loads start before any is awaited, so the cars load concurrently; the next loop
        // checks each in order and ends when the slowest is done.
        for (int i = 0; i < carLoaders.Length; i++)
            StartCoroutine(LoadCar(carLoaders[i]));

        for (int i = 0; i < carLoaders.Length; i++)
        {
            while (!carLoaders[i].IsCarLoaded()) 
                yield return new WaitForEndOfFrame();
        }

        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;
        
        yield return new WaitForSeconds(2);
        
        GameMode.Get().SetCurrentMode(gameMode.Garage);
        Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
        yield return new WaitForSeconds(1);
        
        ScreenFader.Get().NormalFadeOut();
        
        while (ScreenFader.Get().IsRunning())
            yield return new WaitForEndOfFrame();

        // Input comes back on only after the fade has finished running.
        Singleton<InputManager>.Instance.ChangeInput(true, true, false);
    }

    /// <summary>
    /// Picks a car uniformly from the salon spawn list; Random.Range with int arguments excludes
    /// the upper bound, so the index runs from 0 to Count-1.
    /// </summary>
    public IEnumerator LoadCar(CarLoader carLoader)
    {
        var listOfAviableCars = Singleton<CarBundleLoader>.Instance.GetCarsSpawnsInScene(SceneType.Salon);
        var randomCar	 = listOfAviableCars[Random.Range(0, listOfAviableCars.Count)];

        // ConfigVersion is set before the load coroutine starts.
        carLoader.ConfigVersion = randomCar.ConfigVersion;

        StartCoroutine(carLoader.LoadCar(randomCar.CarID));

        // The setup calls below act on the loaded car, so they wait for IsCarLoaded first.
        while (!carLoader.IsCarLoaded())
            yield return new WaitForEndOfFrame();

        carLoader.ExamineAllParts();
        carLoader.PlaceAtPosition();
        carLoader.SetRandomCarColor();
        carLoader.SetDefaultCarLivery();
        carLoader.SetNegotiationPriceMod(1f);
        carLoader.SetOilLevelAndCondition(1f, 1f);
        carLoader.SetMileage(0);

        carLoader.carFrom = CarFrom.Salon;

        // Runs last, after SetRandomCarColor and after carFrom has been set to Salon.
        CarHelper.SetRandomFactoryColor(carLoader);
    }
}
