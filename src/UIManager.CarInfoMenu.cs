/*
 * Fills and shows the car information window for one car, as a coroutine on the UI manager. The
 * window type decides which sections under the CarInfo transform are filled. Sections that type
 * does not use are deactivated. Values come from the car loader, the game inventory and
 * localization. Buttons get NewHash actions that open ask or info windows before money, saving or
 * coroutines such as SellCar and EndJob run. The coroutine waits only while the old task list is
 * cleared, then fades the window in and marks it active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CP.ProChart;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the CarInfo window for carLoader in the layout given by windowType. MainInfo and
    /// EngineInfo are shown for Default, CheckOrder, CarBuy and CarParking. PartsList is shown for
    /// Default, CarBuy and CarParking. BuyCarRow is for CarBuy, SellCarRow for Default and
    /// MoveCarRow for CarParking. JobAdditional, OrderList and FinishOrderRow are for CheckOrder.
    /// Every other section is deactivated, so a later call with another type leaves no section of
    /// the previous layout visible.
    /// </summary>
    private IEnumerator PrepareCarInfoMenu(CarLoader carLoader, WindowType windowType)
    {
        Transform menu = base.transform.Find("CarInfo");
        // Without a CarInfo child there is nothing to fill, so the coroutine ends before changing
        // any state.
        if (menu == null)
        {
            yield break;
        }
        // These four locals are filled only in the MainInfo branch. The buy and sell rows read
        // them later, and both of those window types pass through that branch first.
        float bodyCon = 0f;
        float partsCon = 0f;
        string carName = string.Empty;
        string carExtension = string.Empty;
        // Sets the parts list scrollbar back to 1 before new rows are built, so a reopened window
        // does not keep the previous scroll value.
        if (menu.Find("PartsList/Content/Scrollbar"))
        {
            this.ResetScrollbar(menu.Find("PartsList/Content/Scrollbar"), 1f);
        }
        // In console mode the CarInfoWindow component is given the window type and enabled, and
        // SetCarInfoIODescription is called.
        if (GameSettings.ConsoleMode)
        {
            menu.GetComponent<CarInfoWindow>().CurrentWindowType = windowType;
            menu.GetComponent<CarInfoWindow>().enabled = true;
            this.SetCarInfoIODescription();
        }
        // subMenu is reused for each section in turn, and each section follows the same pattern:
        // fill and activate it when the type matches, otherwise deactivate it.
        Transform subMenu = menu.Find("MainInfo");
        // The header shows the name, the current and factory colors, four condition bars, mileage,
        // a preview and a ribbon.
        if (windowType == WindowType.Default || windowType == WindowType.CheckOrder || windowType == WindowType.CarBuy || windowType == WindowType.CarParking)
        {
            carName = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carLoader.carToLoad, carLoader.ConfigVersion);
            carExtension = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carLoader.carToLoad, carLoader.ConfigVersion);
            carExtension = carExtension.Replace(carName, string.Empty);
            subMenu.Find("BookmarkSprite/CarName").GetComponent<Text>().text = carName + "<color=orange>" + carExtension + "</color>";
            subMenu.Find("CarColor").GetComponent<Image>().color = carLoader.GetColorWithoutAlpha();
            subMenu.Find("CarFactoryColor").GetComponent<Image>().color = carLoader.GetFactoryColor();
            // Body and parts conditions are kept in locals because the sell row averages them
            // later.
            bodyCon = carLoader.GetPanelsGlobalCondition();
            partsCon = carLoader.GetPartsGlobalCondition();
            // Each bar uses one 0..1 value three ways: as text through ConditionToString, as the
            // image fill amount and as the color from ConditionToColor. A value of 0.75 gives a
            // three-quarter filled bar.
            subMenu.Find("BodyConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(bodyCon);
            subMenu.Find("PartsConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(partsCon);
            subMenu.Find("FrameConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(carLoader.GetBodyCondition());
            subMenu.Find("InteriorConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(carLoader.GetDetailsCondition());
            subMenu.Find("BodyConditionBar/ImageCondition").GetComponent<Image>().fillAmount = bodyCon;
            subMenu.Find("PartsConditionBar/ImageCondition").GetComponent<Image>().fillAmount = partsCon;
            subMenu.Find("FrameConditionBar/ImageCondition").GetComponent<Image>().fillAmount = carLoader.GetBodyCondition();
            subMenu.Find("InteriorConditionBar/ImageCondition").GetComponent<Image>().fillAmount = carLoader.GetDetailsCondition();
            subMenu.Find("BodyConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(bodyCon);
            subMenu.Find("PartsConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(partsCon);
            subMenu.Find("FrameConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(carLoader.GetBodyCondition());
            subMenu.Find("InteriorConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(carLoader.GetDetailsCondition());
            subMenu.Find("ValueOddo").GetComponent<Text>().text = Helper.DistanceToString(carLoader.GetMileage());
            subMenu.Find("CarPreview").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(carLoader.carToLoad + "-" + carLoader.carToLoad);
            this.SetRibbon(subMenu, carLoader.carToLoad);
            // The section is activated only when it is off, the same check every section below
            // uses.
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
            // The bookmark's ContentSizeFitter is refreshed in its own coroutine after the name
            // text changed, so the label can resize to the new text.
            base.StartCoroutine(this.RefreshContentSizeFiter(subMenu.Find("BookmarkSprite").GetComponent<ContentSizeFitter>()));
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("EngineInfo");
        if (windowType == WindowType.Default || windowType == WindowType.CarBuy || windowType == WindowType.CheckOrder || windowType == WindowType.CarParking)
        {
            // CarEngineHelper formats max power and torque from the loader and draws both curves
            // on the LineChart, using red and blue.
            CarEngineHelper carEngineHelper = new CarEngineHelper(carLoader);
            // Engine names are localized with a "!" prefix, the same form used for the swap
            // options below.
            subMenu.Find("EngineName").GetComponent<Text>().text = Localization.Instance.Get("!" + carLoader.GetEngine().name);
            subMenu.Find("ValueMaxPower").GetComponent<Text>().text = carEngineHelper.GetMaxPowerAsString();
            subMenu.Find("ValueMaxTorque").GetComponent<Text>().text = carEngineHelper.GetMaxTorqueAsString();
            subMenu.Find("EngineMask/EnginePreview").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(carLoader.GetEngine().name);
            carEngineHelper.DrawPowerTorqueChart(subMenu.Find("EngineChart").GetComponent<LineChart>(), Color.red, Color.blue);
            // The label key depends on whether the idle-rpm torque differs from the stock value,
            // so a modified engine gets a different text from an unmodified one.
            string key = (carLoader.GetIdleRpmTorque() != carLoader.GetStockIdleRpmTorque()) ? "GUI_EngineInfo_B" : "GUI_EngineInfo_C";
            subMenu.Find("TextFactoryPower").GetComponent<Text>().text = Localization.Instance.Get(key);
            Text swapOptionsText = subMenu.Find("Scroll View/Viewport/ValueSwapOptions").GetComponent<Text>();
            // The swap text starts with a line break and adds one " - name" line per option.
            // Options A and B give "\n - A\n - B\n". A car without swap support gets an empty
            // text.
            if (carLoader.SupportsEngineSwap())
            {
                string[] engineSwapOptions = carLoader.GetEngineSwapOptions();
                swapOptionsText.text = "\n";
                for (int i = 0; i < engineSwapOptions.Length; i++)
                {
                    string newLine = Localization.Instance.Get("!" + engineSwapOptions[i]);
                    swapOptionsText.text = swapOptionsText.text + " - " + newLine + "\n";
                }
            }
            else
            {
                swapOptionsText.text = string.Empty;
            }
            // The TextScroller on the scroll view is enabled every time this section is filled.
            subMenu.Find("Scroll View").GetComponent<TextScroller>().enabled = true;
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("PartsList");
        if (windowType == WindowType.Default || windowType == WindowType.CarBuy || windowType == WindowType.CarParking)
        {
            // Mechanical parts are all PartScript components under the car root. They are split
            // into three groups: mounted and examined, mounted but unexamined, and unmounted.
            PartScript[] partScripts = carLoader.GetRoot().GetComponentsInChildren<PartScript>();
            List<PartScript> examinedParts = (from p in partScripts.ToList<PartScript>()
            where !p.IsUnmounted() && p.IsExamined()
            select p).ToList<PartScript>();
            List<PartScript> unexaminedParts = (from p in partScripts.ToList<PartScript>()
            where !p.IsUnmounted() && !p.IsExamined()
            select p).ToList<PartScript>();
            List<PartScript> unmountedParts = (from p in partScripts.ToList<PartScript>()
            where p.IsUnmounted()
            select p).ToList<PartScript>();
            // Examined parts are ordered worst condition first. The other two groups are ordered
            // by localized name. The final list is examined, then unexamined, then unmounted.
            examinedParts = Enumerable.ToList<PartScript>(Enumerable.OrderBy<PartScript, float>(examinedParts, p => p.GetCondition()));
            unexaminedParts = Enumerable.ToList<PartScript>(Enumerable.OrderBy<PartScript, string>(unexaminedParts, p => GameInventory.Get().GetItemLocalizeName(p.GetID())));
            unmountedParts = Enumerable.ToList<PartScript>(Enumerable.OrderBy<PartScript, string>(unmountedParts, p => GameInventory.Get().GetItemLocalizeName(p.GetID())));
            examinedParts.AddRange(unexaminedParts);
            // Unmounted parts are listed only when a GameScript exists and the scene is neither
            // Junkyard nor Shed. When GameScript.Get() returns null they are left out too.
            if (GameScript.Get() != null && GameScript.Get().CurrentSceneType != SceneType.Junkyard && GameScript.Get().CurrentSceneType != SceneType.Shed)
            {
                examinedParts.AddRange(unmountedParts);
            }
            // Rows are pooled. rowIndex walks the existing children of content, and a PartBar is
            // instantiated only when no child is left. The same counter carries on through the
            // body part loop, and leftover rows are hidden after both loops.
            Transform content = subMenu.Find("Content/ScrollRect/Content");
            int rowIndex = 0;
            UnityEngine.Object partBarPrefab = Resources.Load("UI/PartBar");
            foreach (PartScript partScript in examinedParts)
            {
                // Items whose inventory property has SpecialGroup 1 get no row and do not advance
                // rowIndex.
                if (GameInventory.Get().GetItemProperty(partScript.GetID()).SpecialGroup != 1)
                {
                    float condition = partScript.GetCondition();
                    Transform partRow;
                    if (content.childCount <= rowIndex)
                    {
                        partRow = (UnityEngine.Object.Instantiate(partBarPrefab, content) as GameObject).transform;
                    }
                    else
                    {
                        partRow = content.GetChild(rowIndex);
                    }
                    if (!partRow.gameObject.activeSelf)
                    {
                        partRow.gameObject.SetActive(true);
                    }
                    // The row name encodes the condition as three digits. Condition 0.456 floors
                    // to 45 and gives PartItem045.
                    partRow.name = "PartItem" + Mathf.FloorToInt(condition * 100f).ToString("000");
                    // The displayed name uses the tuned ID, while the inventory checks use the
                    // plain ID.
                    partRow.Find("PartName").GetComponent<Text>().text = GameInventory.Get().GetItemProperty(partScript.GetIDWithTuned()).LocalizedName;
                    Image conditionImage = partRow.Find("ConditionBar/ImageCondition").GetComponent<Image>();
                    // Unmounted rows hide the condition bar and the quality tag and grey out the
                    // name.
                    if (partScript.IsUnmounted())
                    {
                        partRow.transform.Find("ConditionBar").gameObject.SetActive(false);
                        partRow.Find("PartName").GetComponent<Text>().color = Color.grey;
                        partRow.Find("Quality").gameObject.SetActive(false);
                    }
                    else if (partScript.IsExamined() && GameInventory.Get().GetItemProperty(partScript.GetID()).SpecialGroup != 1)
                    {
                        // A pooled row may still hold the state of a different part from an
                        // earlier fill. So each branch re-activates the bar and resets the name
                        // color to white rather than relying on the prefab defaults.
                        if (!partRow.transform.Find("ConditionBar").gameObject.activeSelf)
                        {
                            partRow.transform.Find("ConditionBar").gameObject.SetActive(true);
                        }
                        partRow.Find("PartName").GetComponent<Text>().color = Color.white;
                        partRow.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(condition);
                        conditionImage.fillAmount = condition;
                        conditionImage.color = Helper.ConditionToColor(condition);
                        // A non-zero quality shows as a plus tag colored by QualityToColor, so
                        // quality 2 reads "+2". Quality 0 hides the tag.
                        if (partScript.GetQuality() != 0)
                        {
                            partRow.transform.Find("Quality").GetComponent<Text>().text = "+" + partScript.GetQuality();
                            partRow.transform.Find("Quality").GetComponent<Text>().color = Helper.QualityToColor(partScript.GetQuality());
                            partRow.transform.Find("Quality").gameObject.SetActive(true);
                        }
                        else
                        {
                            partRow.Find("Quality").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Unexamined parts show "?" with a full grey bar, so an unknown condition
                        // looks different from a measured one.
                        if (!partRow.transform.Find("ConditionBar").gameObject.activeSelf)
                        {
                            partRow.transform.Find("ConditionBar").gameObject.SetActive(true);
                        }
                        partRow.Find("PartName").GetComponent<Text>().color = Color.white;
                        partRow.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = "?";
                        conditionImage.fillAmount = 1f;
                        conditionImage.color = Color.gray;
                        partRow.Find("Quality").gameObject.SetActive(false);
                    }
                    rowIndex++;
                }
            }
            // Body parts come from GetCarParts ordered by condition, ascending. The Where calls
            // keep that order, so mounted parts stay worst first and unmounted ones move to the
            // end.
            List<carPart> carParts = carLoader.GetCarParts();
            carParts = Enumerable.ToList<carPart>(Enumerable.OrderBy<carPart, float>(carParts, p => p.condition));
            List<carPart> unmountedCarParts = Enumerable.ToList<carPart>(Enumerable.Where<carPart>(carParts, p => p.unmounted));
            carParts = Enumerable.ToList<carPart>(Enumerable.Where<carPart>(carParts, p => !p.unmounted));
            carParts.AddRange(unmountedCarParts);
            foreach (carPart carPart in carParts)
            {
                // Entries without a handle object have nothing to show. They are skipped without
                // using a row.
                if (carPart.handle == null)
                {
                    continue;
                }
                string partId = string.Empty;
                // The handle name decides the display ID. Seats, benches and the steering wheel
                // take it from their InteractiveObject and are skipped without one. License plates
                // are skipped when the handle has no child. body and details never get a row.
                // Everything else uses carToLoad, a dash and the tuned part ID.
                switch (carPart.handle.name)
                {
                    case "bench":
                    case "benchFront":
                    case "seatLeft":
                    case "seatRight":
                    case "steeringWheel":
                        if (carPart.handle.GetComponent<InteractiveObject>() == null)
                        {
                            continue;
                        }
                        partId = carPart.handle.GetComponent<InteractiveObject>().GetID();
                        break;
                    case "license_plate_front":
                    case "license_plate_rear":
                        if (carPart.handle.transform.childCount == 0)
                        {
                            continue;
                        }
                        partId = carLoader.carToLoad + "-" + carPart.GetIDWithTuned();
                        break;
                    case "body":
                    case "details":
                        continue;
                    default:
                        partId = carLoader.carToLoad + "-" + carPart.GetIDWithTuned();
                        break;
                }
                Transform bodyPartRow;
                if (content.childCount <= rowIndex)
                {
                    bodyPartRow = (UnityEngine.Object.Instantiate(partBarPrefab, content) as GameObject).transform;
                }
                else
                {
                    bodyPartRow = content.GetChild(rowIndex);
                }
                if (!bodyPartRow.gameObject.activeSelf)
                {
                    bodyPartRow.gameObject.SetActive(true);
                }
                bodyPartRow.Find("PartName").GetComponent<Text>().text = GameInventory.Get().GetBodyLocalizedName(partId);
                Image bodyConditionImage = bodyPartRow.Find("ConditionBar/ImageCondition").GetComponent<Image>();
                // Unmounted body parts hide the bar and grey out the name. Mounted ones show the
                // rounded percentage, so condition 0.876 becomes 88%.
                if (carPart.unmounted)
                {
                    bodyPartRow.transform.Find("ConditionBar").gameObject.SetActive(false);
                    bodyPartRow.Find("PartName").GetComponent<Text>().color = Color.grey;
                }
                else
                {
                    if (!bodyPartRow.transform.Find("ConditionBar").gameObject.activeSelf)
                    {
                        bodyPartRow.transform.Find("ConditionBar").gameObject.SetActive(true);
                    }
                    bodyPartRow.Find("PartName").GetComponent<Text>().color = Color.white;
                    bodyPartRow.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Math.Round((double)(carPart.condition * 100f)).ToString() + "%";
                    bodyConditionImage.fillAmount = carPart.condition;
                    bodyConditionImage.color = Helper.ConditionToColor(carPart.condition);
                }
                // Unlike mechanical rows, the quality tag here is set for mounted and unmounted
                // parts alike.
                if (carPart.quality != 0)
                {
                    bodyPartRow.transform.Find("Quality").GetComponent<Text>().text = "+" + carPart.quality;
                    bodyPartRow.transform.Find("Quality").GetComponent<Text>().color = Helper.QualityToColor(carPart.quality);
                    bodyPartRow.transform.Find("Quality").gameObject.SetActive(true);
                }
                else
                {
                    bodyPartRow.Find("Quality").gameObject.SetActive(false);
                }
                rowIndex++;
            }
            // Hides pooled rows beyond the last one written. With 30 children and 24 rows filled,
            // children 24 to 29 are deactivated.
            for (int j = rowIndex; j < content.childCount; j++)
            {
                content.GetChild(j).gameObject.SetActive(false);
            }
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("BuyCarRow");
        if (windowType == WindowType.CarBuy)
        {
            // The buy price is the car price times the negotiation modifier, floored. 12000 with
            // 0.85 gives 10200. UpdateCarValue still receives the unscaled price.
            int carPrice = carLoader.GetCarPrice();
            int buyPrice = (int)Mathf.Floor((float)carPrice * carLoader.GetNegotationPriceMod());
            this.UpdateCarValue(carPrice);
            subMenu.Find("ValuePrice").GetComponent<Text>().text = buyPrice.ToString() + " " + Localization.Instance.Get("GUI_Waluta");
            subMenu.Find("ValueNegotiateChance").GetComponent<Text>().text = "30%";
            // The negotiation widgets are hidden, leaving the price and the buy button visible in
            // this row.
            subMenu.Find("BG1").gameObject.SetActive(false);
            subMenu.Find("NegotiateChance").gameObject.SetActive(false);
            subMenu.Find("ValueNegotiateChance").gameObject.SetActive(false);
            subMenu.Find("NegotiateButton").gameObject.SetActive(false);
            Debug.LogWarning(string.Concat(new object[]
            {
                "TODO Get negotation chance from upgrades: ",
                carPrice,
                "*",
                carLoader.GetNegotationPriceMod()
            }));
            // Runs only after the player confirms. It hides this window, hands the loader to the
            // location ask window and shows it, then takes the money and saves global data.
            // Finally it records the current time as the profile's save date and shows a save
            // popup. Money leaves the player's balance only here.
            Action onOk = delegate
            {
                Get().Hide("CarInfo");
                this.SetCarLoaderOnCarLocationAskWindow(carLoader);
                Get().Show("CarLocationAskWindow");
                GlobalData.AddPlayerMoney(-buyPrice);
                GlobalData.Save();
                string saveDateForCurrentProfile = string.Format("{0:yyyy-MM-dd H:mm:ss}", DateTime.Now);
                ProfileManager.Get().SetSaveDateForCurrentProfile(saveDateForCurrentProfile);
                Get().ShowPopup(Localization.Instance.Get("PopUp_SaveGame"), "M_SAVECOMPLETE", PopupType.Normal);
            };
            // Payload for the confirmation window: the action to run, the full display name and
            // the buy price.
            NewHash onYesHash = new NewHash(new object[]
            {
                "WindowType",
                "CarBuy",
                "Type",
                "RunAction",
                "Action",
                onOk,
                "CarName",
                carName + carExtension,
                "Price",
                buyPrice
            });
            // The buy button first checks that the player has enough money. It then checks that
            // the garage has a free place or the parking is not full. Only then does it ask for
            // confirmation. Otherwise an info window is shown; the garage message is formatted
            // with MaxCarsAmountInGarage.
            Action onClickAction = delegate
            {
                if (GlobalData.GetPlayerMoney() >= buyPrice)
                {
                    if (CarPlaceManager.GetAmountOfFreePlacesInGarage() > 0 || !CarPlaceManager.ParkingIsFull())
                    {
                        Get().ShowAskWindow(onYesHash);
                    }
                    else
                    {
                        Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
                    }
                }
                else
                {
                    Get().ShowInfoWindow("GUI_BrakKasy");
                }
            };
            NewHash onClickHash = new NewHash(new object[]
            {
                "WindowType",
                "CarBuy",
                "Type",
                "RunAction",
                "Action",
                onClickAction
            });
            subMenu.Find("BuyButton").GetComponent<ButtonAction>().Set(onClickHash);
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("SellCarRow");
        if (windowType == WindowType.Default)
        {
            // The condition average is clamped to 0..1. Parts 0.8 and body 0.6 give 0.7. The
            // restoration bonus from CarHelper is truncated to int and added to the price, so
            // 20000 plus a 3000 bonus sells for 23000. The row shows the bonus and the base price
            // separately.
            int carPrice2 = carLoader.GetCarPrice();
            float globalCondition = (partsCon + bodyCon) * 0.5f;
            globalCondition = Mathf.Clamp01(globalCondition);
            int restorationBonus = (int)CarHelper.GetRestorationMod(globalCondition, (float)carPrice2, carLoader.GetMileage(), carLoader.carFrom);
            int sellPrice = carPrice2 + restorationBonus;
            subMenu.Find("ValueRestorationBonus").GetComponent<Text>().text = Helper.MoneyToString(restorationBonus);
            subMenu.Find("ValuePrice").GetComponent<Text>().text = Helper.MoneyToString(carPrice2);
            // On confirmation SellCar starts with the combined price and the sold-car stat goes
            // up. The top-condition stat rises only when the average is exactly 1.
            Action onOk2 = delegate
            {
                Debug.Log("Start sprzedawania auta");
                base.StartCoroutine(this.SellCar(carLoader, sellPrice));
                AchievementSystem.Get().IncrementStat(AchievementSystem.Stats.CarSold, 1);
                if (globalCondition == 1f)
                {
                    AchievementSystem.Get().IncrementStat(AchievementSystem.Stats.CarSoldOnTop, 1);
                }
            };
            NewHash onYesHash2 = new NewHash(new object[]
            {
                "WindowType",
                "CarInfo",
                "Type",
                "RunAction",
                "Action",
                onOk2,
                "CarName",
                carName + carExtension,
                "Price",
                sellPrice
            });
            // The sell button always asks for confirmation first. No money or space checks are
            // made on this path.
            Action onClickAction2 = delegate
            {
                Get().ShowAskWindow(onYesHash2);
            };
            NewHash onClickHash2 = new NewHash(new object[]
            {
                "WindowType",
                "CarInfo",
                "Type",
                "RunAction",
                "Action",
                onClickAction2
            });
            subMenu.Find("SellButton").GetComponent<ButtonAction>().Set(onClickHash2);
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("MoveCarRow");
        if (windowType == WindowType.CarParking)
        {
            // Parked cars get no test drive button. The move button sends a MoveCarToGarage
            // request carrying this loader, and the row shows the car price.
            subMenu.Find("TestDriveButton").gameObject.SetActive(false);
            NewHash onClickHash3 = new NewHash(new object[]
            {
                "WindowType",
                "CarInfo",
                "Type",
                "MoveCarToGarage",
                "CarLoader",
                carLoader
            });
            subMenu.Find("MoveToGarageButton").GetComponent<ButtonAction>().Set(onClickHash3);
            int carPrice3 = carLoader.GetCarPrice();
            subMenu.Find("ValuePrice").GetComponent<Text>().text = Helper.MoneyToString(carPrice3);
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("JobAdditional");
        if (windowType == WindowType.CheckOrder)
        {
            // The order's job is found through the loader's place ID. The bonus label shows the
            // experience bonus when it is set, otherwise the money bonus, otherwise nothing.
            int carLoaderId = CarLoaderPlaces.Get().GetCarLoaderId(carLoader);
            Job jobForCarLoader = OrderGenerator.Get().GetJobForCarLoader(carLoaderId);
            if (jobForCarLoader.BonusToExp)
            {
                subMenu.transform.Find("BonusTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_Bonus_To_Exp");
            }
            else if (jobForCarLoader.BonusToMoney)
            {
                subMenu.transform.Find("BonusTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_Bonus_To_Money");
            }
            else
            {
                subMenu.transform.Find("BonusTypeValue").GetComponent<Text>().text = string.Empty;
            }
            if (jobForCarLoader.IsMission)
            {
                subMenu.transform.Find("OrderTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_MissionOrder");
            }
            else
            {
                subMenu.transform.Find("OrderTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_NormalOrder");
            }
            // The minimum condition bar shows the job's globalCondition. The same value is the
            // threshold below for counting a part as repaired. 0.65 is shown as "65 %".
            subMenu.transform.Find("MinConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Math.Round((double)(jobForCarLoader.globalCondition * 100f)).ToString() + " %";
            subMenu.transform.Find("MinConditionBar/ImageCondition").GetComponent<Image>().fillAmount = jobForCarLoader.globalCondition;
            subMenu.transform.Find("MinConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(jobForCarLoader.globalCondition);
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else if (subMenu.gameObject.activeSelf)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenu = menu.Find("OrderList");
        if (windowType == WindowType.CheckOrder)
        {
            // This is the coroutine's only wait. Old task rows are cleared before new ones are
            // instantiated, so tasks from a previous order do not remain in the list.
            yield return base.StartCoroutine(this.cleanElement("CarInfo/OrderList/TasksList/LayoutGroup"));
            int currentCarLoaderID = CarLoaderPlaces.Get().GetCarLoaderId(carLoader);
            Job currentJob = OrderGenerator.Get().GetJobForCarLoader(currentCarLoaderID);
            // These are running totals for the whole order. Spendprice is the amount shown as
            // spent and counted into the payout. SpendpriceWithDifficultMod is the base for both
            // bonuses. ii indexes the per-task arrays.
            int ii = 0;
            int currentOrderSpendprice = 0;
            int currentOrderSpendpriceWithDifficultMod = 0;
            int currentOrderTaskbonusprice = 0;
            int currentOrderJobbonusprice = 0;
            int currentOrderIncomeprice = 0;
            bool currentOrderJobeDone = true;
            int currentOrderJobXP = 0;
            PartScript[] parts = carLoader.GetRoot().GetComponentsInChildren<PartScript>();
            foreach (JobPart jobPart in currentJob.jobParts)
            {
                bool taskDone = true;
                // The done, found and name arrays are rebuilt with one slot per listed part on
                // every call, so they reflect the car as it is now.
                jobPart._partdone = new bool[jobPart.partList.Count];
                jobPart._partfound = new bool[jobPart.partList.Count];
                jobPart._name = new string[jobPart.partList.Count];
                ii = 0;
                // Non-body parts are matched by their GameObject path below the car root.
                if (jobPart.type != "Body")
                {
                    foreach (string partNo in jobPart.partList)
                    {
                        PartScript partScript = Enumerable.ToList<PartScript>(parts).Find(x => x.GetGameObjectPathWithoutRoot() == partNo);
                        // A listed part that is not on the car counts as done and found, so it
                        // never blocks its task.
                        if (partScript == null)
                        {
                            Debug.LogWarning("Nie znaleziono czesci " + partNo);
                            jobPart._partdone[ii] = true;
                            jobPart._partfound[ii] = true;
                            ii++;
                        }
                        else
                        {
                            jobPart._name[ii] = GameInventory.Get().GetItemProperty(partScript.GetID()).LocalizedName;
                            // A part is done when IsRepaired passes at the job's condition
                            // threshold. Its price adds to spend, and its price times the item
                            // difficulty modifier adds to the bonus base.
                            if (partScript.IsRepaired(currentJob.globalCondition))
                            {
                                jobPart._partdone[ii] = true;
                                int partPrice = carLoader.GetPartPrice(partScript);
                                currentOrderSpendprice += partPrice;
                                currentOrderSpendpriceWithDifficultMod += (int)((float)partPrice * GameInventory.Get().GetItemDifficultMod(partScript.GetID()));
                                float itemDifficultMod = GameInventory.Get().GetItemDifficultMod(partScript.GetID());
                                // XP per repaired part depends on the difficulty modifier: 0.5
                                // gives 1, 1 gives 2, 1.5 gives 5, and any other value gives none.
                                if (itemDifficultMod == 0.5f)
                                {
                                    currentOrderJobXP++;
                                }
                                else if (itemDifficultMod == 1f)
                                {
                                    currentOrderJobXP += 2;
                                }
                                else if (itemDifficultMod == 1.5f)
                                {
                                    currentOrderJobXP += 5;
                                }
                            }
                            else
                            {
                                jobPart._partdone[ii] = false;
                                taskDone = false;
                            }
                            // Found only reflects whether the part has been examined, independent
                            // of whether it is done.
                            if (partScript.IsExamined())
                            {
                                jobPart._partfound[ii] = true;
                            }
                            else
                            {
                                jobPart._partfound[ii] = false;
                            }
                            ii++;
                        }
                    }
                }
                // Oil tasks add one extra entry to all three arrays. It is done when the oil level
                // is above 0.65 and its condition above 0.7, and then adds 50 to both totals and 2
                // XP.
                if (jobPart.type == "Engine" && jobPart.subtype == "Oil")
                {
                    Array.Resize<string>(ref jobPart._name, jobPart._name.Length + 1);
                    Array.Resize<bool>(ref jobPart._partdone, jobPart._partdone.Length + 1);
                    Array.Resize<bool>(ref jobPart._partfound, jobPart._partfound.Length + 1);
                    jobPart._partfound[ii] = true;
                    jobPart._name[ii] = Localization.Instance.Get("OD_Engine_Oil_OnList");
                    if ((double)carLoader.GetOilLevel() > 0.65 && (double)carLoader.GetOilCondition() > 0.7)
                    {
                        jobPart._partdone[ii] = true;
                        currentOrderSpendprice += 50;
                        currentOrderSpendpriceWithDifficultMod += 50;
                        currentOrderJobXP += 2;
                    }
                    else
                    {
                        jobPart._partdone[ii] = false;
                        taskDone = false;
                    }
                }
                // General body tasks look parts up by ID on the loader. Front benches and benches
                // always count as done and found. Other panels are done only when mounted, at full
                // condition and the default part. They then add the item price times condition to
                // both totals and 1 XP.
                if (jobPart.type == "Body" && jobPart.subtype == "General")
                {
                    foreach (string partID in jobPart.partList)
                    {
                        carPart carPart = carLoader.GetCarPart(partID);
                        // Entries without a handle still advance ii. Their slots keep the array
                        // defaults of false and null.
                        if (carPart.handle == null)
                        {
                            Debug.Log("Skip:" + carPart.name);
                            ii++;
                        }
                        else
                        {
                            if (carPart.handle.name == "benchFront" || carPart.handle.name == "bench")
                            {
                                jobPart._partdone[ii] = true;
                                jobPart._partfound[ii] = true;
                                ii++;
                            }
                            else
                            {
                                jobPart._partfound[ii] = true;
                                jobPart._name[ii] = GameInventory.Get().GetBodyLocalizedName(carLoader.carToLoad + "-" + carLoader.GetDefaultName(carPart.name));
                                if (!carPart.unmounted && carPart.condition >= 1f && carLoader.IsDefault(carPart.name))
                                {
                                    jobPart._partdone[ii] = true;
                                    int bodyPartPrice = (int)((float)GameInventory.Get().GetItemProperty(carLoader.carToLoad + "-" + carPart.name).Price * carPart.condition);
                                    currentOrderSpendprice += bodyPartPrice;
                                    currentOrderSpendpriceWithDifficultMod += bodyPartPrice;
                                    currentOrderJobXP++;
                                }
                                else
                                {
                                    jobPart._partdone[ii] = false;
                                    taskDone = false;
                                }
                                ii++;
                            }
                        }
                    }
                }
                // Original paint tasks add one entry. It is done when the car is in its factory
                // color, and then adds 1000 to both totals and 10 XP.
                if (jobPart.type == "Body" && jobPart.subtype == "PaintOriginal")
                {
                    Array.Resize<string>(ref jobPart._name, jobPart._name.Length + 1);
                    Array.Resize<bool>(ref jobPart._partdone, jobPart._partdone.Length + 1);
                    Array.Resize<bool>(ref jobPart._partfound, jobPart._partfound.Length + 1);
                    jobPart._partfound[ii] = true;
                    jobPart._name[ii] = Localization.Instance.Get("OD_Body_PaintOriginal_OnList");
                    if (carLoader.CarIsInFactoryColor())
                    {
                        jobPart._partdone[ii] = true;
                        currentOrderSpendprice += 1000;
                        currentOrderSpendpriceWithDifficultMod += 1000;
                        currentOrderJobXP += 10;
                    }
                    else
                    {
                        jobPart._partdone[ii] = false;
                        taskDone = false;
                    }
                }
                // Each finished task adds half of the bonus base accumulated so far, plus a
                // quarter more for BonusToMoney jobs. On Expert the whole running task bonus is
                // then halved. At normal difficulty, a first done task with base 1000 gives 500. A
                // second done task that raises the base to 1600 adds 800, for 1300. Any unfinished
                // task marks the whole job as not done.
                jobPart._done = taskDone;
                if (taskDone)
                {
                    currentOrderTaskbonusprice += (int)((float)currentOrderSpendpriceWithDifficultMod * 0.5f);
                    if (currentJob.BonusToMoney)
                    {
                        currentOrderTaskbonusprice += (int)((float)currentOrderSpendpriceWithDifficultMod * 0.25f);
                    }
                    if (Singleton<DifficultyManager>.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
                    {
                        currentOrderTaskbonusprice = (int)((float)currentOrderTaskbonusprice * 0.5f);
                    }
                }
                else
                {
                    currentOrderJobeDone = false;
                }
            }
            // When every task is done, the job bonus is half the bonus base and 100 XP is added.
            // On Expert that bonus grows by half, so a base of 2000 gives 1000 normally and 1500
            // on Expert.
            if (currentOrderJobeDone)
            {
                currentOrderJobbonusprice = (int)((float)currentOrderSpendpriceWithDifficultMod * 0.5f);
                currentOrderJobXP += 100;
                if (Singleton<DifficultyManager>.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
                {
                    currentOrderJobbonusprice = (int)((float)currentOrderJobbonusprice * 1.5f);
                }
            }
            // The payout is spend plus both bonuses, scaled by the bigger_income upgrade value and
            // truncated. 2000 + 1000 + 1000 with a value of 1.1 gives 4400.
            currentOrderIncomeprice = currentOrderSpendprice + currentOrderTaskbonusprice + currentOrderJobbonusprice;
            currentOrderIncomeprice = (int)((float)currentOrderIncomeprice * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("bigger_income"));
            // Experience-bonus jobs get a quarter more XP, truncated, so 122 becomes 152.
            if (currentJob.BonusToExp)
            {
                currentOrderJobXP = (int)((float)currentOrderJobXP * 1.25f);
            }
            ii = 0;
            GameObject task = Resources.Load("UI/TaskResizable") as GameObject;
            foreach (JobPart jobPart2 in currentJob.jobParts)
            {
                // One TaskResizable row is made per job part, labelled from its description key.
                // An orange easy-mode suffix is added when easyMode is set.
                GameObject singleTask = UnityEngine.Object.Instantiate<GameObject>(task, subMenu.Find("TasksList/LayoutGroup"));
                singleTask.transform.Find("TaskName").GetComponent<Text>().text = Localization.Instance.Get(jobPart2.desc);
                if (jobPart2.easyMode)
                {
                    Text taskNameText = singleTask.transform.Find("TaskName").GetComponent<Text>();
                    taskNameText.text = taskNameText.text + "<color=#FFA000FF> " + Localization.Instance.Get("OD_EasyMode_Repair") + "</color>";
                }
                // The first task's parts are shown at once, before any click.
                if (ii == 0)
                {
                    this.UpdateTaskParts(currentJob, ii);
                }
                // The click finds the task's index with Array.IndexOf on the captured jobPart2
                // rather than using ii. ii has moved past the last task by the time any click
                // happens.
                Action onClickAction3 = delegate
                {
                    Get().UpdateTaskParts(currentJob, Array.IndexOf<JobPart>(currentJob.jobParts, jobPart2));
                };
                NewHash onClickHash4 = new NewHash(new object[]
                {
                    "WindowType",
                    "MenuCheckOrder",
                    "Type",
                    "RunAction",
                    "Action",
                    onClickAction3
                });
                singleTask.GetComponent<ButtonAction>().Set(onClickHash4);
                // Selecting an element walks four parents up to the CarInfoWindow and selects that
                // category there. This relies on the task row sitting at exactly that depth.
                singleTask.GetComponent<TaskBehaviour>().OnElementSelect = delegate (int i)
                {
                    singleTask.transform.parent.parent.parent.parent.GetComponent<CarInfoWindow>().SelectCategory(i);
                };
                ii++;
            }
            // In console mode the list manager is given every UIElement in the new task rows and
            // is enabled for navigation.
            if (GameSettings.ConsoleMode)
            {
                UIListManager listManager = subMenu.Find("TasksList/LayoutGroup").GetComponent<UIListManager>();
                listManager.SetElements(Enumerable.ToList<UIElement>(subMenu.Find("TasksList/LayoutGroup").GetComponentsInChildren<UIElement>()), true);
                listManager.enabled = true;
                listManager.SetEnabled(true);
            }
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
            subMenu = menu.Find("FinishOrderRow");
            // The finish row shows the spent money, task bonus, job bonus and payout computed
            // above.
            subMenu.Find("ValueMoneySpent").GetComponent<Text>().text = Helper.MoneyToString(currentOrderSpendprice);
            subMenu.Find("ValueTaskBonus").GetComponent<Text>().text = Helper.MoneyToString(currentOrderTaskbonusprice);
            subMenu.Find("ValueJobBonus").GetComponent<Text>().text = Helper.MoneyToString(currentOrderJobbonusprice);
            subMenu.Find("ValuePayout").GetComponent<Text>().text = Helper.MoneyToString(currentOrderIncomeprice);
            subMenu.gameObject.SetActive(true);
            // Confirming starts EndJob with the payout, whether every task is done, and the XP
            // total.
            Action onOk3 = delegate
            {
                Debug.Log("Start end job");
                base.StartCoroutine(this.EndJob(currentJob, carLoader, currentOrderIncomeprice, currentOrderJobeDone, currentOrderJobXP));
            };
            NewHash onYesHash3 = new NewHash(new object[]
            {
                "WindowType",
                "AskFinishOrder",
                "Type",
                "RunAction",
                "Action",
                onOk3
            });
            Action action = delegate
            {
                Get().ShowAskWindow(onYesHash3);
            };
            NewHash onClickHash5 = new NewHash(new object[]
            {
                "WindowType",
                "AskFinishOrder",
                "Type",
                "RunAction",
                "Action",
                action
            });
            // The button is made interactable first, so a disabled state left by an earlier
            // mission order does not carry over.
            subMenu.Find("FinishOrderButton").GetComponent<ButtonAction>().interactable = true;
            subMenu.Find("FinishOrderButton").GetComponent<Button>().interactable = true;
            // A complete job runs the finishing action straight from the button. An incomplete one
            // first shows the finish-order ask window.
            subMenu.Find("FinishOrderButton").GetComponent<ButtonAction>().Set((!currentOrderJobeDone) ? onClickHash5 : onYesHash3);
            // A mission order with any unfinished task gets its finish button disabled on both the
            // ButtonAction and the Button.
            if (currentJob.IsMission)
            {
                foreach (JobPart jobPart3 in currentJob.jobParts)
                {
                    if (!jobPart3._done)
                    {
                        subMenu.Find("FinishOrderButton").GetComponent<ButtonAction>().interactable = false;
                        subMenu.Find("FinishOrderButton").GetComponent<Button>().interactable = false;
                        break;
                    }
                }
            }
            if (!subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(true);
            }
        }
        else
        {
            // Other window types hide both order sections.
            subMenu = menu.Find("FinishOrderRow");
            if (subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(false);
            }
            subMenu = menu.Find("OrderList");
            if (subMenu.gameObject.activeSelf)
            {
                subMenu.gameObject.SetActive(false);
            }
        }
        // Cancels any tween still running on the menu, then fades the canvas group to full alpha
        // over 0.2 seconds. Input and raycasts are enabled only once the fade completes.
        LeanTween.cancel(menu.gameObject);
        LeanTween.alphaCanvas(menu.GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate
        {
            menu.GetComponent<CanvasGroup>().interactable = true;
            menu.GetComponent<CanvasGroup>().blocksRaycasts = true;
            // Turning the task list's layout group off and on again makes it lay out the rows
            // created above once more.
            menu.Find("OrderList/TasksList/LayoutGroup").GetComponent<VerticalLayoutGroup>().enabled = false;
            menu.Find("OrderList/TasksList/LayoutGroup").GetComponent<VerticalLayoutGroup>().enabled = true;
        });
        // The CarInfo window is marked active only after every section has been set.
        this.SetWindowActive(UIWindows.CarInfo, true);
    }
}
