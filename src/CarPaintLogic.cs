  /*
   * Runs the paint shop screen, either for one inventory part placed on a spawn point or for the
   * whole car held by a CarLoader. PreparePartPaint or PrepareCarPaint must be called first: each
   * looks up the menu's sliders, texts and buttons by path, binds button and selector callbacks,
   * and sets isReady and one of the paint_part or paint_car flags. After that, Update rebuilds the
   * colour from the hue, saturation and value sliders every frame and shows it live on the part or
   * car. Submitting charges the price, applies the colour, paint type and livery, and plays the
   * particle and sound effect. A car repaint also takes a new snapshot of the car's parts.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.SceneManagement;
  using OrbCreationExtensions;

public class CarPaintLogic : MonoBehaviour
{
    /// <summary>
    /// Root of the paint menu. Every UI reference below is found under it by a fixed child path
    /// each time a paint session is prepared.
    /// </summary>
    [SerializeField]
    private Transform CarPaintMenu;
    /// <summary>
    /// Saturation and value sliders hold 0 to 100, which is the HSV value times 100. Update divides
    /// them by 100 again before building the colour.
    /// </summary>
    private Slider HueSlider;
    private Slider SatSlider;
    private Slider ValSlider;

    private Text HueText;
    private Text SatText;
    private Text ValText;
    private Text PriceVal;

    private Image FactorytColorImage;
    private Image CurrentColorImage;

    private UIStringSelector PaintTypeSelector;

    private ButtonAction ButtonChangeColor;
    private ButtonAction ButtonSetFactoryColor;
    private ButtonAction ButtonSetCurrentColor;
    private ButtonAction ButtonExit;

    private Transform QuickColors;

    private Transform LiverySelector;

    [SerializeField]
    private CarLoader carLoader;
    /// <summary>
    /// Working colour of this session. Update rewrites it from the sliders every frame, with alpha
    /// forced to 1, so submit, RunFX and GetCurrentRGB always see the latest slider state.
    /// </summary>
    private Color currentRGB;
    /// <summary>
    /// Set only by PrepareCarPaint. In a part session it keeps whatever value an earlier car
    /// session left, or the default colour.
    /// </summary>
    private Color factoryRGB;

    /// <summary>
    /// Snapshot of the car's per-part paint data, filled by CopyCarParts and read through
    /// GetCopyCarParts.
    /// </summary>
    private List<carPart> copyCarParts;
    /// <summary>
    /// Stays false while a Prepare method is wiring the UI, so Update does nothing until the
    /// references it uses are set.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Name of the livery picked in the selector. An empty string means no livery and is the value
    /// at the start of each session.
    /// </summary>
    private string currentLivery;
    private Color backupColor;

    [SerializeField]
    private GarageDoor paintshopDoorLeft;

    [SerializeField]
    private GarageDoor paintshopDoorRight;
    
    [SerializeField]
    private GarageDoor paintshopDoorCenter;

    [SerializeField]
    private Transform partSpawnPosition;

    [HideInInspector]
    public NewInventoryItem itemInPaintshop;
    /// <summary>
    /// Scene object that shows itemInPaintshop. PreparePartPaint fetches it, and ClearPart, Cancel
    /// or the exit button destroy it.
    /// </summary>
    private GameObject itemInPaintshop_h;
    [HideInInspector]
    public bool paint_part;
    [HideInInspector]
    public bool paint_car;

    [SerializeField]
    private ParticleSystem paintParticles;

    private SceneType currentSceneType;
    private GameScript gameScript;

    /// <summary>
    /// Lets other code wait until a Prepare method has finished wiring the menu.
    /// </summary>
    public bool GetIsReady()
    {
        return isReady;
    }

    /// <summary>
    /// Caches the scene type once. If GameScript.Get returns null, currentSceneType keeps its
    /// default and SetIODescription returns early.
    /// </summary>
    void Start()
    {
        gameScript = GameScript.Get();

        if (gameScript != null)
        {
            currentSceneType = gameScript.CurrentSceneType;
        }
    }

    /// <summary>
    /// Destroys the displayed part object but leaves itemInPaintshop and paint_part as they are.
    /// </summary>
    public void ClearPart()
    {
        GameObject.Destroy(itemInPaintshop_h);
    }

    /// <summary>
    /// Charges 100 and writes the colour, paint type and livery into the inventory item's data.
    /// With less than 100 money it only shows the info window and changes nothing.
    /// </summary>
    void SubmitPartColor()
    {
        if (GlobalData.GetPlayerMoney() < 100)
        {
            UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
            return;
        }

     
        GlobalData.AddPlayerMoney(-100);
        currentRGB.a = 1;
        itemInPaintshop.ItemColor = Inventory.SetColor(currentRGB);

        GameInventory.PartProperty prop = GameInventory.Get().GetItemProperty(itemInPaintshop.ID);
        // Maps the selector index to the stored type: index 0 stays 0 and any other index n
        // becomes n + 1, so index 2 gives 3. The enum value 1 can't be picked here.
        int type = PaintTypeSelector.GetValue() == 0 ? (int)PaintTypeSelector.GetValue() : (int)PaintTypeSelector.GetValue() + 1;

        // Parts in special group 7 get the shorter four-option list, whose last option is index 3.
        // That index gives 4, which is moved to 5 so it matches the last option of the longer
        // list.
        if(prop.SpecialGroup == 7 && type == 4)
        {
            type = 5;
        }

        itemInPaintshop.paintType = (PaintType)type;
        // Stores the same data in the extra parameters as well. LiveryStrength is always 1 and
        // currentLivery may be empty.
        itemInPaintshop.extraParameters.Add("PaintType", type);
        itemInPaintshop.extraParameters.Add("Livery", currentLivery);
        itemInPaintshop.extraParameters.Add("LiveryStrength", 1d);

        itemInPaintshop.extraParameters.Add("IsPainted", true);

        RunFX();
          
    }
    
    /// <summary>
    /// Car counterpart of SubmitPartColor. It charges 1000 and counts a point, and when the chosen
    /// colour equals the factory colour under Color's == operator it also counts ACHIEVEMENT28. It
    /// then paints the car, applies the livery and re-snapshots the parts.
    /// </summary>
    void SubmitCarColor()
    {
        Debug.Log("Set color");
        if (GlobalData.GetPlayerMoney() < 1000)
        {
            UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
            return;
        }

        AchievementSystem.Get().IncrementStat(Stat.POINTS, 1);
        GlobalData.AddPlayerMoney(-1000);
        if (carLoader.GetFactoryColor() == GetCurrentRGB())
        {
            AchievementSystem.Get().IncrementStat(Stat.ACHIEVEMENT28, 1);
        }

        // Each call overwrites result, so only the last value is kept and none of them is checked.
        bool result = carLoader.SetCarColor(null, GetCurrentRGB());
        result = carLoader.SetCarLivery(null, currentLivery, 1f);
        result = CopyCarParts();
        
        RunFX();
    }

    /// <summary>
    /// paint_part is checked first. In every other case, including when neither flag is set, the
    /// car path runs.
    /// </summary>
    void SubmitColor()
    {
        if (paint_part)
            SubmitPartColor();
        else
            SubmitCarColor();
    }

    /// <summary>
    /// Leaves the paint shop through the coroutine that fits the session. It disables the exit and
    /// paint buttons first so they can't be pressed twice while the coroutine runs. If neither flag
    /// is set it does nothing.
    /// </summary>
    void Cancel()
    {
        if (paint_part)
        {
            Debug.Log("Exit from paintshop");
            ButtonExit.interactable = false;
            ButtonChangeColor.interactable = false;
            StartCoroutine(gameScript.ExitToPainshopPart(itemInPaintshop));
            GameObject.Destroy(itemInPaintshop_h);
        }
        else if (paint_car)
        {
            Debug.Log("Exit from paintshop");
            ButtonExit.interactable = false;
            ButtonChangeColor.interactable = false;
            StartCoroutine(gameScript.ExitFromPaintshop());
        }
    }

    /// <summary>
    /// Sets up a session for one inventory item. It clears carLoader and both flags first, so
    /// Update's car branch can't repaint a car that was left over from before.
    /// </summary>
    public void PreparePartPaint(NewInventoryItem item)
    {
        if (GameSettings.ConsoleMode)
        {
            Cursor3D.Get().ShowCursor(false);
            Cursor3D.Get().SetCursorIsEnable(false);
        }

        CarPaintMenu.Find("Content").GetComponent<UIListManager>().SetEnabled(true);
        isReady = false;

        carLoader = null;

        paint_car = false;
        paint_part = false;
        Debug.Log("Prepare part paint");
        CloseDoors();

        // If no object exists for this ID, the method returns here with isReady and both flags
        // false, so Update stays idle and Cancel does nothing.
        this.itemInPaintshop_h = GameInventory.Get().GetGO2(item.ID);

        if (itemInPaintshop_h != null)
        {
            this.itemInPaintshop = item;

            itemInPaintshop_h.transform.SetParent(partSpawnPosition, true);
            // Offsets the part by the negative of its world bounds centre. Rims in group 7 are
            // moved back to zero further down, after they are resized.
            itemInPaintshop_h.transform.localPosition = Vector3.zero - itemInPaintshop_h.GetWorldBounds().center;
            if(itemInPaintshop_h.GetComponent<PartScript>() == null)
            {
                itemInPaintshop_h.AddComponent<PartScript>();
            }
            // Runs on both new and existing PartScript components, so a reused object is also put
            // into inventory mode and given the item's condition.
            itemInPaintshop_h.GetComponent<PartScript>().SetForInventory(true);
            itemInPaintshop_h.GetComponent<PartScript>().SetCondition(itemInPaintshop.Condition);

            Singleton<CarBundleLoader>.Instance.SwapMaterials(itemInPaintshop_h);
        }
        else
            return;

        HueSlider = CarPaintMenu.Find("Content/ColorMixer/SliderH").GetComponent<Slider>();
        SatSlider = CarPaintMenu.Find("Content/ColorMixer/SliderS").GetComponent<Slider>();
        ValSlider = CarPaintMenu.Find("Content/ColorMixer/SliderV").GetComponent<Slider>();

        HueText = CarPaintMenu.Find("Content/ColorMixer/TextValueH").GetComponent<Text>();
        SatText = CarPaintMenu.Find("Content/ColorMixer/TextValueS").GetComponent<Text>();
        ValText = CarPaintMenu.Find("Content/ColorMixer/TextValueV").GetComponent<Text>();
        PriceVal = CarPaintMenu.Find("Content/Price/TextPriceValue").GetComponent<Text>();

        FactorytColorImage = CarPaintMenu.Find("Content/QuickColors/FactoryColor").GetComponent<Image>();
        CurrentColorImage = CarPaintMenu.Find("Content/QuickColors/CurrentColor").GetComponent<Image>();

        ButtonChangeColor = CarPaintMenu.Find("Content/GarageButtons/ButtonChangeColor").GetComponent<ButtonAction>();
        ButtonChangeColor.transform.Find("Text").GetComponent<TextLocalize>().SetText("GUI_Paint_PaintPart");
        ButtonSetFactoryColor = CarPaintMenu.Find("Content/QuickColors/ButtonSetFactory").GetComponent<ButtonAction>();
        ButtonSetCurrentColor = CarPaintMenu.Find("Content/QuickColors/ButtonSetCurrent").GetComponent<ButtonAction>();
        ButtonExit = CarPaintMenu.Find("Content/GarageButtons/ButtonExit").GetComponent<ButtonAction>();

        PaintTypeSelector = CarPaintMenu.Find("Content/PaintType/Selector").GetComponent<UIStringSelector>();

        QuickColors = CarPaintMenu.Find("Content/QuickColors");
        LiverySelector = CarPaintMenu.Find("Content/Livery");

        PaintTypeSelector.Prepare();

        // Starts the sliders from the item's stored colour, so opening and leaving without changes
        // keeps the look the same.
        currentRGB = itemInPaintshop.GetItemColor();
        ColorHSV currentHSV = new ColorHSV(currentRGB);
        HueSlider.value = currentHSV.h;
        SatSlider.value = currentHSV.s*100;
        ValSlider.value = currentHSV.v*100;
        CurrentColorImage.color = currentRGB;
        currentLivery = string.Empty;

        Action actionshow = delegate()
        {
          SubmitPartColor();
 
        };

        NewHash hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action",actionshow });
        // Clears the button's binding before setting the part action.
        ButtonChangeColor.Set(null);
        ButtonChangeColor.Set(hash);


        actionshow = delegate ()
        {
            Debug.Log("Set factory in settings");
            SetFactoryColorSettings();
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonSetFactoryColor.Set(hash);

        actionshow = delegate ()
        {
            Debug.Log("Set current in settings");
            SetCurrentColorSettings();
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonSetCurrentColor.Set(hash);

        actionshow = delegate ()
        {
            Debug.Log("Exit from paintshop");
            ButtonExit.interactable = false;
            ButtonChangeColor.interactable = false;
            StartCoroutine(gameScript.ExitToPainshopPart(itemInPaintshop));
            GameObject.Destroy(itemInPaintshop_h);
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonExit.Set(hash);

        GameInventory.PartProperty itemInPaintshopProperty = GameInventory.Get().GetItemProperty(itemInPaintshop.ID);
        // Group 7 gets four options and every other part gets five. Both the submit mapping and
        // the preview callback below depend on this order.
        PaintTypeSelector.options.Clear();
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Metallic));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Matt));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Pearl));

        if (itemInPaintshopProperty.SpecialGroup == 7)
        {
            PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Chrome));
        }
        else
        {
            PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Chameleon));
            PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Chrome));
        }

        PaintTypeSelector.SetValue(0f);
        // Live preview of the paint type. It uses the same index mapping as SubmitPartColor, so
        // index 3 in a group 7 list is raised to 4 and then mapped to 5.
        Action<float> action = delegate (float d)
        {
            if (itemInPaintshopProperty.SpecialGroup == 7)
            {
                if (d == 3)
                    d++;

                CarHelper.SetPartPaintType(itemInPaintshop_h, (PaintType)(int)((d == 0) ? d : d + 1) , currentRGB);
            }
            else
            {
              
                CarHelper.SetCarPaintType(itemInPaintshop_h, (PaintType)(int)((d == 0) ? d : d + 1), currentRGB);
            }
        };

        PaintTypeSelector.OnValueChange = action;

        // Button visibility is set only in the scene named garage. The factory colour controls are
        // hidden there because a part has no factory colour.
        if (SceneManager.GetActiveScene().name == "garage")
        {
            PriceVal.gameObject.SetActive(true);
            PriceVal.gameObject.SetActive(true);
            ButtonChangeColor.gameObject.SetActive(true);
            ButtonSetCurrentColor.gameObject.SetActive(true);
            ButtonExit.gameObject.SetActive(true);
            ButtonSetFactoryColor.gameObject.SetActive(false);
            FactorytColorImage.gameObject.SetActive(false);
            CurrentColorImage.gameObject.SetActive(true);
  
            ButtonExit.interactable = true;
            ButtonChangeColor.interactable = true;
            ButtonSetFactoryColor.interactable = false;
        }

        PaintTypeSelector.gameObject.SetActive(true);

        // Called after the buttons' visibility is set, because the console prompt chosen there
        // depends on whether the factory button is active.
        SetIODescription();

        // Group 7 parts get neither quick colours nor liveries. The livery selector only gets a
        // None option.
        if (itemInPaintshopProperty.SpecialGroup == 7)
        {
            QuickColors.gameObject.SetActive(false);
            LiverySelector.gameObject.SetActive(false);

            UIStringSelector liverySelectorP = CarPaintMenu.Find("Content/Livery/Selector").GetComponent<UIStringSelector>();
            liverySelectorP.Prepare();
            liverySelectorP.options.Clear();
            liverySelectorP.options.Add(Localization.Instance.Get("GUI_None"));

            int size = Convert.ToInt32(itemInPaintshop.extraParameters.GetFromKey("Size"));
            // Scale is linear in the stored Size. Size 12 gives 135 and each extra step adds 13,
            // so Size 15 gives 3 × 13 + 135 = 174.
            int newScale = (size - 12) * 13 + 135;
            CarHelper.CalcRimSize(itemInPaintshop_h, newScale, size);

            Transform capPart = itemInPaintshop_h.transform.Find("cap");
            if (capPart != null && capPart.GetComponent<CapSize>())
            {
                capPart.GetComponent<CapSize>().Resize();
            }
            itemInPaintshop_h.transform.localPosition = Vector3.zero;
        }
        else
        {
            QuickColors.gameObject.SetActive(true);
            LiverySelector.gameObject.SetActive(true);
            // The car key is the ID up to its last hyphen, for example "abc-12" gives "abc". An ID
            // with no hyphen makes Substring throw.
            string carToLoad = itemInPaintshop.ID.Substring(0, itemInPaintshop.ID.LastIndexOf("-"));

            /* Handling item livery */
            List<Livery> liverys = Singleton<LiverysManager>.Instance.GetLiverysForCar(carToLoad);
            //There is livery for this item
            if (liverys != null)
            {
                List<string> liveryNameList = new List<string>();
                liveryNameList.Add(Localization.Instance.Get("GUI_None"));
                foreach (Livery livery in liverys)
                {
                    liveryNameList.Add(livery.Name);
                }

                /* UIStringSelector set up */
                Action<float> liveryAction = delegate (float d)
                {

                    // Index 0 is the None entry, so index d picks liverys[d - 1]. With three
                    // liveries, d = 2 gives the second one.
                    if (d == 0)
                    {
                        CarHelper.SetCarLivery(itemInPaintshop_h, carToLoad, string.Empty, 0f);
                        currentLivery = string.Empty;
                    }
                    else
                    {
                        Debug.Log(d.ToString() + "  " + (d - 1));

                        currentLivery = liverys[(int)d - 1].Name;
                        CarHelper.SetCarLivery(itemInPaintshop_h, carToLoad, liverys[(int)d - 1].Name, 1f);
                    }
                };

                UIStringSelector liverySelector = CarPaintMenu.Find("Content/Livery/Selector").GetComponent<UIStringSelector>();
                liverySelector.Prepare();
                liverySelector.options.Clear();
                liverySelector.options = liveryNameList;
                liverySelector.OnValueChange = liveryAction;/* set up actions on selectorItem create */
                liverySelector.SetValue(0f);

                CarPaintMenu.Find("Content/Livery").gameObject.SetActive(true);
            }
            else
            {
                CarPaintMenu.Find("Content/Livery").gameObject.SetActive(false);
            }

            // Applies the car's rust mask to every renderer of the part, inactive ones included.
            string rustMask = Singleton<CarBundleLoader>.Instance.GetCarPropertyString(carToLoad, 0, "rustMask", "0_main", string.Empty);
            CarHelper.SetRustMap(carToLoad, rustMask, itemInPaintshop_h.GetComponentsInChildren<Renderer>(true));

        }


        // The flags are set last, so Update starts previewing only after the whole setup above has
        // run.
        paint_part = true;
        isReady = true;

    }

    /// <summary>
    /// Each door is optional. Unity's bool conversion skips doors that are unassigned or destroyed.
    /// </summary>
    public void CloseDoors()
    {
        if ((bool)paintshopDoorLeft)
            paintshopDoorLeft.Close();
        if ((bool)paintshopDoorRight)
            paintshopDoorRight.Close();
        if ((bool)paintshopDoorCenter)
            paintshopDoorCenter.Close();

    }

    /// <summary>
    /// Sets up a session for the car in carLoader, which must already be set through the inspector
    /// or SetCarLoader. The part snapshot is taken at once, so it holds the state from before any
    /// preview changes.
    /// </summary>
    public void PrepareCarPaint()
    {
        Debug.Log("Prepare Car Paint");
        CarPaintMenu.Find("Content").GetComponent<UIListManager>().SetEnabled(true);

        if (GameSettings.ConsoleMode)
        {
            Cursor3D.Get().ShowCursor(false);
            Cursor3D.Get().SetCursorIsEnable(false);
        }

        paint_part = false;
        isReady = false;
        bool result = CopyCarParts();

        CloseDoors();
        HueSlider = CarPaintMenu.Find("Content/ColorMixer/SliderH").GetComponent<Slider>();
        SatSlider = CarPaintMenu.Find("Content/ColorMixer/SliderS").GetComponent<Slider>();
        ValSlider = CarPaintMenu.Find("Content/ColorMixer/SliderV").GetComponent<Slider>();

        HueText = CarPaintMenu.Find("Content/ColorMixer/TextValueH").GetComponent<Text>();
        SatText = CarPaintMenu.Find("Content/ColorMixer/TextValueS").GetComponent<Text>();
        ValText = CarPaintMenu.Find("Content/ColorMixer/TextValueV").GetComponent<Text>();
        PriceVal = CarPaintMenu.Find("Content/Price/TextPriceValue").GetComponent<Text>();

        FactorytColorImage = CarPaintMenu.Find("Content/QuickColors/FactoryColor").GetComponent<Image>();
        CurrentColorImage = CarPaintMenu.Find("Content/QuickColors/CurrentColor").GetComponent<Image>();

        ButtonChangeColor = CarPaintMenu.Find("Content/GarageButtons/ButtonChangeColor").GetComponent<ButtonAction>();
        ButtonChangeColor.transform.Find("Text").GetComponent<TextLocalize>().SetText("GUI_Paint_PaintCar");
        ButtonSetFactoryColor = CarPaintMenu.Find("Content/QuickColors/ButtonSetFactory").GetComponent<ButtonAction>();
        ButtonSetCurrentColor = CarPaintMenu.Find("Content/QuickColors/ButtonSetCurrent").GetComponent<ButtonAction>();
        ButtonExit = CarPaintMenu.Find("Content/GarageButtons/ButtonExit").GetComponent<ButtonAction>();

        PaintTypeSelector = CarPaintMenu.Find("Content/PaintType/Selector").GetComponent<UIStringSelector>();

        QuickColors = CarPaintMenu.Find("Content/QuickColors");
        LiverySelector = CarPaintMenu.Find("Content/Livery");

        PaintTypeSelector.Prepare();

        // Current colour comes from the car and the factory colour from its loader. Both
        // quick-colour swatches are filled from them.
        currentRGB = carLoader.GetCarColor();
        ColorHSV currentHSV = new ColorHSV(currentRGB);
        HueSlider.value = currentHSV.h;
        SatSlider.value = currentHSV.s*100;
        ValSlider.value = currentHSV.v*100;
        factoryRGB = carLoader.GetFactoryColor();
        FactorytColorImage.color = factoryRGB;
        CurrentColorImage.color = currentRGB;
        currentLivery = string.Empty;

        // Does the same steps as SubmitCarColor, inline, with the same 1000 price and achievement
        // check.
        Action actionshow = delegate ()
        {
            Debug.Log("Set color");
            if (GlobalData.GetPlayerMoney() < 1000)
            {
                UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                return;
            }

            AchievementSystem.Get().IncrementStat(Stat.POINTS, 1);
            GlobalData.AddPlayerMoney(-1000);
            if (carLoader.GetFactoryColor() == GetCurrentRGB())
            {
                AchievementSystem.Get().IncrementStat(Stat.ACHIEVEMENT28, 1);
            }

            bool paintResult = carLoader.SetCarColor(null, GetCurrentRGB());
            paintResult = carLoader.SetCarLivery(null, currentLivery, 1f);
            paintResult = CopyCarParts();
            
            RunFX();
        };

        NewHash hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonChangeColor.Set(hash);


        actionshow = delegate ()
        {
            Debug.Log("Set factory in settings");
            SetFactoryColorSettings();
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonSetFactoryColor.Set(hash);

        actionshow = delegate ()
        {
            Debug.Log("Set current in settings");
            SetCurrentColorSettings();
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonSetCurrentColor.Set(hash);

        actionshow = delegate ()
        {
            Debug.Log("Exit from paintshop");
            ButtonExit.interactable = false;
            ButtonChangeColor.interactable = false;
            // Unlike the part exit, nothing is destroyed here because the car stays in the scene.
            StartCoroutine(gameScript.ExitFromPaintshop());
        };

        hash = new NewHash(new object[] { "WindowType", "ShowroomPanel", "Type", "ButtonShowroom", "Action", actionshow });
        ButtonExit.Set(hash);

        if (SceneManager.GetActiveScene().name == "garage")
            carLoader.CloseCar();

        PaintTypeSelector.options.Clear();
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Metallic));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Matt));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Pearl));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Chameleon));
        PaintTypeSelector.options.Add(Localization.Instance.Get("GUI_" + PaintType.Chrome));

        // The old callback is removed before SetValue(0), so a callback from an earlier session
        // can't fire on a stale object.
        PaintTypeSelector.OnValueChange = null;

        PaintTypeSelector.SetValue(0f);
        Action<float> action = delegate (float d)
        {
            carLoader.SetCarPaintType(null, (PaintType)(int)((d == 0) ? d : d + 1));
        };

        PaintTypeSelector.OnValueChange = action;
        // Sets the car to Metallic so the paint matches the selector's first option.
        carLoader.SetCarPaintType(null, PaintType.Metallic);

        LiverySelector.gameObject.SetActive(true);

        if (SceneManager.GetActiveScene().name == "garage")
        {
            PriceVal.gameObject.SetActive(true);
            PriceVal.gameObject.SetActive(true);
            ButtonChangeColor.gameObject.SetActive(true);
            ButtonSetFactoryColor.gameObject.SetActive(true);
            ButtonSetCurrentColor.gameObject.SetActive(true);
            ButtonExit.gameObject.SetActive(true);
            FactorytColorImage.gameObject.SetActive(true);
            CurrentColorImage.gameObject.SetActive(true);

            ButtonExit.interactable = true;
            ButtonChangeColor.interactable = true;
            ButtonSetFactoryColor.interactable = true;
            QuickColors.gameObject.SetActive(true);
        }

        PaintTypeSelector.gameObject.SetActive(true);

        SetIODescription();

        // Same livery selector as the part path, keyed by the loader's carToLoad. Index 0 clears
        // the livery at strength 0.
        List<Livery> liverys = Singleton<LiverysManager>.Instance.GetLiverysForCar(carLoader.carToLoad);
        //There are liverys for this item
        if (liverys != null)
        {
            List<string> liveryNameList = new List<string>();
            liveryNameList.Add(Localization.Instance.Get("GUI_None"));
            foreach (Livery livery in liverys)
            {
                liveryNameList.Add(livery.Name);
            }

            /* UIStringSelector set up */
            Action<float> liveryAction = delegate (float d)
            {
                if (d == 0)
                {
                    carLoader.SetCarLivery(null, string.Empty, 0f);
                    currentLivery = string.Empty;
                }
                else
                {

                    Debug.Log(d.ToString() + "  " + (d - 1));
                    currentLivery = liverys[(int)d - 1].Name;
                    carLoader.SetCarLivery(null, liverys[(int)d - 1].Name, 1f);
                }
            };

            UIStringSelector liverySelector = CarPaintMenu.Find("Content/Livery/Selector").GetComponent<UIStringSelector>();
            liverySelector.Prepare();
            liverySelector.options.Clear();
            liverySelector.options = liveryNameList;
            liverySelector.OnValueChange = liveryAction;/* set up actions on selectorItem create */
            liverySelector.SetValue(0f);


            CarPaintMenu.Find("Content/Livery").gameObject.SetActive(true);
        }
        else
        {
            CarPaintMenu.Find("Content/Livery").gameObject.SetActive(false);
        }

        // currentLivery is still empty at this point, so this call applies the empty livery.
        carLoader.SetCarLivery(null, currentLivery, 1f);

        paint_car = true;
        isReady = true;
    }

    /// <summary>
    /// Copies colour, paint type, livery, strength and name from each car part into new objects,
    /// and saves the loader's colour as backupColor. It runs on entry and after each paid repaint,
    /// so the snapshot holds the last state that was paid for. It always returns true.
    /// </summary>
    bool CopyCarParts()
    {
        copyCarParts = new List<carPart>();
        backupColor = carLoader.color;
        List<carPart> carParts = carLoader.GetCarParts();
        for (int count = 0; count < carParts.Count; count++)
        {
            carPart cp = new carPart();
            cp.color = carParts[count].color;
            cp.paintType = carParts[count].paintType;
            cp.livery = carParts[count].livery;
            cp.liveryStrength = carParts[count].liveryStrength;
            cp.name = carParts[count].name;
            copyCarParts.Add(cp);
        }
       
        return true;
    }

    public List<carPart> GetCopyCarParts()
    {
        return copyCarParts;
    }

    public Color GetBackupColor()
    {
        return backupColor;
    }

    public CarLoader GetCarLoader()
    {
        return carLoader;
    }

    /// <summary>
    /// Only moves the sliders. Update turns them into the colour on the next frame.
    /// </summary>
    public void SetFactoryColorSettings()
    {
        ColorHSV cHSV = new ColorHSV(factoryRGB);
        HueSlider.value = cHSV.h;
        SatSlider.value = cHSV.s * 100;
        ValSlider.value = cHSV.v * 100;

        Debug.Log(cHSV + " " + factoryRGB );
        Debug.Log(HueSlider.value + " " + SatSlider.value + " " + ValSlider.value);
    }

    /// <summary>
    /// Reads the swatch colour, which the Prepare methods set to the colour the session started
    /// with.
    /// </summary>
    public void SetCurrentColorSettings()
    {
        ColorHSV cHSV = new ColorHSV(CurrentColorImage.color);
        HueSlider.value = cHSV.h;
        SatSlider.value = cHSV.s * 100;
        ValSlider.value = cHSV.v * 100;
    }

    /// <summary>
    /// Tints the particles with the current colour, then plays them and the paint sound. Without a
    /// particle system it does nothing, sound included.
    /// </summary>
    public void RunFX()
    {
        if(paintParticles != null)
        {
            ParticleSystem.MainModule particleSystem = paintParticles.main;
            particleSystem.startColor = GetCurrentRGB();
            paintParticles.Play();
            SoundManager.Get().PlaySFX("PaintShopFX");
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Stops when the menu is hidden or setup is still running, because the slider and text
        // references may not be set yet.
        if (!CarPaintMenu.gameObject.activeSelf)
            return;

        if (!isReady)
            return;

        // Shoulder buttons stand in for the quick-colour buttons, but only when those buttons are
        // visible. Console input is ignored in the showroom.
        if (GameSettings.ConsoleMode && currentSceneType != SceneType.Showroom)
        {
            if (Singleton<InputManager>.Instance.UILeftShoulderDown() && ButtonSetFactoryColor.gameObject.activeSelf)
            {
                SetFactoryColorSettings();
            }

            if (Singleton<InputManager>.Instance.UIRightShoulderDown() && ButtonSetCurrentColor.gameObject.activeSelf)
            {
                SetCurrentColorSettings();
            }

            if (Singleton<InputManager>.Instance.UISubmitAltDown())
            {
                SubmitColor();
            }
        }

        float H = HueSlider.value;
        float S = SatSlider.value;
        float V = ValSlider.value;

        // Example: sliders at 200, 50 and 80 build ColorHSV(200, 0.5, 0.8).
        ColorHSV c = new ColorHSV(H,S/100f,V/100f);
        Color color = c.ToColor();
        currentRGB = color;
        currentRGB.a = 1;

        HueText.text = H.ToString();
        SatText.text = S.ToString();
        ValText.text = V.ToString();

        // Repaints the preview every frame. The two flags are never set together, so only one
        // branch runs.
        if (paint_part && itemInPaintshop_h)
        {
            CarHelper.SetCarColor(itemInPaintshop_h, GetCurrentRGB());
            PriceVal.text = Helper.MoneyToString(100); //cena zmiany koloru w czesci
        }
        if(paint_car && carLoader)
        {
            carLoader.SetCarColor(null, GetCurrentRGB());
            PriceVal.text = Helper.MoneyToString(1000); //cena zmiany koloru w aucie
        }
    }

    public Color GetCurrentRGB()
    {
        return currentRGB;
    }

    public void SetCarLoader(CarLoader cl)
    {
        this.carLoader = cl;
    }

    /// <summary>
    /// Picks the input prompt for the current platform and scene. Without a GameScript it sets
    /// nothing.
    /// </summary>
    private void SetIODescription()
    {
        if(gameScript == null)
        {
            return;
        }

        SceneType currentScene = gameScript.CurrentSceneType;
        if (GameSettings.ConsoleMode)
        {
            if (currentScene != SceneType.Showroom)
            {
                if (ButtonSetFactoryColor.gameObject.activeSelf)
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.CarPaint);
                }
                else
                {
                    UIManager.Get().SetIODescription(string.Empty, UIHelper.CarPaintNoFactory);
                }
            }
            else
            {
                UIManager.Get().SetIODescription(string.Empty, UIHelper.Showroom);
            }
        }
        else
        {
            // On non-console platforms a prompt is set only in the Garage scene. Other scenes keep
            // the prompt they already had.
            if (currentScene == SceneType.Garage)
                UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickChangeCamera);
        }
    }
}
