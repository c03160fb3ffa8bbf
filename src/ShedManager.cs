/*
 * Builds a randomized shed scene once the car bundle, localization and inventory loaders report
 * ready, then fades the screen in and gives input back. Generate picks one ShedElements group and
 * puts one floor, base, ceiling and helper prefab under a fresh, randomly rotated root. It swaps
 * tagged ground and wood materials, then walks the helper's direct children as markers. Each
 * marker spawns scenery, a junk pile, a car through the CreateCar coroutine, or the player's spawn
 * point. Awake blacks the screen and blocks scene progress before Start runs Generate, and setting
 * GenerateNewShed deletes existing cars and runs Generate again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

[System.Serializable]
public class ShedElements
{
    public GameObject[] Floor;
    public GameObject[] Base;
    public GameObject[] Ceiling;
    /// <summary>
    /// Prefabs whose direct children act as name-tagged markers for scenery, junk, cars and the
    /// player spawn.
    /// </summary>
    public GameObject[] Helpers;
}

public class ShedManager : MonoBehaviour
{
    [Header("Main")]
	[SerializeField]
	bool shortPauseWhileFade = false;
	[SerializeField]
    List<ShedElements> ShedElements;
    public bool GenerateNewShed = false;
    GameObject ShedRoot;

    [SerializeField]
    CarLoader carLoader;

    [SerializeField]
    GameObject[] AG1x1;
    [SerializeField]
    GameObject[] AG1x2;
    [SerializeField]
    GameObject[] AG2x2;
    [SerializeField]
    GameObject[] PG1x1;
    [SerializeField]
    GameObject[] PG1x2;
    [SerializeField]
    Material[] GroundMaterials;
    [SerializeField]
    Material[] WoodMaterials;
    [SerializeField]
    ReflectionProbe reflectionProbe;
    [SerializeField]
    Transform player;
    /// <summary>
    /// -1 picks a random group. Any other value is a 1-based index, so 2 selects ShedElements[1].
    /// </summary>
    [SerializeField]
    int GenerateShedFromGroup = -1;
    /// <summary>
    /// Uses the same 1-based convention for the helper prefab within the chosen group, and -1 picks
    /// randomly.
    /// </summary>
    [SerializeField]
    int GenerateHelperFromGroup = -1;
    /// <summary>
    /// The ranges below are passed as x = min and y = max to the CarLoader randomizers in CreateCar
    /// and to Junk in AddItems.
    /// </summary>
    [Header("Generate objects param")]
    [SerializeField]
    int percRandomPartsColor = 35;
    [SerializeField]
    Vector2 percRangeUnmountIO = new Vector2(10, 20);
    [SerializeField]
    int percMissingPanels = 25;
    [SerializeField]
    Vector2 rangeBodyPartsCondition = new Vector2(0.2f, 0.7f);
    [SerializeField]
    Vector2 rangePartsCondition = new Vector2(0.2f, 0.7f);
    [SerializeField]
    Vector2 rangeColorPartsCondition = new Vector2(0.9f, 1.0f);
    [SerializeField]
    Vector2 rangeJunkCondition = new Vector2(0.35f, 0.6f);
    [SerializeField]
    Vector2 rangeNegotationMod = new Vector2(0.5f, 1.0f);

    /// <summary>
    /// Coroutine that rebuilds the whole shed. Input stays disabled from the first ChangeInput
    /// until the last one, and the fade starts only after GameManager.IsGameReady is set. Cars are
    /// built in their own CreateCar coroutines, which Generate does not wait for.
    /// </summary>
    public IEnumerator Generate()
    {
        // Each wait loop passes at once when its instance is null, so a missing loader does not
        // stall generation.
        while (Singleton<CarBundleLoader>.Instance != null && !Singleton<CarBundleLoader>.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }
        while (Localization.Instance != null && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        while (GameInventory.Get() != null && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        // Destroying the previous root removes every prefab that an earlier run instantiated under
        // it.
        if (ShedRoot)
        {
            Destroy(ShedRoot);
        }
        Singleton<TempInventory>.Instance.CleanListOfItems();
        GameManager.CanMount = false;
        GameManager.CanUnmount = false;

        StartCoroutine(UIManager.Get().cleanElement("CanvasInventory/Inventory/Content/ScrollRect/Content"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
        StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

        ShedRoot = new GameObject();
        ShedRoot.transform.position = Vector3.zero;
        ShedRoot.transform.eulerAngles = Vector3.zero;
        Vector3 temp = new Vector3();
        temp = ShedRoot.transform.eulerAngles;
        // Random.Range with integers excludes the upper bound, so the yaw offset is 0 to 358
        // degrees.
        temp.y += Random.Range(0, 359);
        ShedRoot.transform.eulerAngles = temp;

        int groupOfSheds = GenerateShedFromGroup == -1 ? Random.Range(0, ShedElements.Count) : (GenerateShedFromGroup - 1);
        ShedElements shedGroup = ShedElements[groupOfSheds];

        // Only the floor instance is moved to layer 12. The base and ceiling renderers get
        // two-sided shadow casting instead.
        int randomItemIndex = Random.Range(0, shedGroup.Floor.Length);
        GameObject go = (GameObject)Instantiate(shedGroup.Floor[randomItemIndex], ShedRoot.transform);
        go.name = shedGroup.Floor[randomItemIndex].name;
        go.layer = 12;

        randomItemIndex = Random.Range(0, shedGroup.Base.Length);
        go = (GameObject)Instantiate(shedGroup.Base[randomItemIndex], ShedRoot.transform);
        go.name = shedGroup.Base[randomItemIndex].name;
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        }

        randomItemIndex = Random.Range(0, shedGroup.Ceiling.Length);
        go = (GameObject)Instantiate(shedGroup.Ceiling[randomItemIndex], ShedRoot.transform);
        go.name = shedGroup.Ceiling[randomItemIndex].name;
        renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        }

        randomItemIndex = GenerateHelperFromGroup == -1 ? Random.Range(0, shedGroup.Helpers.Length) : (GenerateHelperFromGroup - 1);
        // From here on, go holds the helper instance, and the marker loop below iterates only its
        // direct children.
        go = (GameObject)Instantiate(shedGroup.Helpers[randomItemIndex], ShedRoot.transform);
        go.name = shedGroup.Helpers[randomItemIndex].name;

        //Wood/Ground materials
        int randomGroundIndex = Random.Range(0, GroundMaterials.Length);
        // One ground and one wood material are chosen per shed, so every matching slot across all
        // renderers under the root gets the same replacement.
        int randomWoodIndex = Random.Range(0, WoodMaterials.Length);
        renderers = ShedRoot.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            // The array edits below only take effect once the array is assigned back to
            // renderer.materials.
            Material[] cachedMaterials = renderer.materials;
            for (int j = 0; j < cachedMaterials.Length; j++)
            {
                // Matching is by substring of the material name, so an instanced name such as
                // "Ground_1 (Instance)" still matches.
                if (cachedMaterials[j].name.Contains("Ground_1"))
                {
                    cachedMaterials[j] = GroundMaterials[randomGroundIndex];
                }
                if (cachedMaterials[j].name.Contains("Wood_2"))
                {
                    cachedMaterials[j] = WoodMaterials[randomWoodIndex];
                }
            }
            renderer.materials = cachedMaterials;
        }

        // Collects every junk pile made from a PG marker so that one can be picked for a special
        // case after the loop.
        List<InteractiveObject> listOfSelectedJunks = new List<InteractiveObject>();

        // Markers are tested in this order, so a child whose name contains several tags takes only
        // the first matching branch.
        foreach (Transform ge in go.transform)
        {
            GameObject temporary = null;
            if (ge.name.Contains("AG_place_helper_1_1"))
            {
                // AG markers become plain scenery with a mesh collider. PG markers below also get
                // Junk contents and an InteractiveObject of special type Junk.
                temporary = (GameObject)Instantiate(AG1x1[Random.Range(0, AG1x1.Length)], go.transform);
                temporary.AddComponent<MeshCollider>();
            }
            else if (ge.name.Contains("AG_place_helper_1_2"))
            {
                temporary = (GameObject)Instantiate(AG1x2[Random.Range(0, AG1x2.Length)], go.transform);
                temporary.AddComponent<MeshCollider>();
            }
            else if (ge.name.Contains("AG_place_helper_2_2"))
            {
                temporary = (GameObject)Instantiate(AG2x2[Random.Range(0, AG2x2.Length)], go.transform);
                temporary.AddComponent<MeshCollider>();
            }
            else if (ge.name.Contains("PG_place_helper_1_1"))
            {
                temporary = (GameObject)Instantiate(PG1x1[Random.Range(0, PG1x1.Length)], go.transform);
                temporary.AddComponent<MeshCollider>();
                temporary.name = "#PGPlace";
                // AddItems attaches the Junk component that the special-case pick after the loop
                // reads back with GetComponent<Junk>.
                AddItems(temporary);
                temporary.AddComponent<InteractiveObject>();
                listOfSelectedJunks.Add(temporary.GetComponent<InteractiveObject>());
                temporary.GetComponent<InteractiveObject>().SetSpecialType(IOSpecialType.Junk);
                temporary.GetComponent<InteractiveObject>().type = "#PGPlace";
            }
            else if (ge.name.Contains("PG_place_helper_1_2"))
            {
                temporary = (GameObject)Instantiate(PG1x2[Random.Range(0, PG1x2.Length)], go.transform);
                temporary.AddComponent<MeshCollider>();
                temporary.name = "#PGPlace";
                AddItems(temporary);
                temporary.AddComponent<InteractiveObject>();
                listOfSelectedJunks.Add(temporary.GetComponent<InteractiveObject>());
                temporary.GetComponent<InteractiveObject>().SetSpecialType(IOSpecialType.Junk);
                temporary.GetComponent<InteractiveObject>().type = "#PGPlace";
            }
            else if (ge.name.Contains("Car_place_helper"))
            {
                // The car is built asynchronously. CreateCar itself deactivates this marker once
                // the car is in place.
                StartCoroutine(CreateCar(ge));
            }
            else if (ge.name.Contains("PlayerSpawnPosition"))
            {
                // Only x and z come from the marker and the player's height is kept. For example,
                // a player at (0, 1.2, 0) and a marker at (5, 0, 3) ends at (5, 1.2, 3).
                Vector3 PlayerPosition = player.position;
                PlayerPosition.x = ge.position.x;
                PlayerPosition.z = ge.position.z;
                player.position = PlayerPosition;
                player.rotation = ge.rotation;
                GameMode.Get().SetCurrentMode(gameMode.Garage);
            }


            // Spawned scenery or junk copies the marker's pose, and then the marker is hidden. The
            // player-spawn branch never sets temporary, and car markers are handled in CreateCar.
            if (temporary != null && !ge.name.Contains("PlayerSpawnPosition"))
            {
                temporary.transform.position = ge.position;
                temporary.transform.eulerAngles = ge.eulerAngles;
                ge.gameObject.SetActive(false);
            }

        }

        // Exactly one randomly chosen junk pile gets AddSpecialCase. With no PG markers, nothing
        // is chosen.
        if (listOfSelectedJunks.Count > 0)
        {
            listOfSelectedJunks.ElementAt(Random.Range(0, listOfSelectedJunks.Count)).GetComponent<Junk>().AddSpecialCase();
        }

        // Lighting and the reflection probe are refreshed after all shed geometry and materials
        // are in place, so they capture the new layout.
        DynamicGI.UpdateEnvironment();
        reflectionProbe.RenderProbe();
            UIManager.Get().PrepareTempInventory();
            // These clear the blocking flags that Awake set, before the screen fades in.
            SceneLoader.BlockProgress = false;
            GameManager.IsGameReady = true;
			if(shortPauseWhileFade){
            yield return new WaitForSeconds(5);
			}
            yield return new WaitForEndOfFrame();

            // Waits for the fade to finish before reloading cars, applying the difficulty level
            // and handing control back to the player.
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        Debug.Log("End generate shed");
        GameScript.Get().ReloadCarsOnScene();
        Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
        yield return new WaitForEndOfFrame();
        Singleton<InputManager>.Instance.ChangeInput(true, true, false);

    }

      /// <summary>
      /// Spawns a random shed-eligible car at marker t. It creates an unparented CarLoader holder,
      /// waits until the car has loaded, then applies the randomizers in sequence with a frame
      /// yield between most steps. The list of available cars must be non-empty, because a random
      /// index is taken from it.
      /// </summary>
      IEnumerator CreateCar(Transform t)
    {
        GameObject go2 = new GameObject();
        go2.transform.position = t.position;
        go2.transform.eulerAngles = t.eulerAngles;
        go2.name = "CarPosition";
        go2.AddComponent<CarLoader>();
        go2.GetComponent<CarLoader>().addInteractiveObject = true;
        go2.GetComponent<CarLoader>().groundPosition = go2.transform;
        go2.AddComponent<CarDebug>();
        CarLoader cl = go2.GetComponent<CarLoader>();
        List<CarsIdWithConfig> listOfAviableCars = Singleton<CarBundleLoader>.Instance.GetCarsSpawnsInScene(SceneType.Shed);
        CarsIdWithConfig randomCar = listOfAviableCars[Random.Range(0, listOfAviableCars.Count)];
        cl.ConfigVersion = randomCar.ConfigVersion;

        // LoadCar runs as its own coroutine. PlaceAtPosition and every randomizer after it run
        // only once IsCarLoaded returns true.
        StartCoroutine(cl.LoadCar(randomCar.CarID));
        while (!cl.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }
        cl.PlaceAtPosition();
        cl.SetRandomCarColor();
        yield return new WaitForEndOfFrame();
        CarHelper.SetRandomFactoryColor(cl);
        cl.SetRandomMissingPanels(percMissingPanels);
        yield return new WaitForEndOfFrame();
        cl.SetRandomPartsConditions(rangePartsCondition.x, rangePartsCondition.y);
        yield return new WaitForEndOfFrame();
        cl.SetRustRandomParts(rangeBodyPartsCondition.x, rangeBodyPartsCondition.y);
        yield return new WaitForEndOfFrame();
        cl.SetRandomMissingParts((int)percRangeUnmountIO.x, (int)percRangeUnmountIO.y);
        yield return new WaitForEndOfFrame();
        // SetRandomColorPanels is started as a coroutine and not awaited, so the following steps
        // can run before it completes.
        StartCoroutine(cl.SetRandomColorPanels(percRandomPartsColor, rangeColorPartsCondition.x, rangeColorPartsCondition.y));
        yield return new WaitForEndOfFrame();
        cl.SetRandomCarLivery();
        yield return new WaitForEndOfFrame();
        cl.RunInstantExamine();
        yield return new WaitForEndOfFrame();
        cl.EnableDust(true);
        // Random.Range with floats includes both ends, so with the default range the modifier lies
        // between 0.5 and 1.0.
        cl.SetNegotiationPriceMod(Random.Range(rangeNegotationMod.x, rangeNegotationMod.y));
        // A CarDoorOpenBlocker on the marker supplies one flag per side, and each flag is applied
        // to both doors on that side.
        CarDoorOpenBlocker doorBlocker = t.GetComponent<CarDoorOpenBlocker>();
		if (doorBlocker) {
		    cl.LockObject("door_front_left", doorBlocker.openLeftSide);
			cl.LockObject("door_rear_left", doorBlocker.openLeftSide);
			cl.LockObject("door_front_right", doorBlocker.openRightSide);
			cl.LockObject("door_rear_right", doorBlocker.openRightSide);
		}
        cl.SetRandomMileage(SceneType.Shed);
        // The holder is snapped back to the marker pose after all randomizing, and this is the
        // only place the car marker is deactivated.
        if (go2)
        {
            go2.transform.position = t.position;
            go2.transform.eulerAngles = t.eulerAngles;
            t.gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// Attaches a Junk component to the pile and fills it using rangeJunkCondition as min and max.
    /// </summary>
    void AddItems(GameObject go)
    {
        Junk j = go.AddComponent<Junk>();
        j.AddRandomItems(rangeJunkCondition.x, rangeJunkCondition.y);
    }
    /// <summary>
    /// Runs before Generate is started from Start. It blacks the screen and blocks scene progress
    /// until Generate clears these flags.
    /// </summary>
    private void Awake()
    {
		SceneLoader.BlockProgress = true;
		GameManager.IsGameReady = false;
        ScreenFader.Get().SetBlack();
        Localization.Instance.Localize();
        GlobalData.Load();
    }

    void Start()
    {
        StartCoroutine(Generate());
    }

    /// <summary>
    /// Regeneration driven from the Inspector. The flag is cleared first so only one Generate
    /// starts. Every CarLoader in the scene deletes its car, because car holders are not children
    /// of ShedRoot and so are not removed when ShedRoot is destroyed.
    /// </summary>
    public void Update()
    {
        if (GenerateNewShed)
        {
            GenerateNewShed = false;
            CarLoader[] carLoaders = FindObjectsOfType<CarLoader>();
            foreach (CarLoader q in carLoaders)
            {
                q.DeleteCar();
            }
            StartCoroutine(Generate());
        }
    }
}
