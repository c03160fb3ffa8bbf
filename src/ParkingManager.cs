using System.Collections;
using UnityEngine;
using System.IO;

public class ParkingManager : MonoBehaviour
{
    [SerializeField] private CarLoader[] carLoaders = null;
    [HideInInspector]
    public bool IsSaving = false;

    [SerializeField] private Transform parking = null;

    void Awake()
    {

        // Blocks scene-load progress and game readiness until PrepareScene has placed every car.
        SceneLoader.BlockProgress = true;
        GameManager.IsGameReady = false;
        ScreenFader.Get().SetBlack();


        // nacitanie jazyka pre testovanie v parkovisku:

        Localization.Instance.Localize();
        GlobalData.Load();

    }

    // Use this for initialization
    void Start()
    {
        UIManager.Get().RefreshStatsUICoroutine("Money");
        UIManager.Get().RefreshStatsUICoroutine("Experience");
        UIManager.Get().RefreshStatsUICoroutine("Orders");
        UIManager.Get().RefreshStatsUICoroutine("Level");
        StartCoroutine(PrepareScene());
    }

    public IEnumerator PrepareScene()
    {
        ScreenFader.Get().SetBlack();
        InputManager.Instance.ChangeInput(false, false, false);
        GameManager.CanMount = false;
        GameManager.CanUnmount = false;


        // loads the cars by parking level
        // each level has 12 parking places
        int from = 0;

            // Each level has 12 slots and sits 5 units higher than the one below; level 2 starts
            // at slot 24 at height 10.
            from = GlobalData.GoToParkingLevel * 12;
            
            parking.position = parking.position.SetY(GlobalData.GoToParkingLevel * 5);
            
        
        var place = from;
        foreach (CarLoader carLoader in carLoaders)
        {
            string saveName = CarPlaceManager.GetParkingSave(place);
            
            if (!string.IsNullOrEmpty(saveName))
            {
                Debug.Log("Load car: " + saveName + " on carloader:" + place);
                // Cars load one at a time. Each load must finish before CloseCar and
                // SetupLoadPlace touch it.
                StartCoroutine(carLoader.LoadCarFromFile(saveName));
                // WAIT FOR LOAD
                while (!carLoader.IsLoadedFromFile())
                {
                    yield return new WaitForEndOfFrame();
                }
                carLoader.CloseCar();
                // Setting place
                carLoader.SetupLoadPlace(place);
            }
            // The slot number moves forward even for empty slots, so each loader keeps its fixed
            // slot index.
            place ++;

        }
        
          GameScript.Get().ReloadCarsOnScene();

        DifficultyManager.Instance.ActivateDifficultyLevel();
        
        
        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;
        yield return new WaitForSeconds(2.0f);
        ScreenFader.Get().NormalFadeOut();
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }
        GameMode.Get().SetCurrentMode(gameMode.Garage);
        InputManager.Instance.ChangeInput(true, true, false);
// check for dlc error
        if (TutorialManager.Instance.AllTutorialsComplete() && DLCError.Instance.ShouldShow())
        {
            DLCError.Instance.Show();
        }
    }

    /// <summary>
    /// Writes this level's cars to slots from*12 up to (level+1)*12. Cars are packed into the
    /// lowest slots, so after saving, a car's slot can differ from where it was loaded.
    /// </summary>
    public bool Save()
    {
        int from = 0;
        int to = 0;

        from = GlobalData.GoToParkingLevel * 12;
        to = (GlobalData.GoToParkingLevel +1) * 12;
        
        IsSaving = true;

        // deletes the saved files
        // this is because the savename of the carloader game object can be different
        // the file is then desynchronized with the object
        for (int k = from; k < to; k++)
        {
            // Every level uses the "#ParkingLvl1CarLoader" prefix; levels are told apart only by
            // the slot number.
            if (File.Exists(Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() + "/#ParkingLvl1CarLoader" + k + ".dat"))
            {
                File.Delete(Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() + "/#ParkingLvl1CarLoader" + k + ".dat");
            }
        }
        
        // save all cars by the active 
        foreach (CarLoader carLoader in carLoaders)
        {
            if (!string.IsNullOrEmpty(carLoader.carToLoad))
            {
                // More than 12 loaded carLoaders would spill into the next level's slots.
                string filename = "#ParkingLvl1CarLoader" + from;
                carLoader.SaveCarToFile(filename, false);
                from++;
            }
        }
        
        // creating new .dat, that is empty
        // this is to make the files in the "to" range completely replaced by new ones
        // the game will then instantiate new savename for the carloader if the file does not exist, which will also be chosen to be saved at the end of the day
        for (int i = 0; i < 168; i++)
        {
            string path1 = Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() + "/#ParkingLvl1CarLoader" + i + ".dat";
            if (File.Exists(path1))
            {
                if (string.IsNullOrEmpty(Helper.ReadAllText(path1)))
                {
                    File.WriteAllText(path1, "-");
                }
            }
            else
            {
                FileStream fs = new FileStream(path1, FileMode.OpenOrCreate);
                fs.Close();
                File.WriteAllText(path1, "-");
            }
        }

        IsSaving = false;
        return true;
    }

}
