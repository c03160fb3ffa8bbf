/*
 * Builds a car under `root` from `Resources` prefabs: six suspension pieces, the engine, the
 * driveshaft and the loose part list. Each Create method destroys the previous instance and
 * instantiates a fresh one. Its matching Set method then applies the stored position, rotation,
 * scale and shape values, so Create must run first. A failed driveshaft load sets
 * `isFatalException`, and after that the engine, driveshaft and part methods return early.
 * `SwapEngine` rebuilds the engine in a coroutine, copies part state from an inventory group onto
 * the new engine's `PartScript` children, and refreshes the root's `PartScriptCuller`.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class CarLoader : MonoBehaviour
{
    /// <summary>
    /// Replaces all six suspension handles. It must run before `SetChassis`, which dereferences
    /// every handle without checking for null.
    /// </summary>
    public void CreateChassis()
    {
        if (s_frontCenter_h)
        {
            // `Destroy` is deferred until the end of the frame, so the old piece is deactivated
            // and moved to the Default layer first. That stops it from showing or being picked up
            // on its old layer alongside the new one during that frame.
            s_frontCenter_h.SetActive(false);
            s_frontCenter_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_frontCenter_h);
        }

        if (s_frontLeft_h)
        {
            s_frontLeft_h.SetActive(false);
            s_frontLeft_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_frontLeft_h);
        }

        if (s_frontRight_h)
        {
            s_frontRight_h.SetActive(false);
            s_frontRight_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_frontRight_h);
        }

        if (s_rearCenter_h)
        {
            s_rearCenter_h.SetActive(false);
            s_rearCenter_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_rearCenter_h);
        }

        if (s_rearLeft_h)
        {
            s_rearLeft_h.SetActive(false);
            s_rearLeft_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_rearLeft_h);
        }

        if (s_rearRight_h)
        {
            s_rearRight_h.SetActive(false);
            s_rearRight_h.layer = LayerMask.NameToLayer("Default");
            Destroy(s_rearRight_h);
        }

        // Each prefab is spawned at the origin as a child of `root`. `SetChassis` later gives it
        // its real height, offset and scale.
        s_frontCenter_h = Instantiate(Resources.Load<GameObject>(s_frontCenterSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_frontCenter_h.name = "FCSusp";

        s_frontLeft_h = Instantiate(Resources.Load<GameObject>(s_frontLeftSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_frontLeft_h.name = "FLSusp";

        s_frontRight_h = Instantiate(Resources.Load<GameObject>(s_frontRightSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_frontRight_h.name = "FRSusp";

        s_rearCenter_h = Instantiate(Resources.Load<GameObject>(s_rearCenterSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_rearCenter_h.name = "RCSusp";

        s_rearLeft_h = Instantiate(Resources.Load<GameObject>(s_rearLeftSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_rearLeft_h.name = "RLSusp";

        s_rearRight_h = Instantiate(Resources.Load<GameObject>(s_rearRightSet),
            Vector3.zero,
            Quaternion.identity,
            root.transform
        );
        s_rearRight_h.name = "RRSusp";
    }

    /// <summary>
    /// Scale comes from the forced value when it is positive, or else from the track width. For
    /// example, a track of 1.5 gives 1.5 × 0.5798742 ≈ 0.87, while a track of 2.0 gives ≈ 1.16,
    /// which the clamp then cuts to 1.1.
    /// </summary>
    public void SetChassis()
    {
        s_scaleFront = (s_forceScaleFront > 0f) ? s_forceScaleFront : (s_frontTrack * 0.5798742f);
        s_scaleRear = (s_forceScaleRear > 0f) ? s_forceScaleRear : (s_rearTrack * 0.5798742f);

        s_scaleFront = Mathf.Clamp(s_scaleFront, 0.1f, 1.1f);
        s_scaleRear = Mathf.Clamp(s_scaleRear, 0.1f, 1.1f);

        // Front pieces sit `s_height` above the root in world Y, and rear pieces sit
        // `s_heightRear` above it.
        s_frontCenter_h.transform.position = s_frontCenter_h.transform.position.SetY(root.transform.position.y + s_height);
        s_frontRight_h.transform.position = s_frontRight_h.transform.position.SetY(root.transform.position.y + s_height);
        s_frontLeft_h.transform.position = s_frontLeft_h.transform.position.SetY(root.transform.position.y + s_height);
        s_rearCenter_h.transform.position = s_rearCenter_h.transform.position.SetY(root.transform.position.y + s_heightRear);
        s_rearRight_h.transform.position = s_rearRight_h.transform.position.SetY(root.transform.position.y + s_heightRear);
        s_rearLeft_h.transform.position = s_rearLeft_h.transform.position.SetY(root.transform.position.y + s_heightRear);

        s_frontCenter_h.transform.localScale = new Vector3(s_scaleFront, s_scaleFront, s_scaleFront);
        // Right and left get opposite X scale signs so one prefab serves both sides as a mirror
        // image. With a scale of 0.8 and `s_sidesFlip` at 1, right is 0.8 and left is −0.8. At −1
        // the signs swap.
        s_frontRight_h.transform.localScale = new Vector3(s_scaleFront * s_sidesFlip, s_scaleFront, s_scaleFront);
        s_frontLeft_h.transform.localScale = new Vector3(-s_scaleFront * s_sidesFlip, s_scaleFront, s_scaleFront);
        s_rearCenter_h.transform.localScale = new Vector3(s_scaleRear, s_scaleRear, s_scaleRear);
        s_rearRight_h.transform.localScale = new Vector3(s_scaleRear * s_sidesFlip, s_scaleRear, s_scaleRear);
        s_rearLeft_h.transform.localScale = new Vector3(-s_scaleRear * s_sidesFlip, s_scaleRear, s_scaleRear);

        // Rotations are reset on every call so an earlier flipped setup doesn't linger. The 180° Y
        // turn is applied only when `s_sidesFlip` is −1.
        s_frontCenter_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        s_rearCenter_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        s_frontRight_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        s_frontLeft_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        s_rearRight_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        s_rearLeft_h.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        if (s_sidesFlip == -1)
        {
            s_frontCenter_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            s_rearCenter_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            s_frontRight_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            s_frontLeft_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            s_rearRight_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            s_rearLeft_h.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }

        s_frontCenter_h.transform.localPosition = s_frontCenter_h.transform.localPosition.SetZ(s_frontAxleStart);
        s_frontRight_h.transform.localPosition = s_frontRight_h.transform.localPosition.SetZ(s_frontAxleStart);
        s_frontLeft_h.transform.localPosition = s_frontLeft_h.transform.localPosition.SetZ(s_frontAxleStart);
        // The rear axle sits one wheelbase behind the front axle along local Z. For example, a
        // start of 1.3 and a wheelbase of 2.5 put it at −1.2.
        s_rearCenter_h.transform.localPosition = s_rearCenter_h.transform.localPosition.SetZ(s_frontAxleStart - s_wheelBase);
        s_rearRight_h.transform.localPosition = s_rearRight_h.transform.localPosition.SetZ(s_frontAxleStart - s_wheelBase);
        s_rearLeft_h.transform.localPosition = s_rearLeft_h.transform.localPosition.SetZ(s_frontAxleStart - s_wheelBase);

        // Side pieces are spread to half the track on each side of the centre line. The centre
        // pieces keep their X.
        s_frontRight_h.transform.localPosition = s_frontRight_h.transform.localPosition.SetX(s_frontTrack * 0.5f);
        s_frontLeft_h.transform.localPosition = s_frontLeft_h.transform.localPosition.SetX(-s_frontTrack * 0.5f);
        s_rearRight_h.transform.localPosition = s_rearRight_h.transform.localPosition.SetX(s_rearTrack * 0.5f);
        s_rearLeft_h.transform.localPosition = s_rearLeft_h.transform.localPosition.SetX(-s_rearTrack * 0.5f);

        //Resprings
        Transform czapkaAmorPrzod = s_frontRight_h.transform.Find("czapkaAmorPrzod_1(0)");

        if (!!czapkaAmorPrzod)
        {
            // The rest position is cached on the first call, when the field is still zero. Later
            // calls then offset from that rest position, so repeated `SetChassis` calls don't push
            // the piece further each time.
            if (czapkaOldPos == Vector3.zero)
            {
                czapkaOldPos = czapkaAmorPrzod.localPosition;
            }
            czapkaAmorPrzod.localPosition = czapkaOldPos + czapkaAmorPrzod.up * s_frontSpringLength;
            // The left-side lookup happens only when the right-side piece exists. It reuses the
            // rest position cached from the right side.
            czapkaAmorPrzod = s_frontLeft_h.transform.Find("czapkaAmorPrzod_1(0)");
            if (!!czapkaAmorPrzod)
            {
                czapkaAmorPrzod.localPosition = czapkaOldPos + czapkaAmorPrzod.up * s_frontSpringLength;
            }
        }

        Transform sprezynnaPrzod = s_frontRight_h.transform.Find("sprezynnaPrzod_1(0)");
        if (!!sprezynnaPrzod)
        {
            if (sprezynaOldPos == Vector3.zero)
            {
                sprezynaOldPos = sprezynnaPrzod.localPosition;
            }
            // The spring moves half as far as the cap and stretches in Y. With a spring length of
            // 0.2 it shifts 0.1 along its up axis, and its Y scale becomes 1 + 5.5 × 0.2 = 2.1.
            sprezynnaPrzod.localPosition = sprezynaOldPos + sprezynnaPrzod.up * (s_frontSpringLength * 0.5f);
            sprezynnaPrzod.localScale = sprezynnaPrzod.localScale.SetY(1f + 5.5f * s_frontSpringLength);
            sprezynnaPrzod = s_frontLeft_h.transform.Find("sprezynnaPrzod_1(0)");
            if (!!sprezynnaPrzod)
            {
                sprezynnaPrzod.localPosition = sprezynaOldPos + sprezynnaPrzod.up * (s_frontSpringLength * 0.5f);
                sprezynnaPrzod.localScale = sprezynnaPrzod.localScale.SetY(1f + 5.5f * s_frontSpringLength);
            }
        }

        Transform palakWAmorku = s_frontRight_h.transform.Find("amortyzatorPrzod_1(0)/gora");
        if (!!palakWAmorku)
        {
            if (palakWAmorkuOldPos == Vector3.zero)
            {
                palakWAmorkuOldPos = palakWAmorku.localPosition;
            }
            palakWAmorku.localPosition = palakWAmorkuOldPos + palakWAmorku.up * s_frontSpringLength;
        }
        // Unlike the two blocks above, the left-side piece here is looked up even when the
        // right-side one was not found. It uses whatever value `palakWAmorkuOldPos` holds at that
        // point.
        palakWAmorku = s_frontLeft_h.transform.Find("amortyzatorPrzod_1(0)/gora");
        if (!!palakWAmorku)
        {
            palakWAmorku.localPosition = palakWAmorkuOldPos + palakWAmorku.up * s_frontSpringLength;
        }
    }

    public void CreateEngine()
    {
        if (isFatalException)
            return;

        if (e_engine_h)
        {
            e_engine_h.SetActive(false);
            Destroy(e_engine_h);
        }

        // The DLC ownership check is skipped in the `Car_Editor` and `Showroom_2` scenes.
        // Everywhere else, an engine whose item needs an unowned DLC is reported through
        // `DLCError`. `e_type` is then overwritten with "#Dummy", so later calls also load the
        // dummy.
        if (SceneManager.GetActiveScene().name != "Car_Editor")
        {
            if (SceneManager.GetActiveScene().name != "Showroom_2")
            {
                GameInventory.PartProperty Item2 = GameInventory.Get().GetItemProperty(e_type);
                if (Item2 != null)
                {
                    if (!SteamScript.GetDLC(Item2.DLC - 1 ))
                    {
                        if (!!DLCError.Instance)
                            DLCError.Instance.AddToList(Localization.Instance.Get("!" + e_type));
                        e_type = "#Dummy";
                    }
                }
            }
        }

		
		// A non-empty `engineSwap` takes priority over `e_type`.
		UnityEngine.Object swapResource = Resources.Load(string.IsNullOrEmpty(engineSwap) ? e_type : engineSwap);

        if (!swapResource)
        {

            Debug.LogWarning("Problem CreateEngine" + swapResource + "  " + e_type);
            // On a failed load the old engine has already been destroyed and nothing replaces it.
            // `SetEngine` will then log its own warning.
            return;
        }

        e_engine_h = Instantiate(swapResource,
            Vector3.zero,
            Quaternion.identity,
            root.transform
        ) as GameObject;
		e_engine_h.name = swapResource.name;
			
        idleRpm = GetEngineData("idleRpm");
        // Both torque values are scaled by `e_scale` over the prefab's `scaleDiv`. For example,
        // 300 peak torque with `e_scale` 1.2 and `scaleDiv` 1.0 gives 360.
        idleRpmTorque = GetEngineData("idleRpmTorque") * (e_scale / GetEngineData("scaleDiv"));
        idleRpmCurveBias = GetEngineData("idleRpmCurveBias");
        peakRpm = GetEngineData("peakRpm");
        peakRpmTorque = GetEngineData("peakRpmTorque") * (e_scale / GetEngineData("scaleDiv"));
        peakRpmCurveBias = GetEngineData("peakRpmCurveBias");
        maxRpm = GetEngineData("maxRpm");
        inertia = GetEngineData("inertia");
        engineFrictionTorque = GetEngineData("engineFrictionTorque");
        engineFrictionRotational = GetEngineData("engineFrictionRotational");
        engineFrictionViscous = GetEngineData("engineFrictionViscous");
        limiterTriggerRpm = GetEngineData("limiterTriggerRpm");
        // Block links are rebuilt only for swapped engines, after the new engine is in the
        // hierarchy, so the search from `root` can find its parts.
        if (!string.IsNullOrEmpty(engineSwap))
        {
            RedoneEnginePartScriptBlocks();
        }
    }

    /// <summary>
    /// Applies the stored transform with a uniform scale. It warns instead of throwing when
    /// `CreateEngine` left no engine.
    /// </summary>
    public void SetEngine()
    {
        if (isFatalException)
            return;

        if (!e_engine_h)
        {
            Debug.LogWarning("Problem SetEngine");
            return;
        }

        e_engine_h.transform.localPosition = e_position;
        e_engine_h.transform.localEulerAngles = e_rotation;
        e_engine_h.transform.localScale = new Vector3(e_scale, e_scale, e_scale);
    }

    /// <summary>
    /// Loads whatever `engineSwap` or `e_type` currently hold. This coroutine doesn't set them, so
    /// the caller chooses the target engine before starting it.
    /// </summary>
    public IEnumerator SwapEngine(NewGroupItem groupItem)
    {
        if (e_engine_h == null)
        {
            yield break;
        }
        Debug.Log("Swap engine: " + e_engine_h.name + " on " + groupItem.GroupName);
        // `DestroyImmediate` removes the old engine and its `PartScript` children at once. Waiting
        // for the end of the frame lets that removal settle before the new engine is built.
        DestroyImmediate(e_engine_h);
        e_engine_h = null;
        yield return new WaitForEndOfFrame();
        CreateEngine();
        SetEngine();
        if (e_engine_h == null)
        {
            yield break;
        }

        Component[] chlidrensPS = e_engine_h.gameObject.GetComponentsInChildren(typeof(PartScript));
        foreach (PartScript ps in chlidrensPS)
        {
            string partScriptName = ps.gameObject.name;
            // A child is matched to an inventory entry when the entry's ID equals the child's
            // GameObject name. `IndexOf` then gives that entry's position, or −1 when there is no
            // match.
            int index = groupItem.ItemList.IndexOf(groupItem.ItemList.Find(inventoryItem => { return inventoryItem.ID == partScriptName; }));
            if (index == -1)
            {
                // Unmatched children that are not in special group 1 are unmounted and moved to
                // layer 16.
                if (GameInventory.Get().GetItemProperty(partScriptName).SpecialGroup == 1)
                {
                    // if this is a special item let's leave it alone
                    continue;
                }
                StartCoroutine(ps.UnMountByGroup(false));
                ps.SetLayerRecursively(16); // hide item
            }
            else
            {
                ps.TunePart(groupItem.ItemList[index].GetNormalID());
                ps.SetCondition(groupItem.ItemList[index].Condition);
                ps.SetIsExamined(groupItem.ItemList[index].IsExamined);
                ps.SetQuality(groupItem.ItemList[index].GetItemQuality());
                // Removing the entry changes the caller's `ItemList`. A second child with the same
                // name then matches the next entry with that ID, not the same one again.
                groupItem.ItemList.RemoveAt(index); // not strictly necessary, but avoid double assignment issues later
            }
        }

        // we've changed a car from how it was originally, check for hidden parts and turn on/off as appropriate
        PartScriptCuller psc = null;
        // An existing culler on `root` is reused. A new one is also registered with
        // `PartScriptCullerManager`. `Init` runs in both cases so hidden parts match the new
        // engine.
        if (!!root.GetComponent<PartScriptCuller>())
        {
            psc = root.GetComponent<PartScriptCuller>();
        }
        else
        {
            psc = root.AddComponent<PartScriptCuller>();
            Singleton<PartScriptCullerManager>.Instance.Add(psc);
        }
        psc.Init();
    }

    /// <summary>
    /// More than one option is needed, so an array holding a single engine does not count as
    /// swappable.
    /// </summary>
    public bool SupportsEngineSwap()
    {
        if (e_swapoptions != null && e_swapoptions.Length > 1)
        {
            return true;
        }
        return false;
    }

    public string[] GetEngineSwapOptions()
    {
        // Returns the field's own array, so any change a caller makes to it changes the options
        // stored here.
        return e_swapoptions;
    }

    public bool CanSwapEngineTo(string engine)
    {
        // `Contains` uses default string equality, so the name must match an option exactly,
        // including case.
        if (e_swapoptions != null && e_swapoptions.Contains(engine))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks through every mounted `PartScript` under `root` for unblock entries containing the
    /// swapped engine's name followed by a comma, and makes the named part blocked by that script
    /// again. For example, with `engineSwap` "V8", an entry "V8,sump" would match.
    /// </summary>
    private void RedoneEnginePartScriptBlocks()
    {
        if (!root)
        {
            return;
        }

        PartScript[] PartScripts = root.GetComponentsInChildren<PartScript>();

        foreach (PartScript ps in PartScripts)
        {
            if (ps.IsUnmounted())
                continue;

            if (ps.unblockOnUnmountName.Length > 0)
            {
                foreach (string foundPartName in ps.unblockOnUnmountName)
                {
                    if (foundPartName.Contains(engineSwap + ","))
                    {
                        Debug.Log("Redone block after swap: " + ps.name);
                        PartScript foundPS = ps.LookForPart(foundPartName);
                        if (foundPS != null)
                        {
                            foundPS.AddToBlockedBy(ps);
                            Debug.Log("AddToBlockedBy : " + foundPS.name);
                        }
                    }
                }
            }
        }
    }

    public void CreateDriveshaft()
    {
        if (isFatalException)
            return;

        if (ds_h)
        {
            ds_h.SetActive(false);
            ds_h.layer =  LayerMask.NameToLayer("Default");
            Destroy(ds_h);
        }

        // An empty type means the car has no driveshaft. Any old one is still destroyed above
        // before returning.
        if (ds_type == string.Empty)
            return;

        UnityEngine.Object swapResource = Resources.Load(ds_type);

        if (!swapResource)
        {
            Debug.LogWarning("Problem z CreateDriveshaft " + ds_type);
            // Unlike a missing engine, a missing driveshaft prefab sets `isFatalException`. That
            // stops the later engine, driveshaft and part steps.
            isFatalException = true;
            return;
        }

        ds_h = Instantiate(swapResource,
            Vector3.zero,
            Quaternion.identity,
            root.transform
        ) as GameObject;
    }

    public void SetDriveshaft()
    {
        if (isFatalException)
            return;

        if (ds_h == null)
        {
            return;
        }

        ds_h.transform.localPosition = ds_position;
        ds_h.transform.localEulerAngles = ds_rotation;
        ds_h.transform.localScale = new Vector3(ds_scale, ds_scale, ds_scale);

        Transform rearJoin = ds_h.transform.Find("walNapedowy_1(0)/koncowka_tyl");
        Transform frontJoin = ds_h.transform.Find("walNapedowy_1(0)/koncowka_przod");
        Transform middleJoin = ds_h.transform.Find("walNapedowy_1(0)/srodek_tyl");

        // The middle and rear joints are both placed `ds_length` along the middle joint's right
        // axis from the front joint, which stretches the shaft to the wanted length.
        middleJoin.position = frontJoin.position + middleJoin.transform.right * ds_length;
        rearJoin.position = frontJoin.position + middleJoin.transform.right * ds_length;

        ds_h.transform.localEulerAngles = ds_rotation;
        // The end pieces get the opposite of the shaft's Z rotation in their local frame.
        rearJoin.transform.localEulerAngles = new Vector3(0f, 0f, -ds_rotation.z);
        frontJoin.transform.localEulerAngles = new Vector3(0f, 0f, -ds_rotation.z);

        //Can't use normal parts, because they are being baked
        Transform frontJoinMounts = ds_h.transform.Find("koncowka_przod_mounts");
        if (!!frontJoinMounts)
        {
            frontJoinMounts.position = frontJoin.position;
            frontJoinMounts.localRotation = frontJoin.transform.localRotation;
        }
        Transform rearJoinMounts = ds_h.transform.Find("koncowka_tyl_mounts");
        if (!!rearJoinMounts)
        {
            rearJoinMounts.position = rearJoin.position;
            rearJoinMounts.localRotation = rearJoin.transform.localRotation;
        }

        // Baking comes last, so every joint and mount must already be in place when it runs.
        CarHelper.BakeMesh(ds_h);
    }

    /// <summary>
    /// Re-instantiates every part from its `p_name` resource and logs each missing one. It then
    /// renames duplicates so every handle name is unique.
    /// </summary>
    public void CreateParts()
    {
        if (isFatalException)
        {
            Debug.LogError("Fatal exception");
            return;
        }

        int z = 0;
        foreach (Part p in Parts)
        {
            if (p.p_handle)
            {
                p.p_handle.SetActive(false);
                Destroy(p.p_handle);
            }

            UnityEngine.Object swapResource = Resources.Load(p.p_name);
            if (swapResource)
            {
                p.p_handle = Instantiate(swapResource,
                    Vector3.zero,
                    Quaternion.identity,
                    root.transform
                ) as GameObject;
                p.p_handle.name = swapResource.name;
				
                z++;
            }
            else
            {
                Debug.Log("No Part " + p.p_name);
            }
        }

        // Names already handled are kept in this list, so each group of duplicates is renamed only
        // once. Renamed handles no longer match their group either.
        List<string> listOfPartsWithSpecificNames = new List<string>();
        foreach (Part part in Parts)
        {
            if (part == null)
                continue;
            if (!part.p_handle)
            {
                continue;
            }
            List<Part> returnedList = Parts.Where(p => p != null && p.p_handle != null 
                                       && p.p_handle.name == part.p_handle.name 
                                       && listOfPartsWithSpecificNames.IndexOf(p.p_handle.name) == -1).ToList();
            if (returnedList == null)
                continue;
            if (returnedList.Count < 2)
            {
                continue;
            }
            // Present isn't enough to do a not contains, the specifc names need to be non existent,
            // we'll always have 1 match on the list for this
            listOfPartsWithSpecificNames.Add(part.p_handle.name);
            // The first handle keeps its name and the rest get a running suffix. Three "bolt"
            // handles become "bolt", "bolt1" and "bolt2".
            int j = 0;
            foreach (Part specificNamePart in returnedList)
            {
                if (j > 0)
                {
                    specificNamePart.p_handle.name = specificNamePart.p_handle.name + j;
                }
                j++;
            }
        }
    }

    /// <summary>
    /// Parts that failed to load have no handle and are skipped.
    /// </summary>
    public void SetParts()
    {
        if (isFatalException)
            return;

        foreach (Part p in Parts)
        {
            if (!p.p_handle)
            {
                continue;
            }

            p.p_handle.transform.localPosition = p.p_position;
            p.p_handle.transform.localEulerAngles = p.p_rotation;

            // A reflected part is mirrored by a negative X scale. For example, a scale of 1.0
            // becomes (−1, 1, 1).
            if (p.p_reflection)
            {
                p.p_handle.transform.localScale = new Vector3(-p.p_scale, p.p_scale, p.p_scale);
            }
            else
            {
                p.p_handle.transform.localScale = new Vector3(p.p_scale, p.p_scale, p.p_scale);
            }
        }
    }
}
