/*
 * Runs a car auction scene: it picks a random batch of cars, prepares each one in turn, and runs a
 * timed bidding round between the player and a computer bidder. Start builds the UI and launches
 * GenerateAuctionLogic, which waits for the loaders, picks the cars and starts LoadAndPreapreCar.
 * That coroutine randomizes the car, sets its prices and the computer's ceiling, and drives it in
 * with DriveToCenter. Update counts AuctionTimer down, lets the computer bid, and calls
 * FinishAuction at zero, which charges the player if they hold the last bid. SkipCar and NextCar
 * advance carNo and either load the next car or leave for the garage once carsLeft reaches zero;
 * in console mode, prompts set by SetAuctionIODescription drive the same flow through
 * ProcessConsoleInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AuctionLogic : MonoBehaviour
{
    [Header("GUI")]
    [SerializeField]
    private Text TextCarName;

    [SerializeField]
    private Text TextCarNo;

    [SerializeField]
    private Text TextStartBid;

    [SerializeField]
    private Text TextCurrentBid;

    [SerializeField]
    private Text TextCarsToday;

    [SerializeField]
    private Text TextCarEngine;

    [SerializeField]
    private Text TextCarOddo;

    [SerializeField]
    private Text TextCurrentBidder;

    [SerializeField]
    private Button ButtonSkipCar;

    [SerializeField]
    private Button ButtonRaise;

    [SerializeField]
    private Button ButtonStartAuction;

    [SerializeField]
    private Button ButtonQuit;

    [SerializeField]
    private Image[] Stars;

    [SerializeField]
    private Image Timer;

    [SerializeField]
    private Image Timer2;

    [SerializeField]
    private Image ColorBG1;

    [SerializeField]
    private Image ColorBG2;

    [SerializeField]
    private Image CarThumb;

    [SerializeField]
    private CarLoader carLoader;

    [Header("Car generation")]
    [SerializeField]
    private Vector2 rangeAmountOfCars = new Vector2(5f, 14f);

    /// <summary>
    /// Passed with rangeColorPartsCondition to SetRandomColorPanels when each car is prepared.
    /// </summary>
    [SerializeField]
    private int percRandomPartsColor = 5;

    [SerializeField]
    private Vector2 rangeColorPartsCondition = new Vector2(0.7f, 1f);

    /// <summary>
    /// Starting bid as a fraction of car value, drawn once per car.
    /// </summary>
    [SerializeField]
    private Vector2 rangeStartPriceMod = new Vector2(0.2f, 0.6f);

    /// <summary>
    /// The computer's ceiling is the car value lowered by up to x times the value or raised by up
    /// to y times it.
    /// </summary>
    [SerializeField]
    private Vector2 rangeAIMaxBidMod = new Vector2(0.1f, 0.5f);

    /// <summary>
    /// Half-width of the condition band built around the drawn condition, clamped to 0.01..1.
    /// </summary>
    [SerializeField]
    private float rangeGlobalCarConditionSpread = 0.1f;

    /// <summary>
    /// Seconds each bid holds before the round ends; also the full scale of both timer images.
    /// </summary>
    private float BidTime = 3f;

    private int startingBid;

    private int currentBid;

    /// <summary>
    /// Step for every raise, computer or player; reset per car from the AIMaxBid tier.
    /// </summary>
    private int bidAmount = 500;

    /// <summary>
    /// The computer raises only while currentBid is below this, so its last raise can pass it by
    /// less than one bidAmount.
    /// </summary>
    private int AIMaxBid;

    /// <summary>
    /// Countdown value of AuctionTimer below which the computer next acts.
    /// </summary>
    private float AInextMove;

    /// <summary>
    /// Cars still to come after the one on show; LoadAndPreapreCar decrements it for each car it
    /// loads.
    /// </summary>
    private int carsLeft;

    /// <summary>
    /// Index into carsAuction of the car on show; also drives the "#001"-style number.
    /// </summary>
    private int carNo;

    private List<CarsIdWithConfig> carsAuction;

    private bool carDriving;

    private bool startedAuction;

    private float AuctionTimer;

    /// <summary>
    /// True when the player holds the highest bid; decides the winner in FinishAuction and the
    /// background colors in UpdateGUI.
    /// </summary>
    private bool lastBidByPlayer;

    /// <summary>
    /// Set by SkipCar to make DriveToCenter stop early.
    /// </summary>
    private bool carIsSkiped;

    /// <summary>
    /// Blocks repeated skips until the next car has finished loading.
    /// </summary>
    private bool skippingCar;

    private int carValue;

    private bool lastNoRoom = true;

    private bool lastIsThereNextCar = true;

    private bool firstTime = true;

    #region Unity methods

    private void Awake()
    {
        // Both holds stay on until LoadAndPreapreCar has the first car ready.
        SceneLoader.BlockProgress = true;
        GameManager.IsGameReady = false;
    }

    private void Start()
    {
        // Starts black; the NormalFadeOut at the end of LoadAndPreapreCar reveals the scene.
        ScreenFader.Get().SetBlack();

        PrepareUI();

        StartCoroutine(GenerateAuctionLogic());
    }

    private void Update()
    {
        // While the screen is faded or the pause or car location window is open, nothing below
        // runs: the timer stops, the computer does not bid and no input is read.
        if (ScreenFader.Get().IsFadedIn() || UIManager.Get().IsActive("PauseQuitMenu") || UIManager.Get().IsActive("CarLocationAskWindow"))
        {
            return;
        }

        // Skip timer
        if (DevSettings.DevMode && Input.GetKeyUp(KeyCode.Space))
        {
            // Ends the round at once as a player win at the current bid.
            startedAuction = false;
            lastBidByPlayer = true;
            FinishAuction();
        }

        // Keys panel
        if (GameSettings.ConsoleMode)
        {
            // The prompt is chosen before input is read, so ProcessConsoleInput acts on this
            // frame's state.
            SetAuctionIODescription();

            ProcessConsoleInput();
        }

        // Bid logic
        if (startedAuction)
        {
            // Buttons
            if (!GameSettings.ConsoleMode)
            {
                UIManager.Get().SetActiveButton(ButtonQuit, false);
            }

            // Raise is offered only when the computer holds the bid, the player can cover the
            // raised bid, and there is a free garage place or parking room for a won car.
            if (!lastBidByPlayer && GlobalData.GetPlayerMoney() >= currentBid + bidAmount)
            {
                if (CarPlaceManager.GetAmountOfFreePlacesInGarage() > 0 || !CarPlaceManager.ParkingIsFull())
                {
                    if (!GameSettings.ConsoleMode)
                    {
                        UIManager.Get().SetActiveButton(ButtonRaise, true);
                    }
                }
                else
                {
                    if (!GameSettings.ConsoleMode)
                    {
                        UIManager.Get().SetActiveButton(ButtonRaise, false);
                    }
                }
            }
            else
            {
                if (!GameSettings.ConsoleMode)
                {
                    UIManager.Get().SetActiveButton(ButtonRaise, false);
                }
            }

            // Timers
            AuctionTimer -= Time.deltaTime;

            // The computer acts once the countdown passes AInextMove. Below 65% of its ceiling it
            // raises even over its own bid; from 65% on it only answers the player. E.g. AIMaxBid
            // 20000 gives a 13000 threshold: at 12500 it raises regardless, at 13000 only if the
            // player leads, and at 20000 it stops.
            if (AuctionTimer < AInextMove && currentBid < AIMaxBid)
            {
                if (currentBid < AIMaxBid * 0.65)
                {
                    AIBid();
                }
                else if (currentBid >= AIMaxBid * 0.65 && lastBidByPlayer)
                {
                    AIBid();
                }
            }

            // Whoever holds the bid when the timer runs out wins.
            if (AuctionTimer <= 0)
            {
                FinishAuction();
            }
        }
        else
        {
            if (!GameSettings.ConsoleMode)
            {
                UIManager.Get().SetActiveButton(ButtonRaise, false);
                UIManager.Get().SetActiveButton(ButtonQuit, true);
            }
        }

        UpdateGUI();
    }

    #endregion

    #region Initialization methods

    private void PrepareUI()
    {
        // Without the panel the method stops here, so the buttons, stat refresh and difficulty are
        // not set up.
        Transform auctionPanel = transform.parent.Find("Canvas/AuctionsPanel");
        if (auctionPanel == null)
        {
            return;
        }

        GameMode.Get().SetCurrentMode(gameMode.UI);

        // Disable auction ui for console
        if (GameSettings.ConsoleMode)
        {
            // Only hidden; its buttons are still bound below.
            auctionPanel.gameObject.SetActive(false);
        }

        // Auction buttons
        NewHash skipCarButtonHash = new NewHash(new object[] { "WindowType", "AuctionPanel", "Type", "SkipCar", "AuctionLogic", this });
        // Skip, Raise and Start actions carry this instance along with their type; Quit instead
        // names the garage scene.
        ButtonSkipCar.gameObject.GetComponent<ButtonAction>().Set(skipCarButtonHash);

        NewHash raiseButtonHash = new NewHash(new object[] { "WindowType", "AuctionPanel", "Type", "Raise", "AuctionLogic", this });
        ButtonRaise.gameObject.GetComponent<ButtonAction>().Set(raiseButtonHash);

        NewHash startAuctionButtonHash = new NewHash(new object[] { "WindowType", "AuctionPanel", "Type", "StartAuction", "AuctionLogic", this });
        ButtonStartAuction.gameObject.GetComponent<ButtonAction>().Set(startAuctionButtonHash);

        NewHash quitButtonHash = new NewHash(new object[] { "WindowType", "AuctionPanel", "Type", "ChangeScene", "NewScene", "garage", "SceneType", SceneType.Garage });
        ButtonQuit.gameObject.GetComponent<ButtonAction>().Set(quitButtonHash);

        // Init windows
        if (DevSettings.DevMode)
        {
            // In dev mode, save data and upgrades are loaded here, before the stats below are
            // refreshed.
            GlobalData.Load();
            Singleton<UpgradeSystem>.Instance.Load();
            Singleton<UpgradeSystem>.Instance.LoadSave();
        }

        // Update ui data
        StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

        // Set difficulties parameters
        Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
    }

    private IEnumerator GenerateAuctionLogic()
    {
        // Wait for loading
        while (Singleton<CarBundleLoader>.Instance && !Singleton<CarBundleLoader>.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }

        while (Localization.Instance && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        while (GameInventory.Get() && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        // Auction initialization
        AuctionTimer = BidTime;

        startedAuction = false;

        UIManager.Get().SetActiveButton(ButtonStartAuction, false);

        UIManager.Get().SetActiveButton(ButtonSkipCar, false);

        UIManager.Get().SetActiveButton(ButtonRaise, false);

        carNo = 0;

        carsAuction = new List<CarsIdWithConfig>();

        // Car generation
        List<CarsIdWithConfig> listOfAviableCars = Singleton<CarBundleLoader>.Instance.GetCarsSpawnsInScene(SceneType.Auction);

        // OrderBy computes each key once, so every car gets one random number from 0 to 99
        // combined with its ConfigVersion, which shuffles the list.
        IOrderedEnumerable<CarsIdWithConfig> sortedList = listOfAviableCars.OrderBy(x => x.ConfigVersion + UnityEngine.Random.Range(0, 100));

        // If fewer cars are available than the drawn count, Take returns all of them.
        IEnumerable<CarsIdWithConfig> randomCars = sortedList.Take((int)UnityEngine.Random.Range(rangeAmountOfCars.x, rangeAmountOfCars.y));

        // Add randomed cars to list
        foreach (CarsIdWithConfig randomCar in randomCars)
        {
            // Fresh objects copy only CarID and ConfigVersion into the auction list.
            CarsIdWithConfig newCar = new CarsIdWithConfig();
            newCar.CarID = randomCar.CarID;
            newCar.ConfigVersion = randomCar.ConfigVersion;
            carsAuction.Add(newCar);
        }

        // Counts every car including the first; with 6 cars, carsLeft is 5 while car one is shown.
        carsLeft = carsAuction.Count;

        // Update GUI
        UpdateCarsList();

        GC.Collect();

        // Car loading and init
        StartCoroutine(LoadAndPreapreCar());
    }
    #endregion

    /// <summary>
    /// Picks the console prompt from three facts: whether a round is running, whether garage and
    /// parking are both full, and whether another car follows this one. While the player holds the
    /// bid, only the next-car fact matters.
    /// </summary>
    private void SetAuctionIODescription()
    {
        bool isGarageAndParkingFull = false;
        bool isThereNextCar = true;

        // No room
        isGarageAndParkingFull = CarPlaceManager.GetAmountOfFreePlacesInGarage() <= 0 && CarPlaceManager.ParkingIsFull();

        isThereNextCar = carsLeft > 0;

        firstTime = false;

        if (!startedAuction)
        {
            if (!isGarageAndParkingFull && isThereNextCar)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionStart);
                return;
            }
            else if (!isGarageAndParkingFull && !isThereNextCar)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionStartLast);
                return;
            }
            else if (isGarageAndParkingFull && isThereNextCar)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionStartNoRoom);
                return;
            }
            else if (isGarageAndParkingFull && !isThereNextCar)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionQuit);
                return;
            }
        }
        else
        {
            // The computer holds the bid. With no room, the AI prompt is shown instead of the
            // player prompt, so no raise can be entered.
            if (!lastBidByPlayer)
            {
                if (!isGarageAndParkingFull && isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionInProgressPlayer);
                    return;
                }
                else if (isGarageAndParkingFull && isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionInProgressAI);
                    return;
                }
                else if (isGarageAndParkingFull && !isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionQuit);
                    return;
                }
                else if (!isGarageAndParkingFull && !isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionInProgressPlayerLast);
                    return;
                }
            }
            else
            {
                if (isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionInProgressAI);
                    return;
                }
                else if (!isThereNextCar)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.AuctionQuit);
                    return;
                }
            }
        }
    }

    #region Other methods

    /// <summary>
    /// Lists the car on show and every car after it, each preceded by a newline, so cars already
    /// passed drop off as carNo grows.
    /// </summary>
    private void UpdateCarsList()
    {
        TextCarsToday.text = string.Empty;
        for (int i = 0; i < carsAuction.Count; i++)
        {
            if (i >= carNo)
            {
                CarsIdWithConfig car = carsAuction[i];
                TextCarsToday.text += "\n" + Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(car.CarID, car.ConfigVersion);
            }
        }
    }

    /// <summary>
    /// Prepares carsAuction[carNo] over several frames: load, place, condition, rust, colors,
    /// livery, mileage, inspection and plates, then prices, GUI and the drive-in. Nothing is placed
    /// until carLoader reports the car loaded, and the frame yields between steps spread the work
    /// out.
    /// </summary>
    private IEnumerator LoadAndPreapreCar()
    {
        UIManager.Get().Hide("CarValueContainer");

        // Clear current bid
        TextCurrentBidder.text = string.Empty;

        // Decrease and disable buttons
        carsLeft--;

        if (!GameSettings.ConsoleMode)
        {
            UIManager.Get().SetActiveButton(ButtonSkipCar, false);
            UIManager.Get().SetActiveButton(ButtonRaise, false);
            UIManager.Get().SetActiveButton(ButtonStartAuction, false);
        }

        // Clear car interface
        TextCurrentBid.text = Helper.MoneyToString(0f);

        // Select to load
        carLoader.ConfigVersion = carsAuction[carNo].ConfigVersion;
        string carFile = carsAuction[carNo].CarID;

        StartCoroutine(carLoader.LoadCar(carFile));
        while (!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        // Delay
        yield return new WaitForEndOfFrame();

        // Place
        carLoader.PlaceAtPosition();

        // Dirt global condition
        Vector2 carGlobalCondition = CarHelper.GetGlobalCondition(carLoader.GetYear());
        float carCondition = UnityEngine.Random.Range(carGlobalCondition.x, carGlobalCondition.y);
        Vector2 carGlobalConditionRandom = new Vector2(
            Mathf.Clamp(carCondition - rangeGlobalCarConditionSpread, 0.01f, 1f),
            Mathf.Clamp(carCondition + rangeGlobalCarConditionSpread, 0.01f, 1f)
        );

        // Range(1, 101) returns 1 to 100, so only 1 and 2 pass, a 2% chance that a 0.9..1 band
        // replaces the year-based one.
        if (UnityEngine.Random.Range(1, 101) < 3)
        { 
            Debug.Log("[Auction] Best condition");
            carGlobalConditionRandom = new Vector2(0.9f, 1f);
        }

        // Karoseria
        carLoader.SetRandomPartsConditions(carGlobalConditionRandom.x, carGlobalConditionRandom.y);

        // Delay
        yield return new WaitForEndOfFrame();

        // Values 1 to 49 pass, a 49% chance of rust on random parts within the same band.
        if (UnityEngine.Random.Range(1, 101) < 50)
        {
            Debug.Log("[Auction] Destroyed");
            carLoader.SetRustRandomParts(carGlobalConditionRandom.x, carGlobalConditionRandom.y);
        }

        // Delay
        yield return new WaitForEndOfFrame();

        // Set random color
        carLoader.SetRandomCarColor();

        // Delay
        yield return new WaitForEndOfFrame();

        CarHelper.SetRandomFactoryColor(carLoader);

        StartCoroutine(carLoader.SetRandomColorPanels(percRandomPartsColor, rangeColorPartsCondition.x, rangeColorPartsCondition.y));

        // Delay
        yield return new WaitForEndOfFrame();

        // Enable car livery(if any)
        carLoader.SetRandomCarLivery();

        // Set random mileage
        carLoader.SetRandomMileage(SceneType.Auction);

        // Delay
        yield return new WaitForEndOfFrame();

        // Inspect car
        carLoader.RunInstantExamine();

        // Delay
        yield return new WaitForEndOfFrame();

        // Apply license plate
        LicensePlate licensePlate = GameInventory.Get().GetRandomLicensePlate();
        // The same plate texture goes on the front and the rear.
        carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_front"), licensePlate.name);
        carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_rear"), licensePlate.name);

        // Calc
        carValue = carLoader.GetCarPrice();
        Debug.Log("[Auction] Car Value: " + carLoader.CalcCarValue() + "Car Panels Value: " + carLoader.CalcPanelsValue());
        Debug.Log("[Auction] Car Value: " + carValue);
        // E.g. carValue 20000 with a drawn 0.4 gives a starting bid of 8000; the cast truncates.
        startingBid = (int)(carValue * UnityEngine.Random.Range(rangeStartPriceMod.x, rangeStartPriceMod.y));
        currentBid = startingBid;

        // E.g. carValue 20000 with the defaults gives a ceiling between 18000 and 30000.
        AIMaxBid = (int)(carValue + UnityEngine.Random.Range(-carValue * rangeAIMaxBidMod.x, carValue * rangeAIMaxBidMod.y));

        // The step is chosen from the ceiling, not the value: up to 100000 steps 500, up to 500000
        // steps 5000, above that 10000.
        if (AIMaxBid <= 100000)
            bidAmount = 500;
        else if (AIMaxBid > 100000 && AIMaxBid <= 500000)
            bidAmount = 5000;
        else
            bidAmount = 10000;

        // The Raise label shows the step in force for this car.
        ButtonRaise.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get("AU_Raise") + " (" + bidAmount + "$)";

        Debug.Log("[Auction] AI max bid :" + AIMaxBid.ToString());

        // Update GUI
        int starsYellow = (int)Mathf.Round(carLoader.CalcGlobalCondition() * 5);

        for (int i = 0; i < 5; i++)
        {
            if (i < starsYellow)
            {
                Stars[i].color = Color.yellow;
            }
            else
            {
                Stars[i].color = Color.gray;
            }
        }

        TextCarName.text = carLoader.GetNameWithSufix();
        TextCarNo.text = "#" + (carNo + 1).ToString("000");
        TextCarEngine.text = Localization.Instance.Get("!" + carLoader.GetEngine().name);
        TextCarOddo.text = Helper.DistanceToString(carLoader.GetMileage());

        CarThumb.sprite = GameInventory.Get().GetThumb(carLoader.carToLoad + "-" + carLoader.carToLoad);

        UIManager.Get().SetRibbon(CarThumb.transform.parent, carLoader.carToLoad);

        TextStartBid.text = Helper.MoneyToString(startingBid);

        // Resetting here shows both timer images at their idle levels before bidding starts.
        AuctionTimer = BidTime;

        // Update lists
        UpdateCarsList();

        // Update GUI
        UpdateGUI();

        carIsSkiped = false;

        // Drive in
        StartCoroutine(DriveToCenter());

        // Enable button
        if (!GameSettings.ConsoleMode)
        {
            // Skipping is offered only when another car follows.
            UIManager.Get().SetActiveButton(ButtonSkipCar, carsLeft > 0);
        }

        // Unblock
        SceneLoader.BlockProgress = false;
        GameManager.IsGameReady = true;

        // skippingCar is cleared only after this wait and the start of the fade, so skips during
        // loading are ignored.
        yield return new WaitForSeconds(2);

        ScreenFader.Get().NormalFadeOut();

        skippingCar = false;
    }

    /// <summary>
    /// Steps wheel spin from 8 toward 4 while the car root is beyond z 2.7, then down to 0. A skip
    /// ends both loops and returns with carDriving still true. Only a car that stops here gets its
    /// hood switched and Start offered, and Start needs room in the garage or parking.
    /// </summary>
    private IEnumerator DriveToCenter()
    {
        carDriving = true;

        carLoader.rotateWheels = 8;
        while (!carIsSkiped && carLoader.GetRootPosition().z > 2.7)
        {
            carLoader.rotateWheels = Helper.FloatGoTo(carLoader.rotateWheels, 4, 1f);

            yield return new WaitForEndOfFrame();
        }

        while (!carIsSkiped && carLoader.rotateWheels > 0)
        {
            carLoader.rotateWheels = Helper.FloatGoTo(carLoader.rotateWheels, 0, 8f);

            yield return new WaitForEndOfFrame();
        }

        if (carIsSkiped)
        {
            yield break;
        }

        Debug.Log("[Auction] Stop car");
        carLoader.SwitchCarPart("hood");

        carDriving = false;

        if (CarPlaceManager.GetAmountOfFreePlacesInGarage() < 1 && CarPlaceManager.ParkingIsFull())
        {
            if (!GameSettings.ConsoleMode)
            {
                UIManager.Get().SetActiveButton(ButtonStartAuction, false);
            }
        }
        else
        {
            if (!GameSettings.ConsoleMode)
            {
                UIManager.Get().SetActiveButton(ButtonStartAuction, true);
            }
        }
    }

    /// <summary>
    /// Keeps the wheels turning toward 4 until the root is gone, as after DeleteCar, or has passed
    /// z -5; carDriving is left true.
    /// </summary>
    private IEnumerator DriveOut()
    {
        carDriving = true;

        while (carLoader.GetRoot() && carLoader.GetRootPosition().z > -5f)
        {
            carLoader.rotateWheels = Helper.FloatGoTo(carLoader.rotateWheels, 4f, 1f);

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region Buttons methods
    /// <summary>
    /// Opens a round with the computer holding the starting bid, so a round with no player raise is
    /// lost to it. Its first move comes when the 3 s timer drops below a draw of 0.5 to 2.5, that
    /// is, 0.5 to 2.5 s after the start.
    /// </summary>
    public void StartAuction()
    {
        if (ScreenFader.Get().IsFadedIn())
        {
            return;
        }

        SoundManager.Get().PlaySFX("BidStart");

        if (!GameSettings.ConsoleMode)
        {
            UIManager.Get().SetActiveButton(ButtonRaise, true);
        }

        UIManager.Get().UpdateCarValue(carValue);
        Debug.Log("[Auction] Cars left: " + carsLeft);
         
        if (!GameSettings.ConsoleMode)
        {
            UIManager.Get().SetActiveButton(ButtonSkipCar, carsLeft > 0);
            UIManager.Get().SetActiveButton(ButtonQuit, false);
            UIManager.Get().SetActiveButton(ButtonStartAuction, false);
        }
        startedAuction = true;

        lastBidByPlayer = false;

        AuctionTimer = BidTime;

        // Integer Range excludes 6, so the label names bidder 1 to 5.
        TextCurrentBidder.text = Localization.Instance.Get("AU_Bidder") + " " + UnityEngine.Random.Range(1, 6);

        AInextMove = UnityEngine.Random.Range(0.5f, BidTime - 0.5f);
    }

    /// <summary>
    /// A player win counts an achievement, takes currentBid from the player's money and opens the
    /// car location window, which halts Update until it closes. A computer win only ends the round.
    /// </summary>
    private void FinishAuction()
    {
        SoundManager.Get().PlaySFX("BidEnd");

        startedAuction = false;

        if (GameSettings.ConsoleMode)
        {
            UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
        }
        else
        {
            UIManager.Get().SetActiveButton(ButtonStartAuction, false);
            UIManager.Get().SetActiveButton(ButtonRaise, false);
            UIManager.Get().SetActiveButton(ButtonQuit, true);
        }

        Debug.Log("[Auction] Finish auction");

        if (lastBidByPlayer)
        {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementStat.CarAuctionWon, 1);

            if (!GameSettings.ConsoleMode)
            {
                UIManager.Get().SetActiveButton(ButtonQuit, true);
                UIManager.Get().SetActiveButton(ButtonSkipCar, false);
            }

            GlobalData.AddPlayerMoney(-currentBid);

            UIManager.Get().SetCarLoaderOnCarLocationAskWindow(carLoader);

            UIManager.Get().Show("CarLocationAskWindow");
        }
    }

    /// <summary>
    /// startedAuction is cleared before the skippingCar guard, so even a repeated press stops
    /// bidding. The car drives out only if it has finished driving in. After the fade to black, the
    /// car is deleted, and either the next car loads or, with carsLeft at 0, the garage scene is
    /// loaded.
    /// </summary>
    public IEnumerator SkipCar()
    {
        if (ScreenFader.Get().IsFadedIn())
        {
            yield break;
        }

        startedAuction = false;

        if (skippingCar)
        {
            yield break;
        }

        skippingCar = true;

        carIsSkiped = true;

        if (!carDriving)
        {
            StartCoroutine(DriveOut());
        }

        ScreenFader.Get().NormalFadeIn();
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }

        carNo++;

        carLoader.DeleteCar();

        currentBid = 0;

        UpdateGUI();

        Debug.Log("[Auction] Cars left: " + carsLeft);
        if (carsLeft == 0)
        {
            if (GameSettings.ConsoleMode)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
            }
            else
            {
                UIManager.Get().SetActiveButton(ButtonSkipCar, false);
                UIManager.Get().SetActiveButton(ButtonRaise, false);
            }

            UpdateCarsList();

            StartCoroutine(GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, false, true));
        }
        else
        {
            StartCoroutine(LoadAndPreapreCar());
        }
    }

    /// <summary>
    /// Same advance as SkipCar, but without the fade check, the skip guard or the drive-out. carNo
    /// and carsLeft stay in step because LoadAndPreapreCar decrements carsLeft for each car it
    /// loads.
    /// </summary>
    public IEnumerator NextCar()
    {
        ScreenFader.Get().NormalFadeIn();
        while (ScreenFader.Get().IsRunning())
        {
            yield return new WaitForEndOfFrame();
        }

        carNo++;

        carLoader.DeleteCar();

        startedAuction = false;

        currentBid = 0;

        UpdateGUI();

        Debug.Log("[Auction] Cars left: " + carsLeft);
        if (carsLeft == 0)
        {
            if (GameSettings.ConsoleMode)
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.None);

            }
            else
            {
                UIManager.Get().SetActiveButton(ButtonSkipCar, false);
                UIManager.Get().SetActiveButton(ButtonRaise, false);
            }

            UpdateCarsList();

            StartCoroutine(GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, false, true));
        }
        else
        {
            StartCoroutine(LoadAndPreapreCar());
        }
    }

    /// <summary>
    /// Each bid restarts the full timer and draws the next computer move at 0.9 to 2.7 on the
    /// countdown, so the computer answers 0.3 to 2.1 s after any bid.
    /// </summary>
    private void AIBid()
    {
        Debug.Log("[Auction] AIBid");

        SoundManager.Get().PlaySFX("BidCPU");

        AInextMove = UnityEngine.Random.Range(BidTime * 0.3f, BidTime * 0.9f);
        AuctionTimer = BidTime;
        currentBid = currentBid + bidAmount;

        lastBidByPlayer = false;

        TextCurrentBidder.text = Localization.Instance.Get("AU_Bidder") + " " + UnityEngine.Random.Range(1, 6);
    }

    /// <summary>
    /// Refused when the screen is faded or the player cannot pay the raised bid; e.g. money 10400
    /// against currentBid 10000 with step 500. Room is not checked here: the Raise button and the
    /// player prompts only allow a raise when there is space.
    /// </summary>
    public void PlayerBid()
    {
        if (ScreenFader.Get().IsFadedIn() || GlobalData.GetPlayerMoney() < currentBid + bidAmount)
        {
            return;
        }

        Debug.Log("[Auction] PlayerBid");
        SoundManager.Get().PlaySFX("BidPlayer");

        AInextMove = UnityEngine.Random.Range(BidTime * 0.3f, BidTime * 0.9f);
        AuctionTimer = BidTime;
        currentBid = currentBid + bidAmount;

        lastBidByPlayer = true;

        TextCurrentBidder.text = Localization.Instance.Get("AU_Player");
    }
    #endregion

    #region GUI Logic
    /// <summary>
    /// Timer fills by AuctionTimer / BidTime and Timer2 by the rest; 1.5 s left gives 0.5 each. The
    /// background takes one color while the player leads or no round is running, and red while the
    /// computer leads.
    /// </summary>
    private void UpdateGUI()
    {
        Timer.fillAmount = AuctionTimer / BidTime;
        Timer2.fillAmount = 1f - (AuctionTimer / BidTime);

        TextCurrentBid.text = Helper.MoneyToString(currentBid);
        TextCarNo.text = "#" + (carNo + 1).ToString("000");

        if (lastBidByPlayer || !startedAuction)
        {
            ColorBG1.color = Helper.HexToColor("9DFF00FF");
            ColorBG2.color = Helper.HexToColor("9DFF00FF");
        }
        else
        {
            ColorBG1.color = Color.red;
            ColorBG2.color = Color.red;
        }
    }
    #endregion

    #region Input methods

    /// <summary>
    /// Reads input for the prompt SetAuctionIODescription set this frame; AuctionInProgressAI and
    /// AuctionQuit have no case, so they take no input here.
    /// </summary>
    private void ProcessConsoleInput()
    {
        switch (UIManager.Get().GetCurrentIODescription())
        {
            case UIHelper.AuctionStart:
                ProcessAuctionStartInput();
                break;
            case UIHelper.AuctionStartLast:
                ProcessAuctionStartLastInput();
                break;
            case UIHelper.AuctionStartNoRoom:
                ProcessAuctionStartNoRoomInput();
                break;
            case UIHelper.AuctionInProgressPlayer:
                ProcessAuctionInProgressPlayerInput();
                break;
            case UIHelper.AuctionInProgressPlayerLast:
                ProcessAuctionInProgressPlayerLastInput();
                break;
        }
    }

    /// <summary>
    /// Submit starts the round; button 0 skips to the next car.
    /// </summary>
    private void ProcessAuctionStartInput()
    {
        if (Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            StartAuction();
        }
        else if (Singleton<InputManager>.Instance.UIButton0())
        {
            StartCoroutine(SkipCar());
        }
    }

    /// <summary>
    /// No skip here, since no car follows this one.
    /// </summary>
    private void ProcessAuctionStartLastInput()
    {
        if (Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            StartAuction();
        }
    }

    /// <summary>
    /// With no room, skipping is the only action.
    /// </summary>
    private void ProcessAuctionStartNoRoomInput()
    {
        if (Singleton<InputManager>.Instance.UIButton0())
        {
            StartCoroutine(SkipCar());
        }
    }

    private void ProcessAuctionInProgressPlayerInput()
    {
        if (Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            PlayerBid();
        }
        else if (Singleton<InputManager>.Instance.UIButton0())
        {
            StartCoroutine(SkipCar());
        }
    }

    /// <summary>
    /// Last car: the player can only raise.
    /// </summary>
    private void ProcessAuctionInProgressPlayerLastInput()
    {
        if (Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            PlayerBid();
        }
    }
    #endregion
}
