/*
 * Builds, sizes and places the four wheels of the car this partial class loads. CreateWheels tears
 * down any existing wheel objects. It then loads rim and tire prefabs from Resources by the paths
 * stored in the tire array, in the order 0 front left, 1 front right, 2 rear left, 3 rear right,
 * and parents them under the four suspension holders. DoWheelMath turns each entry's rim size,
 * width and tire size into blend-shape weights, tire scales and holder box sizes.
 * UpdateWheelMeshCollider rebakes the colliders, and SetWheelSize edits one entry and reruns the
 * math, offset and bolt steps. A failed prefab load sets isFatalException, and most methods here
 * return early once it is set; rimOneSize makes the resize and collider paths skip.
 */
using UnityEngine;

public partial class CarLoader : MonoBehaviour
{
    #region Wheels
    /// <summary>
    /// Rebuilds all four wheels from the tire array. Rims are spawned in the order front right,
    /// front left, rear right, rear left, and tires follow in that same order. Any failed load
    /// returns at once with isFatalException set, so the wheels after that point are not created.
    /// </summary>
    public void CreateWheels()
    {
        // This method only ever sets the flag, so after one failed load every later call here
        // returns without touching the wheels.
        if(isFatalException)
            return;
        //remove wheels that already exist before creating new ones
        if (w_frontRightWheel_h)
        {
            // Destroy only removes the object at the end of the frame, so the old rim is moved to
            // the Default layer first to take it off its current layer for the rest of this frame.
            w_frontRightWheel_h.layer = LayerMask.NameToLayer("Default");
            // Any WheelBolts on the old rim gets ClearBolts while the rim still exists; the same
            // teardown repeats for the other three wheels below.
            WheelBolts oldBolts = w_frontRightWheel_h.GetComponent<WheelBolts>();
            if (oldBolts)
            {
                oldBolts.ClearBolts();
            }
            // The field still points at the destroyed object until the Instantiate below reassigns
            // it, so nothing between these steps may read it as a live wheel.
            Destroy(w_frontRightWheel_h);
        }
        if (w_frontLeftWheel_h)
        {
            w_frontLeftWheel_h.layer = LayerMask.NameToLayer("Default");
            WheelBolts oldBolts = w_frontLeftWheel_h.GetComponent<WheelBolts>();
            if (oldBolts)
            {
                oldBolts.ClearBolts();
            }
            Destroy(w_frontLeftWheel_h);
        }
        if (w_rearRightWheel_h)
        {
            w_rearRightWheel_h.layer = LayerMask.NameToLayer("Default");
            WheelBolts oldBolts = w_rearRightWheel_h.GetComponent<WheelBolts>();
            if (oldBolts)
            {
                oldBolts.ClearBolts();
            }
            Destroy(w_rearRightWheel_h);
        }
        if (w_rearLeftWheel_h)
        {
            w_rearLeftWheel_h.layer = LayerMask.NameToLayer("Default");
            WheelBolts oldBolts = w_rearLeftWheel_h.GetComponent<WheelBolts>();
            if (oldBolts)
            {
                oldBolts.ClearBolts();
            }
            Destroy(w_rearLeftWheel_h);
        }

        //------------
        // FRONT RIGHT         

        //rims
        GameObject w_rim = Resources.Load<GameObject>(tire[1].w_rim);
        // A null prefab from Resources.Load (no resource at that path) stops the build; the wheels
        // destroyed above are not replaced. Front right reads tire[1] because of the array's FL,
        // FR, RL, RR order.
        if (!w_rim)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z felga");
            return;
        }
        // The rim is parented to the front-right holder and its local position is zeroed so it
        // sits on the holder's origin. The name is copied from the prefab to drop the "(Clone)"
        // suffix Instantiate adds, and DoWheelMath later passes that name to FlipRimIfShould when
        // the rim has no PartScript.
        w_frontRightWheel_h = Instantiate(w_rim, Vector3.zero, Quaternion.identity, s_frontRight_h.transform);
        w_frontRightWheel_h.name = w_rim.name;
        w_frontRightWheel_h.transform.localPosition = Vector3.zero;
        // With s_sidesFlip at -1 the right-side rims get a 180 degree yaw, while the left rims
        // stay at zero in both branches; SetWheelSize also multiplies the rim's x scale by
        // s_sidesFlip.
        if (s_sidesFlip == -1)
        {
            w_frontRightWheel_h.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            w_frontRightWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        //---------------------------------------------------------
        // FRONT LEFT
        w_rim = Resources.Load<GameObject>(tire[0].w_rim);
        // Front left reads tire[0]; same load, fail and place steps as the front right.
        if (!w_rim)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z felga");
            return;
        }
        w_frontLeftWheel_h = Instantiate(w_rim, Vector3.zero, Quaternion.identity, s_frontLeft_h.transform);
        w_frontLeftWheel_h.name = w_rim.name;
        // Local position is zeroed after parenting so the rim sits exactly on the holder whatever
        // the prefab's own offset.
        w_frontLeftWheel_h.transform.localPosition = Vector3.zero;
        if (s_sidesFlip == -1)
        {
            w_frontLeftWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            w_frontLeftWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        //---------------------------------------------------------
        // REAR RIGHT
        w_rim = Resources.Load<GameObject>(tire[3].w_rim);
        // Rear right reads tire[3].
        if (!w_rim)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z felga");
            return;
        }
        w_rearRightWheel_h = Instantiate(w_rim, Vector3.zero, Quaternion.identity, s_rearRight_h.transform);
        w_rearRightWheel_h.name = w_rim.name;
        //---------
        w_rearRightWheel_h.transform.localPosition = Vector3.zero;
        // Rear right mirrors the front right: a 180 degree yaw only when s_sidesFlip is -1.
        if (s_sidesFlip == -1)
        {
            w_rearRightWheel_h.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            w_rearRightWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        //---------------------------------------------------------
        // REAR LEFT
        w_rim = Resources.Load<GameObject>(tire[2].w_rim);
        // Rear left reads tire[2].
        if (!w_rim)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z felga");
            return;
        }
        w_rearLeftWheel_h = Instantiate(w_rim, Vector3.zero, Quaternion.identity, s_rearLeft_h.transform);
        w_rearLeftWheel_h.name = w_rim.name;
        //---------
        w_rearLeftWheel_h.transform.localPosition = Vector3.zero;
        // Both branches leave the rear left rim unrotated, matching the front left.
        if (s_sidesFlip == -1)
        {
            w_rearLeftWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            w_rearLeftWheel_h.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        //---------------------------------------------------------
        //Tires            

        if(w_frontRightWheel_h.transform.childCount == 0)
        {
            //no child
            rimOneSize = true;
        }

        //-------------
        // FRONT RIGHT 
        GameObject w_tire = Resources.Load<GameObject>(tire[1].w_tire);
        // rimOneSize has just been set when the front-right rim has no children; only that rim is
        // checked, and nothing in this file resets the flag to false, so it also applies to the
        // other three wheels and to later rebuilds.
        if (!w_tire)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z opona " + tire[1].w_tire);
            return;
        }
        // The tire is parented under the rim so it moves with it, and it is later found by the
        // name "tire". When both objects carry a PartScript, the tire is registered to unmount
        // with the rim. If a GameInventory instance exists, the tire also gets the ID the
        // inventory returns for its resource path.
        GameObject w_spawnedTire = Instantiate(w_tire, Vector3.zero, Quaternion.identity, w_frontRightWheel_h.transform);
        if (w_frontRightWheel_h.GetComponent<PartScript>() && w_spawnedTire.GetComponent<PartScript>())
        {
            w_frontRightWheel_h.GetComponent<PartScript>().AddToUnmountWith(w_spawnedTire.GetComponent<PartScript>());
            if (GameInventory.Get())
            {
                w_spawnedTire.GetComponent<PartScript>().SetID(GameInventory.Get().WhatIsMyID(tire[1].w_tire));
            }
        }
        w_spawnedTire.name = "tire";
        w_spawnedTire.transform.localPosition = Vector3.zero;
        // When the rim is not one-piece, blend shape 0 of the tire starts at the raw w_tireSize;
        // DoWheelMath later overwrites this same weight with its computed profile value.
        if(!rimOneSize)
            w_spawnedTire.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, tire[1].w_tireSize);

        //---------
        // FRONT LEFT
        w_tire = Resources.Load<GameObject>(tire[0].w_tire);
        // Front-left tire: same load, registration and naming steps, using tire[0].
        if (!w_tire)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z opona" + tire[0].w_tire);
            return;
        }
        // The tire goes under the front-left rim just spawned, so the rim loop above must have
        // completed before this runs.
        w_spawnedTire = Instantiate(w_tire, Vector3.zero, Quaternion.identity, w_frontLeftWheel_h.transform);
        if (w_frontLeftWheel_h.GetComponent<PartScript>() && w_spawnedTire.GetComponent<PartScript>())
        {
            w_frontLeftWheel_h.GetComponent<PartScript>().AddToUnmountWith(w_spawnedTire.GetComponent<PartScript>());
            if (GameInventory.Get())
            {
                w_spawnedTire.GetComponent<PartScript>().SetID(GameInventory.Get().WhatIsMyID(tire[0].w_tire));
            }
        }
        w_spawnedTire.name = "tire";
        w_spawnedTire.transform.localPosition = Vector3.zero;
        if (!rimOneSize)
            w_spawnedTire.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, tire[0].w_tireSize);
        //---------
        // REAR RIGHT
        w_tire = Resources.Load<GameObject>(tire[3].w_tire);
        // Rear-right tire uses tire[3].
        if (!w_tire)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z opona" + tire[3].w_tire);
            return;
        }
        w_spawnedTire = Instantiate(w_tire, Vector3.zero, Quaternion.identity, w_rearRightWheel_h.transform);
        if (w_rearRightWheel_h.GetComponent<PartScript>() && w_spawnedTire.GetComponent<PartScript>())
        {
            w_rearRightWheel_h.GetComponent<PartScript>().AddToUnmountWith(w_spawnedTire.GetComponent<PartScript>());
            if (GameInventory.Get())
            {
                w_spawnedTire.GetComponent<PartScript>().SetID(GameInventory.Get().WhatIsMyID(tire[3].w_tire));
            }
        }
        w_spawnedTire.name = "tire";
        w_spawnedTire.transform.localPosition = Vector3.zero;
        if (!rimOneSize)
            w_spawnedTire.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, tire[3].w_tireSize);
        //---------
        // REAR LEFT
        w_tire = Resources.Load<GameObject>(tire[2].w_tire);
        // Rear-left tire uses tire[2]; it is the last object created, so reaching the end means
        // all eight prefabs loaded.
        if (!w_tire)
        {
            isFatalException = true;
            Debug.LogWarning("Problem z opona" + tire[2].w_tire);
            return;
        }
        w_spawnedTire = Instantiate(w_tire, Vector3.zero, Quaternion.identity, w_rearLeftWheel_h.transform);
        if (w_rearLeftWheel_h.GetComponent<PartScript>() && w_spawnedTire.GetComponent<PartScript>())
        {
            w_rearLeftWheel_h.GetComponent<PartScript>().AddToUnmountWith(w_spawnedTire.GetComponent<PartScript>());
            if (GameInventory.Get())
            {
                w_spawnedTire.GetComponent<PartScript>().SetID(GameInventory.Get().WhatIsMyID(tire[2].w_tire));
            }
        }
        w_spawnedTire.name = "tire";
        w_spawnedTire.transform.localPosition = Vector3.zero;
        if (!rimOneSize)
            w_spawnedTire.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, tire[2].w_tireSize);
        //---------
    }

    /// <summary>
    /// Rebuilds the mesh colliders of all four wheels, and only when addInteractiveObject is set.
    /// It reads the wheel fields, so it must run after CreateWheels has filled them.
    /// </summary>
    public void CreateWheelsIO()
    {
        if (isFatalException)
            return;
        if (!addInteractiveObject)
            return;

        UpdateWheelMeshCollider(WheelType.FrontLeft);
        UpdateWheelMeshCollider(WheelType.FrontRight);
        UpdateWheelMeshCollider(WheelType.RearLeft);
        UpdateWheelMeshCollider(WheelType.RearRight);
    }

    /// <summary>
    /// For one wheel, replaces colliders baked from skinned meshes. Rim children 0 and 1 are baked
    /// onto the rim object, and the tire is baked onto itself. One-piece rims return early because
    /// they have no child meshes to bake.
    /// </summary>
    public void UpdateWheelMeshCollider(WheelType wheelType)
    {
        if (isFatalException)
            return;
        if (rimOneSize)
            return;
        // Each case repeats the same three steps on a different wheel field; the default case does
        // nothing.
        switch (wheelType)
        {
            case WheelType.FrontLeft:
                //Delete old MC's if there exists       
                if (w_frontLeftWheel_h.GetComponents<MeshCollider>().Length > 0)
                {
                    // Destroy is deferred to the end of the frame, so the second GetComponents
                    // call still returns both colliders and index 1 is the original second one.
                    // The branch expects that a rim with any MeshCollider has at least two of
                    // them, one per baked child.
                    Destroy(w_frontLeftWheel_h.GetComponents<MeshCollider>()[0]);
                    Destroy(w_frontLeftWheel_h.GetComponents<MeshCollider>()[1]);
                }
                //Create New Mesh Colliders           
                CarHelper.BakeSkinnedMesh(w_frontLeftWheel_h.transform.GetChild(0).gameObject, w_frontLeftWheel_h);
                // Children are taken by index. The rim prefab's first two children must therefore
                // be the skinned rim parts; the tire, added later by CreateWheels, comes after
                // them.
                CarHelper.BakeSkinnedMesh(w_frontLeftWheel_h.transform.GetChild(1).gameObject, w_frontLeftWheel_h);
                // The tire's previous collider is removed, and its new one is baked onto the tire
                // object rather than the rim, so it stays with the tire.
                Destroy(w_frontLeftWheel_h.transform.Find("tire").GetComponent<MeshCollider>());
                CarHelper.BakeSkinnedMesh(w_frontLeftWheel_h.transform.Find("tire").gameObject, w_frontLeftWheel_h.transform.Find("tire").gameObject);
                break;
            case WheelType.FrontRight:
                //Delete old MC's if there exists
                if (w_frontRightWheel_h.GetComponents<MeshCollider>().Length > 0)
                {
                    // Same index assumption as the front-left case: if any MeshCollider is
                    // present, two are expected on the rim.
                    Destroy(w_frontRightWheel_h.GetComponents<MeshCollider>()[0]);
                    Destroy(w_frontRightWheel_h.GetComponents<MeshCollider>()[1]);
                }
                //Create New Mesh Colliders               
                CarHelper.BakeSkinnedMesh(w_frontRightWheel_h.transform.GetChild(0).gameObject, w_frontRightWheel_h);
                CarHelper.BakeSkinnedMesh(w_frontRightWheel_h.transform.GetChild(1).gameObject, w_frontRightWheel_h);
                Destroy(w_frontRightWheel_h.transform.Find("tire").GetComponent<MeshCollider>());
                CarHelper.BakeSkinnedMesh(w_frontRightWheel_h.transform.Find("tire").gameObject, w_frontRightWheel_h.transform.Find("tire").gameObject);
                break;
            case WheelType.RearLeft:
                //Delete old MC's if there exists
                if (w_rearLeftWheel_h.GetComponents<MeshCollider>().Length > 0)
                {
                    // Rear left repeats the front-left steps on its own rim.
                    Destroy(w_rearLeftWheel_h.GetComponents<MeshCollider>()[0]);
                    Destroy(w_rearLeftWheel_h.GetComponents<MeshCollider>()[1]);
                }
                //Create New Mesh Colliders             
                CarHelper.BakeSkinnedMesh(w_rearLeftWheel_h.transform.GetChild(0).gameObject, w_rearLeftWheel_h);
                CarHelper.BakeSkinnedMesh(w_rearLeftWheel_h.transform.GetChild(1).gameObject, w_rearLeftWheel_h);
                Destroy(w_rearLeftWheel_h.transform.Find("tire").GetComponent<MeshCollider>());
                CarHelper.BakeSkinnedMesh(w_rearLeftWheel_h.transform.Find("tire").gameObject, w_rearLeftWheel_h.transform.Find("tire").gameObject);
                break;
            case WheelType.RearRight:
                //Delete old MC's if there exists
                if (w_rearRightWheel_h.GetComponents<MeshCollider>().Length > 0)
                {
                    // Rear right repeats the same steps; both destroys still see the full list,
                    // because Destroy is deferred.
                    Destroy(w_rearRightWheel_h.GetComponents<MeshCollider>()[0]);
                    Destroy(w_rearRightWheel_h.GetComponents<MeshCollider>()[1]);
                }
                //Create New Mesh Colliders               
                CarHelper.BakeSkinnedMesh(w_rearRightWheel_h.transform.GetChild(0).gameObject, w_rearRightWheel_h);
                CarHelper.BakeSkinnedMesh(w_rearRightWheel_h.transform.GetChild(1).gameObject, w_rearRightWheel_h);
                Destroy(w_rearRightWheel_h.transform.Find("tire").GetComponent<MeshCollider>());
                CarHelper.BakeSkinnedMesh(w_rearRightWheel_h.transform.Find("tire").gameObject, w_rearRightWheel_h.transform.Find("tire").gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does wheel dimension update.
    /// </summary>
    public bool DoWheelMath()
    {
        // Recomputes the geometry of all four wheels at once from the tire array and the
        // front/rear scales, then returns true; it returns false only when the fatal flag is set.
        if(isFatalException)
            return false;
        //scale factor
        float s_sF = 1.0f / s_scaleFront;
        float s_sR = 1.0f / s_scaleRear;

        float origProfileHeight = 0.692f;

        //original that is from the mesh itself
        float s_DefFront = 29.60f * s_scaleFront;
        float s_DefRear = 29.60f * s_scaleRear;

        //current user data
        float[] rimSize = new float[4];
        // Rim sizes are multiplied by 2.54. For example, w_rimSize 17 gives 43.18, which later
        // steps compare against the scaled 29.6 and 30 references.
        rimSize[0] = tire[0].w_rimSize * 2.54f; //FL
        rimSize[1] = tire[1].w_rimSize * 2.54f; //FR
        rimSize[2] = tire[2].w_rimSize * 2.54f; //RL
        rimSize[3] = tire[3].w_rimSize * 2.54f; //RR

        //user's wheel diameter minus default
        #region Rim Mesh Update values
        float[] minusRim = new float[4];
        minusRim[0] = rimSize[0] - s_DefFront; //FL rim change
        minusRim[1] = rimSize[1] - s_DefFront; //FR
        minusRim[2] = rimSize[2] - s_DefRear; //RL
        minusRim[3] = rimSize[3] - s_DefRear; //RR

        float[] rimFix = new float[4];
        // Worked example with s_scaleFront 1 and w_rimSize 17: 43.18 minus 29.6 is 13.58, and
        // 13.58 / 0.692 * 1 is about 19.62. That value becomes the weight of blend shape 0 on the
        // rim children named srodek and szerokosc.
        rimFix[0] = minusRim[0] / origProfileHeight * s_sF; //FL
        rimFix[1] = minusRim[1] / origProfileHeight * s_sF; //FR
        rimFix[2] = minusRim[2] / origProfileHeight * s_sR; //RL
        rimFix[3] = minusRim[3] / origProfileHeight * s_sR; //RR
        //applying it to the rim meshes
        w_frontRightWheel_h.transform.Find("srodek").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[1]);
        w_frontRightWheel_h.transform.Find("szerokosc").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[1]);
        w_frontLeftWheel_h.transform.Find("srodek").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[0]);
        w_frontLeftWheel_h.transform.Find("szerokosc").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[0]);
        w_rearRightWheel_h.transform.Find("srodek").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[3]);
        w_rearRightWheel_h.transform.Find("szerokosc").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[3]);
        w_rearLeftWheel_h.transform.Find("srodek").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[2]);
        w_rearLeftWheel_h.transform.Find("szerokosc").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, rimFix[2]);
        #endregion
        #region Rim Tire Resize

        float HARDOFF = 1.41782f;
        float maxSubstract = 20.080069f;       

        s_DefFront = 30.0f * s_scaleFront;
        s_DefRear = 30.0f * s_scaleRear;
        float[] rimTireDiff = new float[4];
        // The tire ratio uses a 30 reference instead of the 29.6 used for the rim: with the same
        // 17 rim and scale 1, 43.18 / 30 is about 1.439.
        rimTireDiff[0] = rimSize[0] / (s_DefFront);
        rimTireDiff[1] = rimSize[1] / (s_DefFront);
        rimTireDiff[2] = rimSize[2] / (s_DefRear);
        rimTireDiff[3] = rimSize[3] / (s_DefRear);

        // differenceHack comes to (20.080069 - 1.41782) / 100, which is about 0.1866, and it
        // divides every profile difference below.
        float differenceHack = (maxSubstract - HARDOFF) / 100.0f;

        //new resize for tires
        w_frontRightWheel_h.transform.Find("tire").localScale = new Vector3(1.0f, rimTireDiff[1], rimTireDiff[1]);
        w_frontLeftWheel_h.transform.Find("tire").localScale = new Vector3(-1.0f, rimTireDiff[0], rimTireDiff[0]);
        w_rearRightWheel_h.transform.Find("tire").localScale = new Vector3(1.0f, rimTireDiff[3], rimTireDiff[3]);
        w_rearLeftWheel_h.transform.Find("tire").localScale = new Vector3(-1.0f, rimTireDiff[2], rimTireDiff[2]);
        #endregion
        #region Tire Profile

        //how thick is now tire with new profile and width
        float[] s_new_width = new float[4];
        // Example: w_wheelWidth 225 and w_tireSize 45 give 225 / 1000 * 45 = 10.125.
        s_new_width[0] = tire[0].w_wheelWidth / 1000f * tire[0].w_tireSize; //FL
        s_new_width[1] = tire[1].w_wheelWidth / 1000f * tire[1].w_tireSize; //FR
        s_new_width[2] = tire[2].w_wheelWidth / 1000f * tire[2].w_tireSize; //RL
        s_new_width[3] = tire[3].w_wheelWidth / 1000f * tire[3].w_tireSize; //RR

        //original "fat tire" without profile size multipier
        float[] minusProfile = new float[4];
        // Continuing the example: 1.41782 * 1.439 * 1 is about 2.041, so profileDiff is about
        // 8.084.
        minusProfile[0] = HARDOFF * rimTireDiff[0] * s_scaleFront;
        minusProfile[1] = HARDOFF * rimTireDiff[1] * s_scaleFront;
        minusProfile[2] = HARDOFF * rimTireDiff[2] * s_scaleRear;
        minusProfile[3] = HARDOFF * rimTireDiff[3] * s_scaleRear;
        //difference from origial
        float[] profileDiff = new float[4];
        profileDiff[0] = s_new_width[0] - minusProfile[0];
        profileDiff[1] = s_new_width[1] - minusProfile[1];
        profileDiff[2] = s_new_width[2] - minusProfile[2];
        profileDiff[3] = s_new_width[3] - minusProfile[3];

        //new update values                   
        float[] profileFixed = new float[4];
        // Continuing the example: 8.084 / 0.1866 * 1 / 1.439 is about 30.1, the weight written to
        // the tire's blend shape 0. Dividing by the rim ratio offsets the y/z scale applied to the
        // tire above.
        profileFixed[0] = profileDiff[0] / differenceHack * s_sF / rimTireDiff[0];
        profileFixed[1] = profileDiff[1] / differenceHack * s_sF / rimTireDiff[1];
        profileFixed[2] = profileDiff[2] / differenceHack * s_sR / rimTireDiff[2];
        profileFixed[3] = profileDiff[3] / differenceHack * s_sR / rimTireDiff[3];

        //finally doing tire profile fix
        w_frontRightWheel_h.transform.Find("tire").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, profileFixed[1]); //FR
        w_frontLeftWheel_h.transform.Find("tire").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, profileFixed[0]); //FL
        w_rearRightWheel_h.transform.Find("tire").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, profileFixed[3]); //RR
        w_rearLeftWheel_h.transform.Find("tire").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, profileFixed[2]); //RL

        //Rotation Fix
        w_frontRightWheel_h.transform.Find("tire").localEulerAngles = Vector3.zero;
        w_frontLeftWheel_h.transform.Find("tire").localEulerAngles = Vector3.zero;
        w_rearRightWheel_h.transform.Find("tire").localEulerAngles = Vector3.zero;
        w_rearLeftWheel_h.transform.Find("tire").localEulerAngles = Vector3.zero;
        #endregion
        #region Rim Pattern Flip

        // Each rim is identified by its PartScript ID with tuning when that component exists, or
        // otherwise by the object name CreateWheels copied from the prefab.
        CarHelper.FlipRimIfShould(w_frontLeftWheel_h, WheelType.FrontLeft, w_frontLeftWheel_h.GetComponent<PartScript>() == null ? w_frontLeftWheel_h.name : w_frontLeftWheel_h.GetComponent<PartScript>().GetIDWithTuned());
        CarHelper.FlipRimIfShould(w_frontRightWheel_h, WheelType.FrontRight, w_frontRightWheel_h.GetComponent<PartScript>() == null ? w_frontRightWheel_h.name : w_frontRightWheel_h.GetComponent<PartScript>().GetIDWithTuned());
        CarHelper.FlipRimIfShould(w_rearLeftWheel_h, WheelType.RearLeft, w_rearLeftWheel_h.GetComponent<PartScript>() == null ? w_rearLeftWheel_h.name : w_rearLeftWheel_h.GetComponent<PartScript>().GetIDWithTuned());
        CarHelper.FlipRimIfShould(w_rearRightWheel_h, WheelType.RearRight, w_rearRightWheel_h.GetComponent<PartScript>() == null ? w_rearRightWheel_h.name : w_rearRightWheel_h.GetComponent<PartScript>().GetIDWithTuned());
        #endregion
        #region Boxcollider Updates

        //Fix Setup Boxcolliders       
        s_frontRight_h.GetComponent<BoxCollider>().center = s_frontRight_h.GetComponent<BoxCollider>().center.SetY(0.0f);
        s_frontLeft_h.GetComponent<BoxCollider>().center = s_frontLeft_h.GetComponent<BoxCollider>().center.SetY(0.0f);
        s_rearRight_h.GetComponent<BoxCollider>().center = s_rearRight_h.GetComponent<BoxCollider>().center.SetY(0.0f);
        s_rearLeft_h.GetComponent<BoxCollider>().center = s_rearLeft_h.GetComponent<BoxCollider>().center.SetY(0.0f);

        s_frontRight_h.GetComponent<BoxCollider>().size = s_frontRight_h.GetComponent<BoxCollider>().size.SetY(s_frontRight_h.transform.localScale.y * 0.8f);
        s_frontLeft_h.GetComponent<BoxCollider>().size = s_frontLeft_h.GetComponent<BoxCollider>().size.SetY(s_frontLeft_h.transform.localScale.y * 0.8f);
        s_rearRight_h.GetComponent<BoxCollider>().size = s_rearRight_h.GetComponent<BoxCollider>().size.SetY(s_frontRight_h.transform.localScale.y * 0.8f);
        s_rearLeft_h.GetComponent<BoxCollider>().size = s_rearLeft_h.GetComponent<BoxCollider>().size.SetY(s_frontLeft_h.transform.localScale.y * 0.8f);

        s_frontRight_h.GetComponent<BoxCollider>().size = s_frontRight_h.GetComponent<BoxCollider>().size.SetZ(s_frontRight_h.transform.localScale.z * 0.8f);
        s_frontLeft_h.GetComponent<BoxCollider>().size = s_frontLeft_h.GetComponent<BoxCollider>().size.SetZ(s_frontLeft_h.transform.localScale.z * 0.8f);
        s_rearRight_h.GetComponent<BoxCollider>().size = s_rearRight_h.GetComponent<BoxCollider>().size.SetZ(s_frontRight_h.transform.localScale.z * 0.8f);
        s_rearLeft_h.GetComponent<BoxCollider>().size = s_rearLeft_h.GetComponent<BoxCollider>().size.SetZ(s_frontLeft_h.transform.localScale.z * 0.8f);
        #endregion                 
        
        // The only true path; every wheel and holder lookup above must have succeeded to get here.
        return true;
    }

    /// <summary>
    /// Refreshes data using model set sizes
    /// </summary>
    public bool UpdateET()
    {
        // Applies each entry's w_et through CarHelper.SetET in FL, FR, RL, RR index order and
        // always returns true. It has no fatal-flag guard, so all four wheel fields must be live
        // when it is called.
        CarHelper.SetET(w_frontLeftWheel_h.transform, tire[0].w_et);
        CarHelper.SetET(w_frontRightWheel_h.transform, tire[1].w_et);
        CarHelper.SetET(w_rearLeftWheel_h.transform, tire[2].w_et);
        CarHelper.SetET(w_rearRightWheel_h.transform, tire[3].w_et);
        return true;
    }

    //This func is used when the player wants to setup his car
    public void SetWheelSize(int wheelWidth, int rimSize, int tireSize, WheelType wheelType)
    {
        // Writes new width, rim size and tire size for one wheel, then rebuilds its geometry.
        // One-piece rims and a fatal state return before anything is written, so the tire array
        // keeps its old values in those cases.
        if (isFatalException)
            return;
        if (rimOneSize)
            return;
        // Maps the wheel type to its tire index; an unlisted type leaves loc at 0 and so edits the
        // front-left entry.
        int loc = 0;
        switch (wheelType)
        {
            case WheelType.FrontLeft:
                loc = 0;
                break;
            case WheelType.FrontRight:
                loc = 1;
                break;
            case WheelType.RearLeft:
                loc = 2;
                break;
            case WheelType.RearRight:
                loc = 3;
                break;
            default:
                break;
        }
        //Set new values
        tire[loc].w_wheelWidth = wheelWidth;
        tire[loc].w_rimSize = rimSize;
        tire[loc].w_tireSize = tireSize;
        //Wheel Manipulation
        switch (wheelType)
        {
            case WheelType.FrontLeft:
                // Rim x scale is width / 255, divided by the axle scale and signed by s_sidesFlip;
                // for example 225 with scale 1 and flip -1 gives about -0.882. y and z are reset
                // to 1.
                w_frontLeftWheel_h.transform.localScale = new Vector3((tire[0].w_wheelWidth / 255.0f) * (1.0f / s_scaleFront) * s_sidesFlip, 1.0f, 1.0f);
                break;
            case WheelType.FrontRight:
                w_frontRightWheel_h.transform.localScale = new Vector3((tire[1].w_wheelWidth / 255.0f) * (1.0f / s_scaleFront) * s_sidesFlip, 1.0f, 1.0f);
                break;
            case WheelType.RearLeft:
                w_rearLeftWheel_h.transform.localScale = new Vector3((tire[2].w_wheelWidth / 255.0f) * (1.0f / s_scaleRear) * s_sidesFlip, 1.0f, 1.0f);
                break;
            case WheelType.RearRight:
                w_rearRightWheel_h.transform.localScale = new Vector3((tire[3].w_wheelWidth / 255.0f) * (1.0f / s_scaleRear) * s_sidesFlip, 1.0f, 1.0f);
                break;
            default:
                break;
        }
        // DoWheelMath reworks all four wheels, not only this one, and its result is not checked
        // here.
        bool c = DoWheelMath();

        switch (wheelType)
        {
            case WheelType.FrontLeft:
                // The offset is applied after the rescale and the math. Bolt depth and cap size
                // are then refreshed, and each is skipped when the rim has no such component.
                CarHelper.SetET(w_frontLeftWheel_h.transform, tire[0].w_et);
                WheelBolts bolts = w_frontLeftWheel_h.GetComponent<WheelBolts>();
                CapSize capsize = w_frontLeftWheel_h.GetComponentInChildren<CapSize>();
                if (bolts)
                    bolts.RepositionDepth();
                if (capsize)
                    capsize.Resize();
                break;
            case WheelType.FrontRight:
                CarHelper.SetET(w_frontRightWheel_h.transform, tire[1].w_et);
                bolts = w_frontRightWheel_h.GetComponent<WheelBolts>();
                capsize = w_frontRightWheel_h.GetComponentInChildren<CapSize>();
                if (bolts)
                    bolts.RepositionDepth();
                if (capsize)
                    capsize.Resize();
                break;
            case WheelType.RearLeft:
                CarHelper.SetET(w_rearLeftWheel_h.transform, tire[2].w_et);
                bolts = w_rearLeftWheel_h.GetComponent<WheelBolts>();
                capsize = w_rearLeftWheel_h.GetComponentInChildren<CapSize>();
                if (bolts)
                    bolts.RepositionDepth();
                if (capsize)
                    capsize.Resize();
                break;
            case WheelType.RearRight:
                CarHelper.SetET(w_rearRightWheel_h.transform, tire[3].w_et);
                bolts = w_rearRightWheel_h.GetComponent<WheelBolts>();
                capsize = w_rearRightWheel_h.GetComponentInChildren<CapSize>();
                if (bolts)
                    bolts.RepositionDepth();
                if (capsize)
                    capsize.Resize();
                break;
            default:
                break;
        }

        // PlaceAtPosition runs only when lifter is not set.
        if(!lifter)
            PlaceAtPosition();       
    }

    public Vector3 GetWheelSize(WheelType wheelType)
    {
        // Returns width, rim size and tire size packed into x, y and z, in the same order
        // SetWheelSize takes them. An unlisted type reads index 0, and since only the tire array
        // is read, it works even before the wheels are built.
        int loc = 0;
        switch (wheelType)
        {
            case WheelType.FrontLeft:
                loc = 0;
                break;
            case WheelType.FrontRight:
                loc = 1;
                break;
            case WheelType.RearLeft:
                loc = 2;
                break;
            case WheelType.RearRight:
                loc = 3;
                break;
            default:
                break;
        }
        Vector3 a = new Vector3(tire[loc].w_wheelWidth, tire[loc].w_rimSize, tire[loc].w_tireSize);
        return a;
    }
    #endregion
}
