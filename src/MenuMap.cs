/*
 * Runs a world-map menu in which each location marker holds an action for travel or for opening a
 * menu. Show activates the panel and calls Prepare, which rebuilds each marker's ButtonAction hash
 * and its enabled state from UpgradeSystem checks. Show then fades in the "Map" CanvasGroup, and
 * only when the fade ends does it set isEnabled and raise OnActiveStateChanged; Hide reverses
 * these steps and restores the previous game mode. In console mode a UIStringSelector lists the
 * active mapOptions, its OnValueChange keeps SelectedItem and the marker highlight in step, and
 * Update turns a submit press into a ButtonAccept call for the matching option. AddShedToMap
 * reveals shed markers apart from Prepare and records them in GlobalData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuMap : MonoBehaviour
{
    [SerializeField]
    Transform junkyard;
    [SerializeField]
    Transform parking;
    [SerializeField]
    Transform carSalon;
    [SerializeField]
    Transform raceTrack;
    [SerializeField]
    Transform testTrack;
    [SerializeField]
    Transform carAuctions;
    [SerializeField]
    Transform funTruck;
    [SerializeField]
    Transform offroadTruck;
    [SerializeField]
    Transform speedTestTrack;
    [SerializeField]
    Transform customTrack;
    [SerializeField]
    Transform[] sheds;
    [Header("XBOX")]
    [SerializeField]
    Transform[] mapOptions;
    /// <summary>
    /// Awake overwrites this and uiListManager with lookups under Content, so the values assigned
    /// in the inspector are replaced.
    /// </summary>
    [SerializeField]
    UIStringSelector uiStringSelectior;
    [SerializeField]
    UIListManager uiListManager;

    /// <summary>
    /// Selector index of the highlighted option, counted among active mapOptions only.
    /// OnValueChange keeps it in step with the selector, and Prepare resets it to 0.
    /// </summary>
    int SelectedItem;
    /// <summary>
    /// True only from the end of the fade-in until Hide begins. Update ignores submit while it is
    /// false, and IsActive reports it.
    /// </summary>
    bool isEnabled;

    /// <summary>
    /// Show's fade completion and Hide both invoke this without a null check, so a handler must be
    /// attached before either of them runs.
    /// </summary>
    public System.Action<UIWindows, bool> OnActiveStateChanged;

    private void OnDestroy()
    {
        // Stops any LeanTween tweens whose target is this GameObject when it is destroyed.
        LeanTween.cancel(gameObject);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        Prepare();

        // Cancelling first stops a running fade-out, whose completion would otherwise deactivate
        // the panel just after it has been shown. The fade-in then starts from the current alpha,
        // not from zero.
        LeanTween.cancel(transform.Find("Map").gameObject);
        LeanTween.alphaCanvas(transform.Find("Map").GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((x) =>
          {
              // Interaction is turned on only once the panel is fully opaque, so input during the
              // 0.2 s fade never reaches the map.
              transform.Find("Map").GetComponent<CanvasGroup>().interactable = true;
              transform.Find("Map").GetComponent<CanvasGroup>().blocksRaycasts = true;
              isEnabled = true;
              OnActiveStateChanged(UIWindows.Map, true);
          });
        // Switches to UI mode. Hide restores whatever GetPreviousMode returns, so Show and Hide
        // are meant to be called in pairs.
        GameMode.Get().SetCurrentMode(gameMode.UI);

        if (GameSettings.ConsoleMode)
        {
            UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuMap);
        }
    }

    public void Hide()
    {
        // Cancelling a fade-in that is still running keeps its completion from turning interaction
        // and isEnabled back on after the map has been hidden.
        LeanTween.cancel(transform.Find("Map").gameObject);

        // Input state is dropped at once, before the fade-out starts, so nothing on the fading
        // panel accepts input.
        isEnabled = false;
        OnActiveStateChanged(UIWindows.Map, false);
        transform.Find("Map").GetComponent<CanvasGroup>().interactable = false;
        transform.Find("Map").GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Turns off console list navigation. Outside console mode, EnableMovemen returns at once.
        EnableMovemen(false);

        LeanTween.alphaCanvas(transform.Find("Map").GetComponent<CanvasGroup>(), 0f, 0.2f).setOnComplete((x) =>
          {
              // Deactivation waits until the fade-out finishes. If Show runs during the fade, it
              // cancels this callback and the panel stays active.
              gameObject.SetActive(false);
          });
        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
    }

    public bool IsActive()
    {
        return isEnabled;
    }

    void Awake()
    {
        // Content must carry a UIListManager and Content/Selector a UIStringSelector, or later
        // uses of these fields fail.
        uiStringSelectior = transform.Find("Content/Selector").GetComponent<UIStringSelector>();
        uiListManager = transform.Find("Content").GetComponent<UIListManager>();
    }

    void Update()
    {
        if (!GameSettings.ConsoleMode)
        {
            return;
        }

        // While an ask window is open the submit belongs to that window, so the map does not also
        // fire a travel action; during the fades isEnabled is off and the submit is ignored.
        if (isEnabled && Singleton<InputManager>.Instance.UISubmitButtonDown())
        {
            if (!UIManager.Get().IsActive("Ask") && !UIManager.Get().IsActive("CarSelectAskWindow"))
            {
                // Walks mapOptions counting only active entries to find the one at SelectedItem,
                // the same order Prepare used to fill the selector. Example: with activity [on,
                // off, on, on] and SelectedItem 2, index reaches 2 at i = 3. A button that is not
                // interactable ends the search without any action.
                int index = 0;
                for (int i = 0; i < mapOptions.Length; i++)
                {
                    if (!mapOptions[i].gameObject.activeSelf)
                    {
                        continue;
                    }

                    if (index == SelectedItem)
                    {
                        if (!mapOptions[i].GetComponent<Button>().interactable)
                        {
                            break;
                        }

                        GameManager.Get().ButtonAccept(mapOptions[i].GetComponent<ButtonAction>().hash);
                        break;
                    }
                    index++;
                }
            }
        }

        // Selector changes are blocked while either ask window is open, so input meant for that
        // window does not move the map highlight. They are allowed again once both are closed.
        if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("CarSelectAskWindow"))
        {
            uiStringSelectior.CanChangeOptions = false;
        }
        else
        {
            uiStringSelectior.CanChangeOptions = true;
        }



    }

    public void Prepare()
    {
        if (GameSettings.ConsoleMode)
        {
            // Each Prepare rebuilds the option list from the currently active mapOptions in array
            // order, using each LocationName's localization key, and resets the selector to index
            // 0.
            uiStringSelectior.options = new List<string>();
            uiStringSelectior.index = 0;
            for (int i = 0; i < mapOptions.Length; i++)
            {
                if (mapOptions[i].gameObject.activeSelf)
                {
                    uiStringSelectior.options.Add(mapOptions[i].Find("LocationName").GetComponent<TextLocalize>().key);
                }
            }

            // Sets SelectedItem to the new selector index and highlights the active option at that
            // position among active entries, deselecting every other active one. Inactive options
            // are not touched.
            uiStringSelectior.OnValueChange = (index) =>
            {
                SelectedItem = (int)index;

                int j = 0;
                for (int i = 0; i < mapOptions.Length; i++)
                {
                    if (!mapOptions[i].gameObject.activeSelf)
                    {
                        continue;
                    }

                    if (j == index)
                    {
                        mapOptions[i].GetComponent<MapMarker>().SelectMarker();
                    }
                    else
                    {
                        mapOptions[i].GetComponent<MapMarker>().DeselectMarker();
                    }
                    j++;
                }

            };
            SelectedItem = 0;
            // Runs OnValueChange for index 0 at once, so the first active marker is highlighted as
            // soon as the map opens.
            uiStringSelectior.SetValueAndRunAction(0);
            EnableMovemen(true);
        }
        else
        {
            // Outside console mode, the selector's parent object is hidden and SelectedItem is
            // left unchanged.
            uiStringSelectior.transform.parent.gameObject.SetActive(false);
        }

        // Every destination below follows one pattern. If UpgradeSystem allows the scene, a
        // RunAction hash wrapping a closure is set on the marker's ButtonAction and the marker is
        // enabled. Otherwise the marker is disabled and keeps any hash it already had.
        if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Junkyard))
        {
            // Base cost times the cheaper_tow upgrade value, truncated by the int cast. For
            // example, 999 × 0.8 = 799.2 gives 799.
            int junkyardTravelPrice = (int)(GlobalData.Cost_TravelJunkyard * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));
            System.Action action = () =>
            {
                // Recomputed at press time, so an upgrade value that changed after Prepare is
                // used. The nested lambdas capture this same variable, so they see the new price.
                junkyardTravelPrice = (int)(GlobalData.Cost_TravelJunkyard * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));

                // Travel is refused only when both the garage and the parking are full, and the
                // message is filled in with GameSettings.MaxCarsAmountInGarage. Each early return
                // in these actions also calls IgnoreNextSubmit on the list manager.
                if (CarLoaderPlaces.Get().GarageIsFull() && CarPlaceManager.ParkingIsFull())
                {
                    UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
                    uiListManager.IgnoreNextSubmit();
                    return;
                }

                if (GameSettings.TravelHaveCost)
                {
                    // A balance exactly equal to the price passes. Only a lower balance shows the
                    // GUI_BrakKasy info window.
                    if (GlobalData.GetPlayerMoney() < junkyardTravelPrice)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                        uiListManager.IgnoreNextSubmit();
                        return;
                    }
                    else
                    {
                        // The confirmation window gets a RunAction hash whose closure sends the
                        // ChangeScene request with the price. The scene request is made only if
                        // that closure runs.
                        UIManager.Get().ShowAskWindow(new NewHash
                        {
                            { "WindowType", "MenuMapAskTravel" },
                            { "Type", "RunAction" },
                            { "Action", (System.Action)(() =>
                                {
                                    NewHash hash2 = new NewHash()
                                        {
                                            { "WindowType", "MenuMap" },
                                            { "Type", "ChangeScene" },
                                            { "NewScene", "Junkyard" },
                                            { "SceneType", SceneType.Junkyard },
                                            { "Price", junkyardTravelPrice },
                                        };
                                    GameManager.Get().ButtonAccept(hash2);
                                })
                            },
                            { "Price", junkyardTravelPrice }
                        });
                    }
                }
                else
                {
                    // When travel has no cost, the same MenuMapAskTravel hash goes straight to
                    // ButtonAccept. This skips the confirmation window, but the hash still carries
                    // the price.
                    GameManager.Get().ButtonAccept(new NewHash
                        {
                                { "WindowType", "MenuMapAskTravel" },
                                { "Type", "RunAction" },
                                { "Action", (System.Action)(() =>
                                {
                                    NewHash hash2 = new NewHash()
                                        {
                                            { "WindowType", "MenuMap" },
                                            { "Type", "ChangeScene" },
                                            { "NewScene", "Junkyard" },
                                            { "SceneType", SceneType.Junkyard },
                                            { "Price", junkyardTravelPrice },
                                        };
                                    GameManager.Get().ButtonAccept(hash2);
                                })
                                },
                                { "Price", junkyardTravelPrice }
                        });

                }
            };

            NewHash hash = new NewHash()
            {
                { "WindowType", "MenuMap"}, 
                { "Type", "RunAction" }, 
                { "Action", action }, 
                {"SceneType", SceneType.Junkyard }
            };

            junkyard.GetComponent<ButtonAction>().Set(hash);
            junkyard.GetComponent<MapMarker>().EnableMarker();
        }
        else
        {
            junkyard.GetComponent<MapMarker>().DisableMarker();
        }

        if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Parking))
        {
            System.Action action = () =>
            {
				// Parking changes no scene. The closure hides the Map window and shows
				// ParkingMenu, and its hash uses WindowType ParkingMenu with no SceneType.
				UIManager.Get().Hide("Map");
				UIManager.Get().Show("ParkingMenu");
            };
            
            NewHash hash = new NewHash(){{"WindowType", "ParkingMenu"}, {"Type", "RunAction"}, { "Action", action }};
            
            parking.GetComponent<ButtonAction>().Set(hash);
            parking.GetComponent<MapMarker>().EnableMarker();
        }
        else
        {
            parking.GetComponent<MapMarker>().DisableMarker();
        }

        if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Salon))
        {
            System.Action action = () =>
            {
                // The salon has no travel price, so the full garage and parking check is the only
                // gate before the ChangeScene request for Auto_salon.
                if (CarLoaderPlaces.Get().GarageIsFull() && CarPlaceManager.ParkingIsFull())
                {
                    UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
                    uiListManager.IgnoreNextSubmit();
                    return;
                }

                NewHash hash2 = new NewHash(){
                    { "WindowType", "MenuMap"}, 
                    { "Type", "ChangeScene" }, 
                    { "NewScene", "Auto_salon" }, 
                    { "SceneType", SceneType.Salon }
                };

                GameManager.Get().ButtonAccept(hash2);
            };

            NewHash hash = new NewHash()
            {
                { "WindowType", "MenuMap" }, 
                { "Type", "RunAction" }, 
                { "Action", action }, 
                { "SceneType", SceneType.Salon }
            };
            
            carSalon.GetComponent<ButtonAction>().Set(hash);
            carSalon.GetComponent<MapMarker>().EnableMarker();
        }
        else
        {
            carSalon.GetComponent<MapMarker>().DisableMarker();
        }

        {
            // The hash is built before the permission check but is set on the marker only when
            // RaceTrack is allowed.
            System.Action action = () =>
            {                
                // Only opens a car selection window named for this track. No scene change is
                // requested here.
                UIManager.Get().Show("CarSelectAskWindowRaceTrack");
            };

            NewHash hash = new NewHash()
                { 
                    { "WindowType", "MenuMap" }, 
                    { "Type", "RunAction" }, 
                    { "Action", action }, 
                    { "SceneType", SceneType.RaceTrack }
                };

            if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.RaceTrack))
            {
                raceTrack.GetComponent<ButtonAction>().Set(hash);
                raceTrack.GetComponent<MapMarker>().EnableMarker();
            }
            else
            {
                raceTrack.GetComponent<MapMarker>().DisableMarker();
            }
        }

        {
            System.Action action = () =>
            {                
                UIManager.Get().Show("CarSelectAskWindowFunTrack");                
            };

            // This hash also names Fun_track_1 as NewScene, although the action itself only opens
            // a car selection window.
            NewHash hash = new NewHash()
                { 
                { "WindowType", "MenuMap" }, 
                { "Type", "RunAction" }, 
                { "Action", action }, 
                    { "SceneType", SceneType.FunTrack },
                { "NewScene", "Fun_track_1" }
            };

            if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.RaceTrack))
            {
                funTruck.GetComponent<ButtonAction>().Set(hash);
                funTruck.GetComponent<MapMarker>().EnableMarker();
            }
            else
            {
                funTruck.GetComponent<MapMarker>().DisableMarker();
            }
        }

        {
            {
                // The offroad marker is given its hash and enabled on every Prepare without an
                // UpgradeSystem check. SteamScript.GetDLC(2) is tested only when the marker is
                // pressed, and if it fails a GUI_NoDLC message is shown, filled in with the
                // track's localized name.
                System.Action action = () =>
                {
                    if (!SteamScript.GetDLC(2))
                    {
                        UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_NoDLC"), Localization.Instance.Get("GUI_Map_OffroadTrack")));
                        uiListManager.IgnoreNextSubmit();
                        return;
                    }


                    UIManager.Get().Show("CarSelectAskWindowOffroadTrack");
                };

                NewHash hash = new NewHash()
                    { 
                        { "WindowType", "MenuMap" }, 
                        { "Type", "RunAction" }, 
                        { "Action", action }, 
                        { "SceneType", SceneType.FunTrack },
                        { "NewScene", "Offroad_track_1" }
                    };

                offroadTruck.GetComponent<ButtonAction>().Set(hash);
                offroadTruck.GetComponent<MapMarker>().EnableMarker();
            }
        }

        {
            {
                // Same structure as the offroad marker, but gated at press time by
                // SteamScript.GetDLC(4) and opening the speed track's car selection window.
                System.Action action = () =>
                {
                    if (!SteamScript.GetDLC(4))
                    {
                        UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_NoDLC"), Localization.Instance.Get("GUI_Map_SpeedTrack")));
                        uiListManager.IgnoreNextSubmit();
                        return;
                    }

                    UIManager.Get().Show("CarSelectAskWindowSpeedTrack");
                };

                NewHash hash = new NewHash()
                { 
                    { "WindowType", "MenuMap" }, 
                    { "Type", "RunAction" }, 
                    { "Action", action }, 
                    { "SceneType", SceneType.DragStrip },
                    { "NewScene", "Drag_strip_1" }
                };

                speedTestTrack.GetComponent<ButtonAction>().Set(hash);
                speedTestTrack.GetComponent<MapMarker>().EnableMarker();
            }
        }

        {
            // This is the window Update checks by name as "CarSelectAskWindow", so while it is
            // open, map submits and selector changes are suspended.
            System.Action action = () =>
            {                
                UIManager.Get().Show("CarSelectAskWindow");
            };

            NewHash hash = new NewHash()
                {
                    { "WindowType", "MenuMap" }, 
                    { "Type", "RunAction" }, 
                    { "Action", action }, 
                    { "SceneType", SceneType.TestTrack }
                };

            if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.TestTrack))
            {
                testTrack.GetComponent<ButtonAction>().Set(hash);
                testTrack.GetComponent<MapMarker>().EnableMarker();
            }
            else
            {
                testTrack.GetComponent<MapMarker>().DisableMarker();
            }
        }

        if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Auction))
        {
            // The price is taken once here and recomputed at press time. Unlike the junkyard, the
            // full-garage check runs first, which gives the same outcome because that check does
            // not use the price.
            int auctionTravelPrice = (int)(GlobalData.Cost_TravelAuction * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));
            System.Action action = () =>
            {
                if (CarLoaderPlaces.Get().GarageIsFull() && CarPlaceManager.ParkingIsFull())
                {
                    UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
                    uiListManager.IgnoreNextSubmit();
                    return;
                }

                auctionTravelPrice = (int)(GlobalData.Cost_TravelAuction * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));

                if (GameSettings.TravelHaveCost)
                {
                    if (GlobalData.GetPlayerMoney() < auctionTravelPrice)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                        uiListManager.IgnoreNextSubmit();
                        return;
                    }
                    else
                    {
                        UIManager.Get().ShowAskWindow(new NewHash
                            {
                                { "WindowType", "MenuMapAskTravel" },
                                { "Type", "RunAction" },
                                { "Action", (System.Action)(() =>
                                    {
                                        NewHash hash2 = new NewHash()
                                            {
                                                { "WindowType", "MenuMap" },
                                                { "Type", "ChangeScene" },
                                                { "NewScene", "Auction_room_2" },
                                                { "SceneType", SceneType.Auction },
                                                { "Price", auctionTravelPrice }
                                            };
                                        GameManager.Get().ButtonAccept(hash2);
                                    })
                                },
                            { "Price", auctionTravelPrice }
                        });
                    }
                }
                else
                {
                    GameManager.Get().ButtonAccept(new NewHash
                            {
                                { "WindowType", "MenuMapAskTravel" },
                                { "Type", "RunAction" },
                                { "Action", (System.Action)(() =>
                                    {
                                        NewHash hash2 = new NewHash()
                                            {
                                                { "WindowType", "MenuMap" },
                                                { "Type", "ChangeScene" },
                                                { "NewScene", "Auction_room_2" },
                                                { "SceneType", SceneType.Auction },
                                                { "Price", auctionTravelPrice }
                                            };
                                        GameManager.Get().ButtonAccept(hash2);
                                    })
                                },
                            { "Price", auctionTravelPrice }
                        });
                }
            };

                NewHash hash = new NewHash()
                {
                    { "WindowType", "MenuMap" }, 
                    { "Type", "RunAction" }, 
                    { "Action", action }, 
                    { "SceneType", SceneType.Auction }
                };

            carAuctions.GetComponent<ButtonAction>().Set(hash);
            carAuctions.GetComponent<MapMarker>().EnableMarker();
        }
        else
        {
            carAuctions.GetComponent<MapMarker>().DisableMarker();
        }

        {
            System.Action action = () =>
            {                
                UIManager.Get().Show("CarSelectAskWindowCustomTrack");
            };

            NewHash hash = new NewHash()
                {
                    { "WindowType", "MenuMap" }, 
                    { "Type", "RunAction" }, 
                    { "Action", action }, 
                    { "SceneType", SceneType.CustomTrack }
                };

            if (Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.CustomTrack))
            {
                customTrack.GetComponent<ButtonAction>().Set(hash);
                customTrack.GetComponent<MapMarker>().EnableMarker();
            }
            else
            {
                customTrack.GetComponent<MapMarker>().DisableMarker();
            }
        }
    }

    /// <summary>
    /// Reveals one shed marker and gives it a travel action. An index of -1 picks at random among
    /// the inactive sheds; Random.Range with int bounds excludes the upper bound, so with 3
    /// inactive sheds the pick is 0, 1 or 2. If no shed is inactive it returns without any change.
    /// Any other index is used directly, so it must lie within sheds, and a shed that is already
    /// active is simply reconfigured.
    /// </summary>
    public void AddShedToMap(int index)
    {
        Transform shedToShow;

        if (index == -1)
        {
            var disabledBarns = sheds.ToList().Where(x => !x.gameObject.activeSelf).ToList();

            Debug.Log("ADD new SHED disabledBarns:" + disabledBarns + " disabledBarns.Count:" + disabledBarns.Count);
            if (disabledBarns == null || disabledBarns.Count == 0)
            {
                return;
            }

            shedToShow = disabledBarns[Random.Range(0, disabledBarns.Count)];
        }
        else
        {
            shedToShow = sheds[index];
        }

        // Same price rule as the other destinations, using the barn cost. It is recomputed when
        // the shed is pressed.
        int barnTravelPrice = (int)(GlobalData.Cost_TravelBarn* Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));
        System.Action action = () =>
        {
            if (CarLoaderPlaces.Get().GarageIsFull() && CarPlaceManager.ParkingIsFull())
            {
                UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
                uiListManager.IgnoreNextSubmit();
                return;
            }

            barnTravelPrice = (int)(GlobalData.Cost_TravelBarn * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("cheaper_tow"));

            // Insufficient money blocks travel only when travel has a cost. This check does not
            // look at UnlimitedMoney.
            if (GameSettings.TravelHaveCost && GlobalData.GetPlayerMoney() < barnTravelPrice)
            {
                UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                uiListManager.IgnoreNextSubmit();
                return;
            }

            // Confirmation is skipped when travel is free or money is unlimited. Both branches
            // build the same MenuMapAskTravel hash with the price.
            if (GameSettings.TravelHaveCost && !GameSettings.UnlimitedMoney)
            {
                UIManager.Get().ShowAskWindow(new NewHash
                        {
                            { "WindowType", "MenuMapAskTravel" },
                            { "Type", "RunAction" },
                            { "Action", (System.Action)(() =>
                        {                                
                            // ShedIndex is looked up at press time from the shed's position in
                            // sheds; Array.IndexOf returns the first match.
                            NewHash hash2 =  new NewHash()
                            {
                            { "WindowType", "MenuMap" }, 
                            { "Type", "ChangeScene" }, 
                            { "NewScene", "Shed" }, 
                            { "SceneType", SceneType.Shed },
                            { "ShedIndex", System.Array.IndexOf(sheds, shedToShow) },
                            {"Price", barnTravelPrice}
                            };
                            GameManager.Get().ButtonAccept(hash2);
                        })
                    },
                    { "Price", barnTravelPrice }
                });
            }
            else
            {
                GameManager.Get().ButtonAccept(new NewHash
                    {
                        { "WindowType", "MenuMapAskTravel" },
                        { "Type", "RunAction" },
                        { "Action", (System.Action)(() =>
                        {
                            NewHash hash2 = new NewHash()
                            {
                                { "WindowType", "MenuMap" }, 
                                { "Type", "ChangeScene" }, 
                                { "NewScene", "Shed" }, 
                                { "SceneType", SceneType.Shed },
                                { "ShedIndex", System.Array.IndexOf(sheds, shedToShow) },
                                {"Price", barnTravelPrice}
                            };
                            GameManager.Get().ButtonAccept(hash2);
                        })
                    },
                    { "Price", barnTravelPrice }
                });
            }
        };

        NewHash hash = new NewHash()
        {
            { "WindowType", "MenuMap" }, 
            { "Type", "RunAction" }, 
            { "Action", action }, 
            { "SceneType", SceneType.Shed }
        };

        shedToShow.GetComponent<ButtonAction>().Set(hash);
        // Activating the marker is what makes the shed visible. A shed chosen with -1 is then no
        // longer inactive, so later random picks skip it.
        shedToShow.gameObject.SetActive(true);
        // Records the array position of the revealed shed, including a shed that was chosen at
        // random.
        GlobalData.FoundShed(System.Array.IndexOf(sheds, shedToShow));
    }

    public void EnableMovemen(bool b)
    {
        if (!GameSettings.ConsoleMode)
        {
            return;
        }

        // The selector's parent is the Content object found in Awake, so this reaches that
        // object's UIListManager and passes b to its SetEnabled.
        uiStringSelectior.transform.parent.GetComponent<UIListManager>().SetEnabled(b);
    }
}
