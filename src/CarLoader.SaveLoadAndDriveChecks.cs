/*
 * Saves a car's state to a per-profile save, rebuilds a car from such a save, and reports whether
 * the car can be driven. SaveCarToFile writes body-part lists in carParts order and PartScript
 * lists keyed by each part's path under root. The load coroutine reads them back by the same index
 * and path, so both sides must keep the same ordering. Engine tuning is stored as zeros when it
 * matches the stock values from GetEngineData, and a zero is turned back into the stock value on
 * load. CarCanDrive chains the wheel, mounted-part and engine checks and returns the first
 * failure.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Collections;
using Debug = UnityEngine.Debug;

public partial class CarLoader : MonoBehaviour {

    /// <summary>
    /// SaveComplete reads false from the start of the call until the record is written. A car with
    /// no root, or a root with no carToLoad, is written as a freshly constructed NewCarData, so an
    /// empty record takes the slot.
    /// </summary>
    public void SaveCarToFile(string file, bool toParking)
    {
        SaveComplete = false;

        string path = "profile" + ProfileManager.Get().GetSelectedProfile() + "/" + file;

        if (System.IO.File.Exists(Application.persistentDataPath + "/" + path + ".dat"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/" + path + ".dat");
        }

        NewCarData data = new NewCarData();

        // With no root spawned there is nothing to read from the scene, so the empty record
        // overwrites the slot.
        if (root == null)
        {
            SaveComplete = true;
            data.Save(ProfileManager.Get().GetSelectedProfile(), file + ".dat");
        }
        else
        {
            if (!string.IsNullOrEmpty(carToLoad))
            {
                Debug.Log("Save Car To " + path);

                data.carToLoad = carToLoad;
                // A parking save stores the fixed place value 10 instead of the car's current
                // placeNo.
                data.place = toParking ? 10 : placeNo;
                data.SetColor(color);
                data.SetFactoryColor(factoryColor);
                data.customerCar = customerCar;
                data.orderConnection = orderConnection;
                data.carOilLevel = carOilLevel;
                data.mileage = mileage;
                data.carFrom = ((int)carFrom);
                data.carOilCondition = carOilCondition;
                data.factoryLicensePlateNumber = factoryLicensePlateNumber;
                data.licensePlateNumberFront = licensePlateNumberFront;
                data.licensePlateNumberRear = licensePlateNumberRear;

                data.licensePlateFrontTex = this.ex_licensePlateFrontTex;
                data.licensePlateRearTex = this.ex_licensePlateRearTex;

                data.configVersion = ConfigVersion;

                // Stores an empty string instead of null when no engine swap is set.
                if (string.IsNullOrEmpty(this.engineSwap))
                {
                    data.engineSwap = string.Empty;
                }
                else
                {
                    data.engineSwap = this.engineSwap;
                }

                // These lists run in parallel, so entry k of each describes carParts[k]. The
                // loader walks carParts in the same order, so reordering carParts shifts an
                // existing save's values onto the wrong parts.
                List<bool> switchedList = new List<bool>();
                List<float> conditionList = new List<float>();
                List<bool> unmoutedList = new List<bool>();
                List<string> tunedList = new List<string>();
                List<int> paintType = new List<int>();

                List<string> liveryList = new List<string>();
                List<float> liveryStrengthList = new List<float>();

                List<bool> outsaidRustEnabledList = new List<bool>();

                List<int> qualityList = new List<int>();

                data.carBodyPartsColors = new List<float[]>();

                foreach (carPart cp in carParts)
                {
                    switchedList.Add(cp.switched);
                    conditionList.Add(cp.condition);
                    unmoutedList.Add((bool)cp.unmounted);
                    tunedList.Add(cp.tunedID);
                    paintType.Add(cp.paintType);
                    // Colors are stored as float arrays through Helper.SetColor and turned back
                    // with Helper.GetColor on load.
                    data.carBodyPartsColors.Add(Helper.SetColor(cp.color));

                    liveryList.Add(cp.livery);
                    liveryStrengthList.Add(cp.liveryStrength);
                    outsaidRustEnabledList.Add(cp.outsaidRustEnabled);

                    qualityList.Add(cp.quality);
                }

                data.outsaidRustEnabledList = outsaidRustEnabledList;

                data.switchedList = switchedList;
                data.conditionList = conditionList;
                data.unmountedList = unmoutedList;
                data.tunedList = tunedList;
                data.paintTypeList = paintType;
                data.liveryList = liveryList;
                data.liveryStrengthList = liveryStrengthList;
                data.qualityList = qualityList;

                // A second set of parallel lists follows, with one entry per PartScript under root
                // on the layers checked below. Each entry is keyed by the part's path relative to
                // root, and the loader finds the part again with root.transform.Find on that path.
                PartScript[] partScripts = root.GetComponentsInChildren<PartScript>();

                List<string> pathList = new List<string>();
                List<float[]> partsColors = new List<float[]>();
                // Fresh list instances are needed here because data already holds the previous
                // lists, and clearing those would wipe the body-part values just assigned.
                conditionList = new List<float>();
                unmoutedList = new List<bool>();
                tunedList = new List<string>();
                qualityList = new List<int>();
                List<bool> partsExaminedList = new List<bool>();
                List<bool> partsIsPainted = new List<bool>();
                List<int> partsType = new List<int>();

                int i = 0;
                
                foreach (PartScript ps in partScripts)
                {
                    // PartScripts on any other layer get no entry and have no saved state.
                    if (ps.gameObject.layer == 16 || ps.gameObject.layer == 26 || ps.gameObject.layer == 28)
                    {
                        pathList.Add(ps.GetGameObjectPathWithoutRoot());
                        conditionList.Add(ps.GetCondition());
                        unmoutedList.Add(ps.IsUnmounted());
                        partsExaminedList.Add(ps.IsExamined());
                        tunedList.Add(ps.GetTunedID());
                        qualityList.Add(ps.GetQuality());
                        partsColors.Add(Helper.SetColor(ps.GetColor()));
                        partsIsPainted.Add(ps.IsPainted);
                        partsType.Add((int)ps.CurrentPaintType);

                        i++;
                    }
                }

                // Wheel setup is stored per corner, index 0 to 3, and the loader passes these
                // indices to SetWheelSize as FrontLeft, FrontRight, RearLeft and RearRight. The
                // sizes are truncated to int here.
                data.tiresET = new int[4];
                data.tiresET[0] = tire[0].w_et;
                data.tiresET[1] = tire[1].w_et;
                data.tiresET[2] = tire[2].w_et;
                data.tiresET[3] = tire[3].w_et;

                data.wheelsWidth = new int[4];
                data.wheelsWidth[0] = (int)tire[0].w_wheelWidth;
                data.wheelsWidth[1] = (int)tire[1].w_wheelWidth;
                data.wheelsWidth[2] = (int)tire[2].w_wheelWidth;
                data.wheelsWidth[3] = (int)tire[3].w_wheelWidth;

                data.rimsSize = new int[4];
                data.rimsSize[0] = (int)tire[0].w_rimSize;
                data.rimsSize[1] = (int)tire[1].w_rimSize;
                data.rimsSize[2] = (int)tire[2].w_rimSize;
                data.rimsSize[3] = (int)tire[3].w_rimSize;

                data.tiresSize = new int[4];
                data.tiresSize[0] = (int)tire[0].w_tireSize;
                data.tiresSize[1] = (int)tire[1].w_tireSize;
                data.tiresSize[2] = (int)tire[2].w_tireSize;
                data.tiresSize[3] = (int)tire[3].w_tireSize;

                data.partsPathList = pathList;
                data.partsExaminedList = partsExaminedList;
                data.partsConditionList = conditionList;
                data.partsUnmountedList = unmoutedList;
                data.partsQualityList = qualityList;
                data.partsTunedList = tunedList;
                data.partsColors = partsColors;
                data.partsIsPainted = partsIsPainted;
                data.partsPaintType = partsType;

                // Stock tuning is recognised by exact comparison with GetEngineData, with both
                // torques scaled by e_scale / scaleDiv as the loader applies them. For example, a
                // stock idleRpmTorque of 100 with e_scale 3 and scaleDiv 2 expects 150, and only
                // exactly 150 counts as stock. When all twelve values match, zeros are written, so
                // the loader reads the engine data again at load time.
                if (this.idleRpm == GetEngineData("idleRpm") &&
                  this.idleRpmTorque == GetEngineData("idleRpmTorque") * (this.e_scale / GetEngineData("scaleDiv")) &&
                  this.idleRpmCurveBias == GetEngineData("idleRpmCurveBias") &&
                  this.peakRpm == GetEngineData("peakRpm") &&
                  this.peakRpmTorque == GetEngineData("peakRpmTorque") * (this.e_scale / GetEngineData("scaleDiv")) &&
                  this.peakRpmCurveBias == GetEngineData("peakRpmCurveBias") &&
                  this.maxRpm == GetEngineData("maxRpm") &&
                  this.inertia == GetEngineData("inertia") &&
                  this.engineFrictionTorque == GetEngineData("engineFrictionTorque") &&
                  this.engineFrictionRotational == GetEngineData("engineFrictionRotational") &&
                  this.engineFrictionViscous == GetEngineData("engineFrictionViscous") &&
                  this.limiterTriggerRpm == GetEngineData("limiterTriggerRpm"))
                {
                    data.idleRpm = 0;
                    data.idleRpmTorque = 0;
                    data.idleRpmCurveBias = 0;
                    data.peakRpm = 0;
                    data.peakRpmTorque = 0;
                    data.peakRpmCurveBias = 0;
                    data.maxRpm = 0;
                    data.inertia = 0;
                    data.engineFrictionTorque = 0;
                    data.engineFrictionRotational = 0;
                    data.engineFrictionViscous = 0;
                    data.limiterTriggerRpm = 0;
                }
                else
                {
                    // If even one value differs from stock, all twelve current values are stored,
                    // including those that still match.
                    data.idleRpm = this.idleRpm;
                    data.idleRpmTorque = this.idleRpmTorque;
                    data.idleRpmCurveBias = this.idleRpmCurveBias;
                    data.peakRpm = this.peakRpm;
                    data.peakRpmTorque = this.peakRpmTorque;
                    data.peakRpmCurveBias = this.peakRpmCurveBias;
                    data.maxRpm = this.maxRpm;
                    data.inertia = this.inertia;
                    data.engineFrictionTorque = this.engineFrictionTorque;
                    data.engineFrictionRotational = this.engineFrictionRotational;
                    data.engineFrictionViscous = this.engineFrictionViscous;
                    data.limiterTriggerRpm = this.limiterTriggerRpm;
                }

                // Gear ratios are saved only when the car has a GearboxHandle; otherwise data
                // keeps its defaults.
                GearboxHandle gearboxHandle = root.GetComponentInChildren<GearboxHandle>();
                if (gearboxHandle)
                {
                    data.gearRatio = gearboxHandle.gearRatio;
                    data.finalDriveRatio = gearboxHandle.finalDriveRatio;
                }

                data.Save(ProfileManager.Get().GetSelectedProfile(), file + ".dat");
            }
            else
            {
                // A spawned root without carToLoad is also saved as an empty record.
                data.Save(ProfileManager.Get().GetSelectedProfile(), file + ".dat");
            }
        }

        SaveComplete = true;
    }

    public void LoadCarFromFile()
    {
        // Uses the GameObject's name as the save file name, so it has to equal the name given to
        // SaveCarToFile.
        StartCoroutine(LoadCarFromFile(gameObject.name));
    }

    /// <summary>
    /// Restores a saved car: starts LoadCar for the saved model, waits for it, then lays the saved
    /// per-part, wheel, engine and gearbox state on top. The done flag serves as both the re-entry
    /// guard and the wait signal, and loadedFromFile is false while the restore runs. An empty
    /// record or a missing save frees the car's place through CarPlaceManager.
    /// </summary>
    public IEnumerator LoadCarFromFile(string file)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // If done is false, a load is already running, and this call only logs a warning.
        if (done)
        {
            done = false;

            string path = "profile" + ProfileManager.Get().GetSelectedProfile() + "/" + file;

            if (NewSaveSystem.Exists(path))
            {
                loadedFromFile = false;

                NewCarData data = new NewCarData();
                data = data.Load(ProfileManager.Get().GetSelectedProfile(), file + ".dat");

                carToLoad = data.carToLoad;
                if (!string.IsNullOrEmpty(carToLoad))
                {
                    // Tires, engine swap, plates and ConfigVersion are assigned before LoadCar is
                    // started, so they are already set on this component while it runs.
                    tire = new Tire[4];
                    tire[0] = new Tire();
                    tire[1] = new Tire();
                    tire[2] = new Tire();
                    tire[3] = new Tire();

                    tire[0].w_et = data.tiresET[0];
                    tire[1].w_et = data.tiresET[1];
                    tire[2].w_et = data.tiresET[2];
                    tire[3].w_et = data.tiresET[3];

                    tire[0].w_wheelWidth = data.wheelsWidth[0];
                    tire[1].w_wheelWidth = data.wheelsWidth[1];
                    tire[2].w_wheelWidth = data.wheelsWidth[2];
                    tire[3].w_wheelWidth = data.wheelsWidth[3];

                    tire[0].w_rimSize = data.rimsSize[0];
                    tire[1].w_rimSize = data.rimsSize[1];
                    tire[2].w_rimSize = data.rimsSize[2];
                    tire[3].w_rimSize = data.rimsSize[3];

                    tire[0].w_tireSize = data.tiresSize[0];
                    tire[1].w_tireSize = data.tiresSize[1];
                    tire[2].w_tireSize = data.tiresSize[2];
                    tire[3].w_tireSize = data.tiresSize[3];

                    engineSwap = data.engineSwap;
                    factoryLicensePlateNumber = data.factoryLicensePlateNumber;
                    licensePlateNumberFront = data.licensePlateNumberFront;
                    licensePlateNumberRear = data.licensePlateNumberRear;

                    this.ConfigVersion = data.configVersion;
                    StartCoroutine(LoadCar(carToLoad));
                    tire[0].w_et = data.tiresET[0];
                    tire[1].w_et = data.tiresET[1];
                    tire[2].w_et = data.tiresET[2];
                    tire[3].w_et = data.tiresET[3];

                    // The per-part state below needs the car that LoadCar builds, so the coroutine
                    // polls once per frame until done is true again.
                    while (!done)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    // If no root exists after the wait, the coroutine stops. done is already true
                    // at this point, but loadedFromFile stays false and the specialState step is
                    // skipped.
                    if (!root)
                    {
                        Debug.LogWarning("Nie ma roota!!!");
                        sw.Stop();
                        yield break;
                    }
                    
                    // ChangePosition runs only when a CarLoaderPlaces instance exists;
                    // PlaceAtPosition runs either way.
                    if (CarLoaderPlaces.Get())
                    {
                        ChangePosition();
                    }

                    PlaceAtPosition();

                    color = data.GetColor();
                    factoryColor = data.GetFactoryColor();

                    ex_licensePlateFrontTex = data.licensePlateFrontTex;
                    ex_licensePlateRearTex = data.licensePlateRearTex;

                    // Plate textures go onto the parts named license_plate_front and
                    // license_plate_rear of the freshly built car.
                    ChangeLicencePlateTexture(GetCarPart("license_plate_front"), ex_licensePlateFrontTex);
                    ChangeLicencePlateTexture(GetCarPart("license_plate_rear"), ex_licensePlateRearTex);

                    customerCar = data.customerCar;
                    orderConnection = data.orderConnection;
                    carOilLevel = data.carOilLevel;
                    carOilCondition = data.carOilCondition;
                    mileage = data.mileage;
                    carFrom = (CarFrom)data.carFrom;

                    List<bool> switchedList = data.switchedList;
                    List<float> conditionList = data.conditionList;
                    List<bool> unmoutedList = data.unmountedList;

                    List<string> tunedList = new List<string>();
                    List<int> paintTypeList = new List<int>();

                    List<bool> outsaidRustEnabledList = new List<bool>();

                    List<int> qualityList = data.qualityList;

                    tunedList = data.tunedList;

                    paintTypeList = data.paintTypeList;

                    outsaidRustEnabledList = data.outsaidRustEnabledList;

                    int i = 0;

                    // Index i follows the save order of carParts, and it advances even for null or
                    // handle-less entries so later entries stay aligned. Values are read only when
                    // i is within the list's Count, so parts beyond a shorter list keep what
                    // LoadCar gave them.
                    foreach (carPart cp in carParts)
                    {
                        if (cp == null || cp.handle == null)
                        {
                            i++;
                            continue;
                        }

                        if (i < switchedList.Count && switchedList[i])
                        {
                            StartCoroutine(SwitchCarPart(cp, true));
                        }

                        if (i < paintTypeList.Count)
                        {
                            cp.paintType = paintTypeList[i];
                        }

                        // A tuned part gets the tuned variant, and its InteractiveObject, if
                        // present, is given the tuned ID.
                        if (i < tunedList.Count && tunedList.Count > 0 && tunedList[i] != string.Empty)
                        {
                            TunePart(cp.handle.name, tunedList[i]);

                            InteractiveObject io = cp.handle.GetComponent<InteractiveObject>();
                            if (io)
                            {
                                io.SetID(tunedList[i]);
                            }
                        }

                        if (i < conditionList.Count)
                        {
                            SetCondition(cp, conditionList[i]);
                        }

                        if (i < data.carBodyPartsColors.Count && data.carBodyPartsColors[i] != null)
                        {
                            SetCarColor(cp, Helper.GetColor(data.carBodyPartsColors[i]));
                        }

                        // The livery name and its strength are read at the same index.
                        if (i < data.liveryList.Count && data.liveryList[i] != null)
                        {
                            SetCarLivery(cp, data.liveryList[i], data.liveryStrengthList[i]);
                        }

                        // The rust list may be null, in which case no part gets outside rust
                        // enabled.
                        if (outsaidRustEnabledList != null)
                        {
                            if (i < outsaidRustEnabledList.Count && outsaidRustEnabledList[i])
                            {
                                EnableRustOutside(cp, true);
                            }
                        }

                        // A null quality list leaves every part's quality as built.
                        if(qualityList != null && i < qualityList.Count)
                        {
                            cp.quality = qualityList[i];
                        }

                        // Unmounting comes last for each part, after switch, paint type, tuning,
                        // condition, color, livery, rust and quality have been applied.
                        if (i < unmoutedList.Count && unmoutedList[i])
                        {
                            TakeOffCarPartFromSave(cp.handle.name);
                        }

                        i++;
                    }

                    UpdateCarBodyParts();

                    yield return new WaitForEndOfFrame();

                    conditionList = new List<float>();
                    unmoutedList = new List<bool>();
                    tunedList = new List<string>();

                    conditionList = data.partsConditionList;
                    unmoutedList = data.partsUnmountedList;
                    tunedList = data.partsTunedList;
                    List<bool> examinedList = data.partsExaminedList;
                    List<int> partsQualityList = data.partsQualityList;
                    List<string> pathList = data.partsPathList;
                    int index = 0;
                    List<float[]> partsColors = data.partsColors;
                    List<bool> partsIsPaintedList = data.partsIsPainted;
                    List<int> partsPaintTypeList = data.partsPaintType;

                    // In the second pass each saved path is looked up under root, using the same
                    // format GetGameObjectPathWithoutRoot produced at save time. index advances
                    // for missing or inactive parts too, which keeps the parallel lists aligned.
                    // The condition, tuned, examined, quality and unmounted lists are indexed
                    // without a Count check, so each must have as many entries as partsPathList,
                    // as the save fills them in one loop.
                    foreach (string path1 in pathList)
                    {
                        Transform partTransform = root.transform.Find(path1);
                        
                        if (partTransform && partTransform.gameObject.activeSelf)
                        {
                            PartScript ps = partTransform.GetComponent<PartScript>();
                            // ps.TunePart is called only when a non-empty tuned ID is stored.
                            if (!string.IsNullOrEmpty(tunedList[index]))
                            {
                                bool amIAftermarketPart = ps.TunePart(tunedList[index]);
                            }
                            ps.SetCondition(conditionList[index]);
                            if (examinedList[index])
                                ps.Examine(true);
                            if (partsQualityList != null)
                            {
                                ps.SetQuality(partsQualityList[index]);
                            }
                            if (unmoutedList[index])
                                ps.HideBySavegame(false);

                            // The paint flag and type are restored before the color. The color and
                            // paint type are then applied only if IsPainted is true.
                            if (partsColors != null)
                            {
                                if (partsColors[index] != null)
                                {
                                    if (partsIsPaintedList != null && partsIsPaintedList.Count > index)
                                    {
                                        ps.IsPainted = partsIsPaintedList[index];
                                    }

                                    if (partsPaintTypeList != null && partsPaintTypeList.Count > index)
                                    {
                                        ps.CurrentPaintType = (PaintType) partsPaintTypeList[index];
                                    }

                                    if (ps.IsPainted)
                                    {
                                        ps.SetColor(Helper.GetColor(partsColors[index]));

                                        CarHelper.SetPartPaintType(ps.gameObject, ps.CurrentPaintType, Helper.GetColor(partsColors[index]));
                                    }
                                }
                            }
                        }
                        else
                        {
                            Debug.LogWarning("No Part " + path1);
                        }

                        index++;
                    }

                    // Indices 0 to 3 map to FrontLeft, FrontRight, RearLeft and RearRight, the
                    // order in which the save reads tire[0..3].
                    SetWheelSize(data.wheelsWidth[0], data.rimsSize[0], data.tiresSize[0], WheelType.FrontLeft);
                    SetWheelSize(data.wheelsWidth[1], data.rimsSize[1], data.tiresSize[1], WheelType.FrontRight);
                    SetWheelSize(data.wheelsWidth[2], data.rimsSize[2], data.tiresSize[2], WheelType.RearLeft);
                    SetWheelSize(data.wheelsWidth[3], data.rimsSize[3], data.tiresSize[3], WheelType.RearRight);

                    UpdateWheelMeshCollider(WheelType.FrontLeft);
                    UpdateWheelMeshCollider(WheelType.FrontRight);
                    UpdateWheelMeshCollider(WheelType.RearLeft);
                    UpdateWheelMeshCollider(WheelType.RearRight);

                    UpdateET();

                    // After the size calls above, each wheel's bolts take the local scale of their
                    // wheel handle, skipping wheels without WheelBolts or bolts.
                    WheelBolts wb = w_frontRightWheel_h.GetComponent<WheelBolts>();
                    if (wb && wb.GetBolts())
                    {
                        wb.GetBolts().transform.localScale = w_frontRightWheel_h.transform.localScale;
                    }
                    wb = w_frontLeftWheel_h.GetComponent<WheelBolts>();
                    if (wb && wb.GetBolts())
                    {
                        wb.GetBolts().transform.localScale = w_frontLeftWheel_h.transform.localScale;
                    }
                    wb = w_rearRightWheel_h.GetComponent<WheelBolts>();
                    if (wb && wb.GetBolts())
                    {
                        wb.GetBolts().transform.localScale = w_rearRightWheel_h.transform.localScale;
                    }
                    wb = w_rearLeftWheel_h.GetComponent<WheelBolts>();
                    if (wb && wb.GetBolts())
                    {
                        wb.GetBolts().transform.localScale = w_rearLeftWheel_h.transform.localScale;
                    }

                    // A stored zero means the save matched stock, so the value is read from
                    // GetEngineData now, with torques scaled by e_scale / scaleDiv as in the save
                    // check. A tuned value that really was 0 is also replaced by stock.
                    idleRpm = (data.idleRpm == 0f) ? GetEngineData("idleRpm") : data.idleRpm;
                    idleRpmTorque = (data.idleRpmTorque == 0f) ? GetEngineData("idleRpmTorque") * (this.e_scale / GetEngineData("scaleDiv")) : (data.idleRpmTorque);
                    idleRpmCurveBias = (data.idleRpmCurveBias == 0f) ? GetEngineData("idleRpmCurveBias") : data.idleRpmCurveBias;
                    peakRpm = (data.peakRpm == 0f) ? GetEngineData("peakRpm") : data.peakRpm;
                    peakRpmTorque = (data.peakRpmTorque == 0f) ? GetEngineData("peakRpmTorque") * (e_scale / GetEngineData("scaleDiv")) : data.peakRpmTorque;
                    peakRpmCurveBias = (data.peakRpmCurveBias == 0f) ? GetEngineData("peakRpmCurveBias") : data.peakRpmCurveBias;
                    maxRpm = (data.maxRpm == 0f) ? GetEngineData("maxRpm") : data.maxRpm;
                    inertia = (data.inertia == 0f) ? GetEngineData("inertia") : data.inertia;
                    engineFrictionTorque = (data.engineFrictionTorque == 0f) ? GetEngineData("engineFrictionTorque") : data.engineFrictionTorque;
                    engineFrictionRotational = (data.engineFrictionRotational == 0f) ? GetEngineData("engineFrictionRotational") : data.engineFrictionRotational;
                    engineFrictionViscous = (data.engineFrictionViscous == 0f) ? GetEngineData("engineFrictionViscous") : data.engineFrictionViscous;
                    limiterTriggerRpm = (data.limiterTriggerRpm == 0f) ? GetEngineData("limiterTriggerRpm") : data.limiterTriggerRpm;

                    // Gear ratios are written back only if the rebuilt car has a GearboxHandle.
                    GearboxHandle gearboxHandle = root.GetComponentInChildren<GearboxHandle>();
                    if (gearboxHandle)
                    {
                        gearboxHandle.gearRatio = data.gearRatio;
                        gearboxHandle.finalDriveRatio = data.finalDriveRatio;
                    }

                    sw.Stop();
                    // Elapsed load time is logged as hours:minutes:seconds.
                    Debug.Log(string.Format("Finish load car:" + carToLoad+" in {0:hh\\:mm\\:ss}", sw.Elapsed));
                }
                else
                {
                    // A record without carToLoad is an empty slot, so this car's place is marked
                    // as not occupied.
                    CarPlaceManager.SetPlaceIsOccuped(this, false);
                }
            }
            else
            {
                CarPlaceManager.SetPlaceIsOccuped(this, false);
            }

            // These steps run after a finished load, an empty record or a missing save alike. A
            // specialState of 1 set through ChangeState then calls
            // PathTestManager.SetCarPositionAfterLoad.
            loadedFromFile = true;
            done = true;
            
            if (specialState == 1)
            {
                PathTestManager.Get().SetCarPositionAfterLoad(true);
            }
        }
        else
        {
            Debug.LogWarning("Auto jest w trakcie ladowania, nie mozna zaladowac drugiego");
        }
        sw.Stop();
    }

    /// <summary>
    /// In this file the stored value is read only at the end of LoadCarFromFile.
    /// </summary>
    public void ChangeState(int state)
    {
        specialState = state;
    }

    /// <summary>
    /// Returns the stored field unchanged, with no computation here.
    /// </summary>
    public Vector2 GetGlobalCondition()
    {
        return l_globalCondition;
    }

    public Vector2 GetPartsCondition()
    {
        return l_partsConditions;
    }

    public Vector2 GetPanelsCondition()
    {
        return l_panelsConditions;
    }

    public float GetUniqueCarValueMod()
    {
        return l_uniqueMod;
    }

    /// <summary>
    /// Moves to the current placeNo, so ChangeGroundPosition receives the same place as source and
    /// target.
    /// </summary>
    public void ChangePosition()
    {
        ChangePosition(placeNo);
    }

    /// <summary>
    /// A value of -1 is ignored, and an occupied target also ends the call with nothing changed.
    /// Otherwise connected tools return to their default positions and the car leaves the lifter
    /// before the move. placeNo is updated only after ChangeGroundPosition, which therefore still
    /// receives the old place as its source.
    /// </summary>
    public void ChangePosition(int no)
    {
        if (no == -1)
        {
            return;
        }

        Debug.Log("Change Position " + no);

        if (CarLoaderPlaces.Get().GetOccupied((CarPlace) no))
        { return; }

        if (WelderIsConnected)
        {
            ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.Welder);
        }

        if (InteriorDetailingToolkitIsConnected)
        {
            ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.InteriorDetailingToolkit);
        }

        if (OilbinIsConnected)
        {
            ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.Oilbin);
        }

        if (EngineCraneIsConnected)
        {
            ToolsMoveManager.Get().SetOnDefaultPosition(IOSpecialType.EngineCrane);
        }

        if (IsCarOnLifter())
        {
            lifter.DisconnectCar();
        }

        CarLoaderPlaces.Get().ChangeGroundPosition(this, placeNo, (CarPlace)no);

        placeNo = no;
    }

    /// <summary>
    /// Unity calls this in the editor while the object is selected. It draws a half-transparent
    /// green 0.1-unit wire cube at groundPosition and a 2-unit ray along its forward axis.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (!groundPosition)
        {
            return;
        }

        Gizmos.color = new Color(0, 1, 0, 0.5f);
        Gizmos.DrawWireCube(groundPosition.position, new Vector3(0.1f, 0.1f, 0.1f));
        Gizmos.DrawRay(groundPosition.position, groundPosition.forward * 2);
    }

    /// <summary>
    /// Compares the GetWheelSize vectors component by component with exact float equality, so any
    /// difference, however small, counts as a mismatch.
    /// </summary>
    public bool FrontWheelsHaveThisSameSize()
    {
        Vector3 size1 = GetWheelSize(WheelType.FrontLeft);
        Vector3 size2 = GetWheelSize(WheelType.FrontRight);

        if ((size1.x == size2.x) && (size1.y == size2.y) && (size1.z == size2.z))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same exact component-wise test to the rear pair.
    /// </summary>
    public bool RearWheelsHaveThisSameSize()
    {
        Vector3 size1 = GetWheelSize(WheelType.RearLeft);
        Vector3 size2 = GetWheelSize(WheelType.RearRight);

        if ((size1.x == size2.x) && (size1.y == size2.y) && (size1.z == size2.z))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns -2 when there is no engine, the engine is named #Dummy, or a part with item fault 15
    /// is unmounted or below 0.15 condition. Returns -1 when a part with item fault 6 is in that
    /// state. Otherwise it returns the average condition over the engine's PartScripts plus those
    /// under every entry in Parts. Unmounted parts add to the divisor with zero condition: mounted
    /// parts at 0.8 and 0.6 plus one unmounted part give 1.4 / 3 ≈ 0.47.
    /// </summary>
    public float GetEnginePartsAvgCondition()
    {
        if (GetEngine() == null)
        {
            return -2;
        }

        if (GetEngine().name == "#Dummy")
        {
            return -2;
        }

        List<PartScript> partScripts = GetEngine().GetComponentsInChildren<PartScript>().ToList();

        // Each entry in Parts adds all PartScripts under its p_handle to the same average as the
        // engine's own parts.
        foreach (Part p in Parts)
        {
            partScripts.AddRange(p.p_handle.GetComponentsInChildren<PartScript>().ToList());
        }

        bool m_healthCritical = false;
        float m_partsC = 0;
        int m_all = 0;

        foreach (PartScript p in partScripts)
        {
            // The item ID is looked up by GameObject name here, while the brake and suspension
            // averages use PartScript.GetID().
            string id = GameInventory.Get().WhatIsMyID(p.gameObject.name);

            // A fault-15 hit returns -2 at once, while a fault-6 hit only sets a flag that is
            // checked after the loop, so -2 wins whichever of the two parts comes first.
            if (GameInventory.Get().GetItemFault(id, 15))
            {
                if (p.IsUnmounted() || p.GetCondition() < 0.15f)
                {
                    return -2;
                }
            }

            if (GameInventory.Get().GetItemFault(id, 6))
            {
                if (p.IsUnmounted() || p.GetCondition() < 0.15f)
                {
                    m_healthCritical = true;
                }
            }

            if (p.IsUnmounted())
            {
                m_all++;
            }
            else
            {
                m_partsC += p.GetCondition();
                m_all++;
            }
        }

        if (m_healthCritical)
        {
            return -1;
        }

        return m_partsC / m_all;
    }

    /// <summary>
    /// Returns false with no engine handle or an engine type of #Dummy or #dummy. Otherwise it
    /// returns true only if no active PartScript under e_engine_h is unmounted.
    /// </summary>
    public bool GetEnginePartsAreMounted()
    {
        if (e_engine_h == null || e_type == "#Dummy" || e_type == "#dummy")
        {
            return false;
        }

        PartScript[] partScripts = e_engine_h.GetComponentsInChildren<PartScript>();
        
        foreach (PartScript p in partScripts)
        {
            // If all essential engine parts are mounted return TRUE, if one is unmounted return FALSE
            if (p.IsUnmounted())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Averages condition over the PartScripts under the chosen corner's s_ handle whose item has
    /// fault 10. Corner codes are FL, FR, RL and RR. A corner with no such parts reports 1, and
    /// brake parts at 0.9 and 0.5 give 0.7.
    /// </summary>
    public float GetBrakeAvgCondition(string typeOfWheel)
    {
        PartScript[] partScripts = null;

        switch(typeOfWheel)
        {
            case "FL":
                partScripts = s_frontLeft_h.GetComponentsInChildren<PartScript>();
                break;
            case "FR":
                partScripts = s_frontRight_h.GetComponentsInChildren<PartScript>();
                break;
            case "RL":
                partScripts = s_rearLeft_h.GetComponentsInChildren<PartScript>();
                break;
            case "RR":
                partScripts = s_rearRight_h.GetComponentsInChildren<PartScript>();
                break;
        }

        float m_partsC = 0;
        int m_all = 0;

        foreach (PartScript p in partScripts)
        {
            string id = GameInventory.Get().WhatIsMyID(p.GetID());

            if (!GameInventory.Get().GetItemFault(id, 10) /* Brake */)
            {
                continue;
            }

            m_partsC += p.GetCondition();
            m_all++;
        }

        if (m_all == 0)
        {
            return 1;
        }

        return m_partsC / m_all;
    }

    /// <summary>
    /// Uses the same scheme as the brake average, counting only parts whose item has fault 7; a
    /// corner with no matching part yields 1.
    /// </summary>
    public float GetSuspensionAvgCondition(string typeOfWheel)
    {
        PartScript[] partScripts = null;

        switch (typeOfWheel)
        {
            case "FL":
                partScripts = s_frontLeft_h.GetComponentsInChildren<PartScript>();
                break;
            case "FR":
                partScripts = s_frontRight_h.GetComponentsInChildren<PartScript>();
                break;
            case "RL":
                partScripts = s_rearLeft_h.GetComponentsInChildren<PartScript>();
                break;
            case "RR":
                partScripts = s_rearRight_h.GetComponentsInChildren<PartScript>();
                break;
        }

        float m_partsC = 0;
        int m_all = 0;

        foreach (PartScript p in partScripts)
        {
            string id = GameInventory.Get().WhatIsMyID(p.GetID());

            if (!GameInventory.Get().GetItemFault(id, 7) /* Suspension */)
            {
                continue;
            }

            m_partsC += p.GetCondition();
            m_all++;
        }

        if (m_all == 0)
        {
            return 1;
        }

        return m_partsC / m_all;
    }

    /// <summary>
    /// Sets InteractiveObject.on to isLocked on the named part's handle and on each part in its
    /// mountUnmountWith list, so the group changes together. An unknown name, or a part without a
    /// handle, changes nothing.
    /// </summary>
    public void LockObject(string name, bool isLocked)
    {
        carPart m = GetCarPart(name);

        if (m != null && m.handle)
        {
            m.handle.GetComponent<InteractiveObject>().on = isLocked;
            foreach (string s in m.mountUnmountWith)
            {
                carPart n = GetCarPart(s);
                n.handle.GetComponent<InteractiveObject>().on = isLocked;
            }
        }
    }

    // Returns MissingWheels only if no wheel is mounted
    public CheckCarCanDriveState CheckCarHaveMountedWheel()
    {
        // Wheel handles are checked in the order FR, FL, RR, RL, including inactive children, and
        // the first mounted PartScript found in any of them is enough.
        PartScript[] partScripts = GetWheelFRHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (!p.IsUnmounted())
            {
                return CheckCarCanDriveState.CanDrive;
            }
        }
        partScripts = GetWheelFLHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (!p.IsUnmounted())
            {
                return CheckCarCanDriveState.CanDrive;
            }
        }
        partScripts = GetWheelRRHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (!p.IsUnmounted())
            {
                return CheckCarCanDriveState.CanDrive;
            }
        }
        partScripts = GetWheelRLHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (!p.IsUnmounted())
            {
                return CheckCarCanDriveState.CanDrive;
            }
        }

        return CheckCarCanDriveState.MissingWheels;
    }

    /// <summary>
    /// This is the stricter counterpart: any unmounted PartScript under any wheel handle, inactive
    /// ones included, yields MissingWheels. CanDrive results only when every wheel part is mounted.
    /// </summary>
    public CheckCarCanDriveState CheckIfHaveWheels()
    {
        PartScript[] partScripts = GetWheelFRHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (p.IsUnmounted())
            {
                return CheckCarCanDriveState.MissingWheels;
            }
        }
        partScripts = GetWheelFLHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (p.IsUnmounted())
            {
                return CheckCarCanDriveState.MissingWheels;
            }
        }
        partScripts = GetWheelRRHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (p.IsUnmounted())
            {
                return CheckCarCanDriveState.MissingWheels;
            }
        }
        partScripts = GetWheelRLHandle().GetComponentsInChildren<PartScript>(true);
        foreach (PartScript p in partScripts)
        {
            if (p.IsUnmounted())
            {
                return CheckCarCanDriveState.MissingWheels;
            }
        }

        return CheckCarCanDriveState.CanDrive;
    }

    /// <summary>
    /// Scans the active PartScripts under root, and the first unmounted one ends the scan with its
    /// ID kept in checkCarPartsBoltsMissingPartID. The field is left unchanged when all parts are
    /// mounted.
    /// </summary>
    public CheckCarCanDriveState CheckCarPartsAreMounted()
    {
        PartScript[] partScripts = root.GetComponentsInChildren<PartScript>();
        
        foreach (PartScript p in partScripts)
        {
            if (p.IsUnmounted())
            {
                checkCarPartsBoltsMissingPartID = p.GetID();
                return CheckCarCanDriveState.MissingParts;
            }
        }
        return CheckCarCanDriveState.CanDrive;
    }

    /// <summary>
    /// Both negative codes from GetEnginePartsAvgCondition map to EngineDontStart, while any
    /// non-negative average, however low, counts as CanDrive.
    /// </summary>
    public CheckCarCanDriveState CheckIfCarAbleToDrive()
    {
        float a = GetEnginePartsAvgCondition();

        if (a == -2)
        {
            return CheckCarCanDriveState.EngineDontStart;
        }

        if (a == -1)
        {
            return CheckCarCanDriveState.EngineDontStart;
        }

        return CheckCarCanDriveState.CanDrive;
    }

    // Order:
    // CheckIfHaveWheels();
    // CheckCarPartsAreMounted();
    // CheckIfCarAbleToDrive();
    public CheckCarCanDriveState CarCanDrive()
    {
        // The first check that does not return CanDrive decides the result.
        // checkCarPartsBoltsMissingPartID is therefore refreshed only when the wheel check passes,
        // and the engine is evaluated only when all parts are mounted.
        CheckCarCanDriveState whatCanHeHearAboutMe = CheckIfHaveWheels();
        if (whatCanHeHearAboutMe != CheckCarCanDriveState.CanDrive)
        {
            return whatCanHeHearAboutMe;
        }

        whatCanHeHearAboutMe = CheckCarPartsAreMounted();
        if (whatCanHeHearAboutMe != CheckCarCanDriveState.CanDrive)
        {
            return whatCanHeHearAboutMe;
        }
        
        whatCanHeHearAboutMe = CheckIfCarAbleToDrive();
        if (whatCanHeHearAboutMe != CheckCarCanDriveState.CanDrive)
        {
            return whatCanHeHearAboutMe;
        }

        return CheckCarCanDriveState.CanDrive;
    }

}
