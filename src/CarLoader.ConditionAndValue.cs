/*
 * Holds the CarLoader members that swap a tuned part's mesh, animate opening panels, score
 * condition and price, and drive per-frame updates. TunePart replaces the mesh, materials,
 * children and collider of a part's handle with an asset taken from the car bundle or Resources,
 * then refreshes materials, rust, shadow mesh and license plate placement. SwitchCarPart is a
 * coroutine that toggles a hood, door or trunk open or closed, with ExplodeCar and CloseCar
 * starting it for several panels. The condition methods average per-part condition, and the value
 * methods add up part prices and scale the sum by the car's unique value and mileage modifiers.
 * Update spins the wheels and, when liveUpdate is set, rebuilds the car each frame.
 */
using UnityEngine;
using System.Collections;
using System;
using RewiredConsts;
using INI;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;

#pragma warning disable 0618
public partial class CarLoader : MonoBehaviour
{
    /// <summary>
    /// Returns false only when no asset with that name is found. It returns true both after a swap
    /// and when the part already carries the requested tuned ID, in which case nothing changes.
    /// </summary>
    public bool TunePart(string no, string newPartName)
    {
        // Instantiated objects carry a "(Clone)" suffix. Stripping it lets a scene object's name
        // be passed in directly.
        if (newPartName.Contains("(Clone)"))
        {
            newPartName = newPartName.Replace("(Clone)", string.Empty);
        }

        string name = newPartName;
        // The bundle and the tunedID use names without the car prefix. For example, with carToLoad
        // "carA", "carA-bumper_2(Clone)" becomes "bumper_2", while newPartName keeps
        // "carA-bumper_2" for the Resources lookup.
        name = name.Replace(carToLoad + "-", string.Empty);

        // Skipping the swap when the ID already matches avoids destroying and recreating children
        // for no change.
        if (GetCarPart(no).GetIDWithTuned() != name)
        {
            bool fromMod = false;
            // The lookup order is the car's .cms bundle asset, then its body part, then Resources.
            // Only the Resources path sets fromMod.
            GameObject newPart = CarBundleLoader.Instance.GetFromBundle(carToLoad + ".cms", name) as GameObject;
            if (newPart == null)
            {
                newPart = CarBundleLoader.Instance.BodyPart(carToLoad + ".cms", name) as GameObject;
            }

            if (newPart == null)
            {
                // Resources is searched with the full prefixed name, not the stripped one.
                newPart = (GameObject)Resources.Load<GameObject>(newPartName);
                fromMod = true;
            }

            if (newPart == null)
            {
                Debug.LogError("No item with name " + name);
                return false;
            }

            GameObject component = newPart;
            // If the new asset has no mesh, the handle's MeshFilter is removed so the old mesh
            // does not stay visible.
            if (component.GetComponent<MeshFilter>())
            {
                if (GetCarPart(no).handle.gameObject.GetComponent<MeshFilter>() == null)
                {
                    GetCarPart(no).handle.gameObject.AddComponent<MeshFilter>();
                }

                // The asset's sharedMesh is assigned through .mesh, so the handle gets its own
                // instance rather than editing the asset.
                GetCarPart(no).handle.gameObject.GetComponent<MeshFilter>().mesh = component.GetComponent<MeshFilter>().sharedMesh;
            }
            else if (GetCarPart(no).handle.GetComponent<MeshFilter>())
            {
                Destroy(GetCarPart(no).handle.gameObject.GetComponent<MeshFilter>());
            }

            if (component.GetComponent<Renderer>())
            {
                // A MeshRenderer is added only when the asset has that exact type. If the asset
                // uses another Renderer subtype, the handle must already have one.
                if ((bool)component.GetComponent<MeshRenderer>() && GetCarPart(no).handle.GetComponent<MeshRenderer>() == null)
                {
                    GetCarPart(no).handle.AddComponent<MeshRenderer>();
                }

                GetCarPart(no).handle.GetComponent<Renderer>().materials = component.gameObject.GetComponent<Renderer>().sharedMaterials;
            }
            else if ((bool)GetCarPart(no).handle.gameObject.GetComponent<Renderer>())
            {
                Destroy(GetCarPart(no).handle.gameObject.GetComponent<Renderer>());
            }

            // Destroy is deferred to the end of the frame, so children stay in place during this
            // index loop and every old child is removed.
            int i = 0;
            for (i = 0; i < GetCarPart(no).handle.transform.childCount; i++)
            {
                Destroy(GetCarPart(no).handle.transform.GetChild(i).gameObject);
            }

            for (i = 0; i < component.transform.childCount; i++)
            {
                GameObject ch = component.transform.GetChild(i).gameObject;
                // Each child of the asset is copied under the handle, keeping its local position
                // but reset to unit scale.
                GameObject newP = (GameObject)Instantiate(component.transform.GetChild(i).gameObject);
                MeshCollider _mc = newP.GetComponent<MeshCollider>();
                newP.transform.SetParent(GetCarPart(no).handle.transform, false);
                newP.transform.localPosition = Vector3.zero;
                newP.transform.localPosition = new Vector3(ch.transform.localPosition.x, ch.transform.localPosition.y, ch.transform.localPosition.z);
                newP.transform.localScale = new Vector3(1f, 1f, 1f);
                if ((bool)_mc)
                {
                    // Colliders on the copied children are disabled, so only the handle's own
                    // MeshCollider is updated and used below.
                    _mc.enabled = false;
                }
            }

            if (GetCarPart(no).handle.GetComponent<MeshCollider>())
            {
                GetCarPart(no).handle.GetComponent<MeshCollider>().sharedMesh =
                    component.gameObject.GetComponent<MeshCollider>().sharedMesh;
            }

            // The new tunedID is what GetIDWithTuned compares against on the next call, and what
            // CalcPanelsValue uses to price the part.
            GetCarPart(no).tunedID = name;

            // Assets from Resources keep the handle's current position. Bundle assets carry their
            // own local position, which is copied over.
            if (!fromMod)
            {
                GetCarPart(no).handle.transform.localPosition = component.transform.localPosition;
            }

            // Material swap, rust map and shadow mesh run after the mesh and children change, so
            // they see the new geometry.
            GameObject partPos = CarBundleLoader.Instance.SwapMaterials(GetCarPart(no).handle);

            SetRustMap(GetCarPart(no).handle.GetComponentsInChildren<Renderer>());
            CarHelper.GenerateShadowMeshForCar(GetCarPart(no).handle, true);

            // get updated license plates
            string carConfig = CarBundleLoader.Instance.GetPathForTextFile("bodyconfig" + (ConfigVersion == 0 ? string.Empty : ConfigVersion.ToString()) + ".txt", carToLoad + ".cms");
            // With ConfigVersion 0 the file is "bodyconfig.txt", and with 2 it is
            // "bodyconfig2.txt". Plates are only moved if that file resolves and exists.
            if (!carConfig.Equals(string.Empty) && File.Exists(carConfig))
            {
                INIUnity config = INIFile.Read(carConfig).ToINIUnity();

                // front
                Vector3 pos = config.GetVector3("pos", name + "-lpf", Vector3.zero);
                // Plate placement is read from a section named after the tuned part plus "-lpf"
                // (front) or "-lpr" (rear).
                Vector3 rot = config.GetVector3("rot", name + "-lpf", Vector3.zero);
                float scale = config.GetFloat("scale", name + "-lpf", 0f);
                // Scale defaults to 0 when the section is absent. Zero therefore means "no
                // override" and the plate keeps its transform.
                if (scale != 0)
                {
                    if (ex_licensePlateFront_h != null)
                    {
                        ex_licensePlateFront_h.transform.localPosition = pos;
                        ex_licensePlateFront_h.transform.localEulerAngles = rot;
                        ex_licensePlateFront_h.transform.localScale = new Vector3(scale, scale, scale);
                    }
                }

                // rear
                pos = config.GetVector3("pos", name + "-lpr", Vector3.zero);
                rot = config.GetVector3("rot", name + "-lpr", Vector3.zero);
                scale = config.GetFloat("scale", name + "-lpr", 0f);
                if (scale != 0)
                {
                    if (ex_licensePlateRear_h != null)
                    {
                        ex_licensePlateRear_h.transform.localPosition = pos;
                        ex_licensePlateRear_h.transform.localEulerAngles = rot;
                        ex_licensePlateRear_h.transform.localScale = new Vector3(scale, scale, scale);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Toggles the panel between open and closed, using part.switched as the open flag. With
    /// instant set, the tween time is 0 and there are no sounds or waits, so the coroutine finishes
    /// within the frame it starts.
    /// </summary>
    public IEnumerator SwitchCarPart(carPart part, bool instant)
    {
        if (!part.handle)
        { yield break; }
        // door matching
        if (part.handle.name.Equals("window_door_front_left") || part.handle.name.Equals("mirror_left"))
        {
            carPart pf = GetCarPart("door_front_left");

            bool match = false;
            // The left side is redirected only when the clicked handle is one of the front left
            // door's attached parts. Otherwise the coroutine stops without animating.
            foreach (string s_part in pf.mountUnmountWith)
            {
                carPart matching = GetCarPart(s_part);
                if (matching.handle)
                {
                    if (part.handle == matching.handle)
                    {
                        part = pf;
                        match = true;
                        break;
                    }
                }
            }

            if (!match)
            {
                yield break;
            }
        }
        else if (part.handle.name.Equals("window_door_front_right") || part.handle.name.Equals("mirror_right"))
        {
            part = GetCarPart("door_front_right");
        }
        else if (part.handle.name.Equals("window_door_rear_left"))
        {
            part = GetCarPart("door_rear_left");
        }
        else if (part.handle.name.Equals("window_door_rear_right"))
        {
            part = GetCarPart("door_rear_right");
        }
        else if (part.handle.name.Equals("taillight_right_trunk") || part.handle.name.Equals("window_trunk"))
        {
            part = GetCarPart("trunk");
        }
        else if (part.handle.name.Equals("taillight_left_trunk"))
        {
            part = GetCarPart("trunk");
        }
        // Without instant, a second call while the panel is still moving is ignored. With instant,
        // the call goes ahead even mid-animation.
        if (!model || (!instant && part.inprogress) || (!part.handle))
        {
            yield break;
        }
        part.inprogress = true;

        // The panel and its attached parts are made non-interactive until the animation ends, and
        // re-enabled at the bottom.
        InteractiveObject io = part.handle.GetComponent<InteractiveObject>();
        if (io)
        {
            io.on = false;
            io.SetMouseOver(false);
        }

        foreach (string s_part in part.mountUnmountWith)
        {
            carPart a_part = GetCarPart(s_part);
            a_part.inprogress = true;
            InteractiveObject io2 = a_part.handle.GetComponent<InteractiveObject>();
            if (io2)
            {
                io2.on = false;
                io2.SetMouseOver(false);
            }
        }

        // Delays are multiplied by time too, so an instant switch has no delay.
        float time = 1f;
        if (instant)
        {
            time = 0f;
        }

        if (part.handle.name == "hood")
        {
            if (!part.switched)
            {
                // Opening rotates the hood 70 degrees about its forward axis. Attached parts
                // rotate the opposite way about the parent's axis, around a pivot equal to the
                // hood's position expressed in each part's local space, so they swing with the
                // hood.
                LeanTween.rotateAround(part.handle, -part.handle.transform.forward, -70, time).setDelay((0.1f) * time).setEase(LeanTweenType.easeSpring);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    Vector3 point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.forward, 70, time).setPoint(point).setDelay((0.1f * time)).setEase(LeanTweenType.easeSpring);
                }
            }
            else
            {
                // Closing reverses the opening angles and uses a linear ease, while opening uses
                // easeSpring.
                LeanTween.rotateAround(part.handle, -part.handle.transform.forward, 70, time).setDelay((0.1f) * time).setEase(LeanTweenType.linear);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    Vector3 point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.forward, -70, time).setPoint(point).setDelay((0.1f * time)).setEase(LeanTweenType.linear);
                }
            }
        }

        if (part.handle.name == "door_front_left" || part.handle.name == "door_front_right" || part.handle.name == "door_rear_left" || part.handle.name == "door_rear_right")
        {
            Vector3 point;
            // Doors open by o_doorAngle, halved in Parking, Shed and Junkyard scenes. With an
            // angle of 70, for example, they open 35 degrees there.
            float angle = o_doorAngle;

            if (GameScript.Get())
            {
                if (GameScript.Get().CurrentSceneType == SceneType.Parking || GameScript.Get().CurrentSceneType == SceneType.Shed || GameScript.Get().CurrentSceneType == SceneType.Junkyard)
                {
                    angle = o_doorAngle * 0.5f;
                }
            }

            if (!part.switched)
            {
                // Doors and their attached parts turn by the same angle about the door's up axis.
                // Unlike the hood, the sign is not flipped for attachments.
                LeanTween.rotateAround(part.handle, part.handle.transform.up, angle, time).setEase(LeanTweenType.easeSpring);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.up, angle, time).setPoint(point).setEase(LeanTweenType.easeSpring);
                }
            }
            else
            {
                LeanTween.rotateAround(part.handle, part.handle.transform.up, -angle, time).setEase(LeanTweenType.linear);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.up, -angle, time).setPoint(point).setEase(LeanTweenType.linear);
                }
            }
        }

        if (part.handle.name == "trunk")
        {
            if (!part.switched)
            {
                LeanTween.rotateAround(part.handle, part.handle.transform.forward, -70, time).setDelay((0.1f) * time).setEase(LeanTweenType.easeSpring);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    Vector3 point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.forward, -70, time).setPoint(point).setDelay((0.1f) * time).setEase(LeanTweenType.easeSpring);
                }
            }
            else
            {
                LeanTween.rotateAround(part.handle, part.handle.transform.forward, 70, time).setDelay((0.1f) * time).setEase(LeanTweenType.linear);
                foreach (string s_part in part.mountUnmountWith)
                {
                    carPart a_part = GetCarPart(s_part);
                    Vector3 point = a_part.handle.transform.InverseTransformPoint(part.handle.transform.position);
                    LeanTween.rotateAround(a_part.handle, part.handle.transform.forward, 70, time).setPoint(point).setDelay((0.1f * time)).setEase(LeanTweenType.linear);
                }
            }
        }

        // The flag flips as soon as the tweens are started, not when they end.
        part.switched = !part.switched;
        if (!instant)
        {
            // Sounds play only when the panel is mounted. Unmounted panels, like instant switches,
            // skip the one-second wait.
            if (!part.unmounted)
            {
                if (part.switched)
                {
                    if (part.handle.name == "hood" && SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("HoodOpen", part.handle.transform.position);
                    }
                    else if (part.handle.name == "trunk" && SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("TrunkOpen", part.handle.transform.position);
                    }
                    else if (SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("DoorOpen", part.handle.transform.position);
                    }
                    // When opening, the sound plays first and then the one-second wait matches the
                    // tween length.
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    // When closing, the wait comes first, so the close sound is heard when the
                    // linear tween reaches the shut position.
                    yield return new WaitForSeconds(1f);

                    if (part.handle.name == "hood" && SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("HoodClose", part.handle.transform.position);
                    }
                    else if (part.handle.name == "trunk" && SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("TrunkClose", part.handle.transform.position);
                    }
                    else if (SoundManager.Get())
                    {
                        SoundManager.Get().PlaySFX("DoorClose", part.handle.transform.position);
                    }
                }
            }
        }

        // Clearing inprogress here is what lets a later non-instant call animate this panel again.
        part.inprogress = false;

        foreach (string s_part in part.mountUnmountWith)
        {
            carPart a_part = GetCarPart(s_part);
            a_part.inprogress = false;
            if (a_part.handle == null)
            {
                continue;
            }

            InteractiveObject aio = a_part.handle.GetComponent<InteractiveObject>();
            if (aio)
            {
                aio.on = true;
            }
        }

        if (io)
        {
            io.on = true;
        }
        // Each finished switch clears IsExploding, which ExplodeCar sets, so the flag drops once
        // the first of its coroutines completes.
        IsExploding = false;
    }

    /// <summary>
    /// Sets IsExploding, then does nothing more if any listed panel is still tweening. Otherwise it
    /// starts a non-instant toggle on each panel, which closes any panel that is already open.
    /// </summary>
    public void ExplodeCar()
    {
        IsExploding = true;

        Debug.Log("Explode car");
        if (LeanTween.isTweening(GetCarPart("hood").handle))
        { return; }
        else if (LeanTween.isTweening(GetCarPart("door_front_left").handle))
        { return; }
        else if (LeanTween.isTweening(GetCarPart("door_front_right").handle))
        { return; }
        else if (LeanTween.isTweening(GetCarPart("door_rear_left").handle))
        { return; }
        else if (LeanTween.isTweening(GetCarPart("door_rear_left").handle))
        { return; }
        else if (LeanTween.isTweening(GetCarPart("trunk").handle))
        { return; }

        StartCoroutine(SwitchCarPart(GetCarPart("hood"), false));
        StartCoroutine(SwitchCarPart(GetCarPart("door_front_left"), false));
        StartCoroutine(SwitchCarPart(GetCarPart("door_front_right"), false));
        // Rear doors are toggled only when the car has a rear left door handle.
        if ((bool)GetCarPart("door_rear_left").handle)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_rear_left"), false));
        }
        if ((bool)GetCarPart("door_rear_left").handle)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_rear_right"), false));
        }
        StartCoroutine(SwitchCarPart(GetCarPart("trunk"), false));
    }

    /// <summary>
    /// Snaps every open panel shut with an instant switch. Rear doors are checked for a handle
    /// first, since two-door cars have none.
    /// </summary>
    public void CloseCar()
    {
        Debug.Log("Close car");
        if (GetCarPart("hood").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("hood"), true));
        }
        if (GetCarPart("door_front_left").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_front_left"), true));
        }
        if (GetCarPart("door_front_right").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_front_right"), true));
        }
        if ((bool)GetCarPart("door_rear_left").handle && GetCarPart("door_rear_left").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_rear_left"), true));
        }
        if ((bool)GetCarPart("door_rear_right").handle && GetCarPart("door_rear_right").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("door_rear_right"), true));
        }
        if (GetCarPart("trunk").switched)
        {
            StartCoroutine(SwitchCarPart(GetCarPart("trunk"), true));
        }
    }

    /// <summary>
    /// Equal-weight mean of the mechanical part average and the body part average. For example, 0.8
    /// and 0.6 give 0.7.
    /// </summary>
    public float CalcGlobalCondition()
    {
        float total = (GetPartsGlobalCondition() + GetBodyGlobalCondition()) * 0.5f;
        return total;
    }

    /// <summary>
    /// Averages condition over every PartScript under root except SpecialGroup 1 items. Unmounted
    /// parts add 0 but still count, so parts at 1.0, 0.5 and one unmounted give 1.5 / 3 = 0.5.
    /// </summary>
    public float GetPartsGlobalCondition()
    {
        PartScript[] parts = root.GetComponentsInChildren<PartScript>();
        float total = 0;
        int count = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            PartScript ps = parts[i];
            if (GameInventory.Get().GetItemProperty(ps.GetID()).SpecialGroup == 1)
            {
                continue;
            }

            if (!ps.IsUnmounted())
            {
                total += ps.GetCondition();
            }
            count++;
        }
        total /= ((float)count);
        return total;
    }

    /// <summary>
    /// Returns 1 when the car has no body handle, so a missing body counts as perfect.
    /// </summary>
    public float GetBodyCondition()
    {
        if (GetCarPart("body").handle)
        {
            return GetCarPart("body").condition;
        }
        else
        {
            return 1;
        }
    }

    public float GetDetailsCondition()
    {
        if (GetCarPart("details").handle)
        {
            return GetCarPart("details").condition;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Averages condition over carParts that have a handle. Seats count only when they carry an
    /// InteractiveObject, and plates only when they have children. Unmounted panels count as 0 but
    /// still add to the count.
    /// </summary>
    public float GetBodyGlobalCondition()
    {
        float total = 0f;
        int count = 0;

        foreach (carPart part in carParts)
        {
            if (!(bool)part.handle)
            {
                continue;
            }
            switch (part.handle.name)
            {
                case "bench":
                case "benchFront":
                case "seatLeft":
                case "seatRight":
                    if (!part.handle.GetComponent<InteractiveObject>())
                    {
                        continue;
                    }
                    break;
                case "license_plate_front":
                case "license_plate_rear":
                    if (part.handle.transform.childCount == 0)
                    {
                        continue;
                    }
                    break;
            }

            if (!part.unmounted)
            {
                total += part.condition;
            }
            count++;
        }

        total /= (float)count;
        return total;
    }

    /// <summary>
    /// Like GetBodyGlobalCondition, but leaves out the body, details and interior entries, so only
    /// outer panels and plates with children are averaged.
    /// </summary>
    public float GetPanelsGlobalCondition()
    {
        float total = 0f;
        int count = 0;

        foreach (carPart part in carParts)
        {
            if (!(bool)part.handle)
            {
                continue;
            }
            switch (part.handle.name)
            {
                case "body":
                case "details":
                case "details2":
                case "details3":
                case "bench":
                case "benchFront":
                case "seatLeft":
                case "seatRight":
                case "steeringWheel":
                    continue;
                case "license_plate_front":
                case "license_plate_rear":
                    if (part.handle.transform.childCount == 0)
                    {
                        continue;
                    }
                    break;
            }

            if (!part.unmounted)
            {
                total += part.condition;
            }
            count++;
        }

        total /= (float)count;
        return total;
    }

    /// <summary>
    /// Marks every PartScript under root as examined.
    /// </summary>
    public void ExamineAllParts()
    {
        Component[] parts = root.GetComponentsInChildren<PartScript>();
        foreach (PartScript part in parts)
        {
            part.SetIsExamined(true);
        }
    }

    /// <summary>
    /// Sums the value of mounted body panels. Unmounted panels and entries without a handle add
    /// nothing.
    /// </summary>
    public int CalcPanelsValue()
    {
        int price = 0;
        foreach (carPart part in carParts)
        {
            if (!part.handle || part.unmounted)
            {
                continue;
            }
            switch (part.handle.name)
            {
                // Body and detail meshes are priced from the car's unique value modifier: mod ×
                // 1000 × condition. For example, mod 1.2 at condition 0.5 gives 600.
                case "body":
                case "details":
                case "details2":
                case "details3":
                    price += (int)((GetUniqueCarValueMod() * 2000f * 0.5f) * part.condition);
                    continue;
            }

            // Interior items are matched by inventory ID from the part name, while the switch
            // above uses the handle's name.
            string id = string.Empty;
            if (GameInventory.Get())
            {
                id = GameInventory.Get().WhatIsMyID(part.name);
            }

            switch (id)
            {
                case "bench":
                case "benchFront":
                case "seatLeft":
                case "seatRight":
                case "steeringWheel":
                    // Interior items are priced by their InteractiveObject ID and added only when
                    // that component is present.
                    if (part.handle.GetComponent<InteractiveObject>())
                    {
                        price += Helper.GetPrice(part.handle.GetComponent<InteractiveObject>().GetID(), part.condition, part.quality);
                    }
                    continue;
                case "license_plate_front":
                case "license_plate_rear":
                    // A plate adds 100 × condition only when its handle has no children. A plate
                    // with children adds nothing here.
                    if (part.handle.transform.childCount == 0)
                    {
                        price += (int)(100f * part.condition);
                    }
                    continue;
            }

            if (GameInventory.Get())
            {
                // Other panels are priced under the car-prefixed tuned ID, for example
                // "carA-bumper_2".
                price += Helper.GetPrice(carToLoad + "-" + part.GetIDWithTuned(), part.condition, part.quality);
            }
            else
            {
                Debug.LogWarning("No GameInventory");
            }
        }

        return price;
    }

    /// <summary>
    /// Sums GetPartPrice over mounted PartScripts under root, leaving out SpecialGroup 1 items. The
    /// sum is 0 when GameInventory is absent.
    /// </summary>
    public int CalcCarValue()
    {
        Component[] parts = root.GetComponentsInChildren<PartScript>();

        int total = 0;
        foreach (PartScript part in parts)
        {
            if (GameInventory.Get() && !part.IsUnmounted() && GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup != 1)
            {

                total += GetPartPrice(part);
            }
        }

        return total;
    }

    /// <summary>
    /// SpecialGroup 6 parts are priced as tires and 7 as rims, both from the wheel dimensions of
    /// their corner. Other parts go to Helper.GetPrice. Unmounted and group 1 parts are worth 0.
    /// </summary>
    public int GetPartPrice(PartScript part)
    {
        if (part.IsUnmounted() || GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup == 1)
        { return 0; }
        if (GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup == 6)
        {
            WheelType s_type = WheelType.FrontLeft;
            // A tire's corner comes from its grandparent's name. Unknown names fall back to
            // FrontLeft.
            switch (part.transform.parent.parent.name)
            {
                case "FLSusp":
                    s_type = WheelType.FrontLeft;
                    break;
                case "FRSusp":
                    s_type = WheelType.FrontRight;
                    break;
                case "RLSusp":
                    s_type = WheelType.RearLeft;
                    break;
                case "RRSusp":
                    s_type = WheelType.RearRight;
                    break;
            }
            Vector3 tire_size = GetWheelSize(s_type);
            // The tire size vector is passed in x, z, y order.
            int price_ = Helper.GetTirePrice(part.GetIDWithTuned(), (int)tire_size.x, (int)tire_size.z, (int)tire_size.y);
            float price = (float)price_;

            price *= part.GetCondition();

            if (part.GetQuality() > 0)
            {
                // Each quality level adds 4 percent after the condition scaling. For example, 200
                // × 0.75 = 150, and quality 2 adds 150 × 0.08 = 12, giving 162.
                price += price * (part.GetQuality() * 4 * 0.01f);
            }
            return Mathf.RoundToInt(price);

        }
        else if (GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup == 7)
        {
            WheelType s_type = WheelType.FrontLeft;
            // A rim's corner comes from its direct parent, one level up from a tire.
            switch (part.transform.parent.name)
            {
                case "FLSusp":
                    s_type = WheelType.FrontLeft;
                    break;
                case "FRSusp":
                    s_type = WheelType.FrontRight;
                    break;
                case "RLSusp":
                    s_type = WheelType.RearLeft;
                    break;
                case "RRSusp":
                    s_type = WheelType.RearRight;
                    break;
            }
            Vector3 wheel_size = GetWheelSize(s_type);
            // Rims are priced from the y component of the wheel size and the corner's ET value.
            int price_ = Helper.GetRimPrice(part.GetIDWithTuned(), (int)wheel_size.y, GetET(s_type));
            float price = (float)price_;

            price *= part.GetCondition();

            if (part.GetQuality() > 0)
            {
                price += price * (part.GetQuality() * 4 * 0.01f);
            }
            return Mathf.RoundToInt(price);
        }
        return Helper.GetPrice(part);
    }

    /// <summary>
    /// Adds part and panel value, then applies the unique car and mileage modifiers and truncates
    /// to int. For example, 10000 × 1.2 × 0.9 = 10800.
    /// </summary>
    public int GetCarPrice()
    {
        int price = CalcCarValue();
        price += CalcPanelsValue();

        price = (int)(price * GetUniqueCarValueMod() * CarHelper.GetMileagePriceMod(GetMileage()));

        return price;
    }

    private void Update()
    {
        // Nothing runs until the car has finished loading and its front right wheel exists.
        if (!done)
        {
            return;
        }

        if (!w_frontRightWheel_h)
        {
            return;
        }

        // With updateColorLive, a changed color is applied once and remembered, so SetCarColor is
        // not called every frame.
        if (updateColorLive && lastColor != color)
        {
            SetCarColor(null, color);
            lastColor = color;
        }

        if (rotateWheels != 0)
        {
            // Each wheel turns 60 × rotateWheels / (2π × radius) × 6 degrees per second. With
            // rotateWheels 10 and radius 0.3, that is about 1910 degrees per second, scaled by the
            // frame time. Radius indices are 0 FL, 1 FR, 2 RL, 3 RR.
            float multiplier = 6f * Time.deltaTime;
            if (DynoManager.Get() && DynoManager.Get().enabled)
            {

                // On an enabled dyno only the driven axle spins: front for FWD, rear for RWD, all
                // four otherwise.
                if (GetTransmissionType() == "FWD")
                {
                    w_frontRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(1)))) * multiplier), 0, 0);
                    w_frontLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(0)))) * multiplier), 0, 0);

                    // Rim mount objects are named after the rim plus "_mounts". They copy the
                    // wheel's local rotation so they turn with it.
                    if (GetRoot().transform.Find("FLSusp/" + GetTires()[0].w_rim + "_mounts"))
                        GetRoot().transform.Find("FLSusp/" + GetTires()[0].w_rim + "_mounts").localRotation = GetWheelFLHandle().transform.localRotation;
                    if (GetRoot().transform.Find("FRSusp/" + GetTires()[1].w_rim + "_mounts"))
                        GetRoot().transform.Find("FRSusp/" + GetTires()[1].w_rim + "_mounts").localRotation = GetWheelFRHandle().transform.localRotation;
                }
                else if (GetTransmissionType() == "RWD")
                {
                    w_rearRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(3)))) * multiplier), 0, 0);
                    w_rearLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(2)))) * multiplier), 0, 0);

                    if (GetRoot().transform.Find("RLSusp/" + GetTires()[2].w_rim + "_mounts"))
                        GetRoot().transform.Find("RLSusp/" + GetTires()[2].w_rim + "_mounts").localRotation = GetWheelRLHandle().transform.localRotation;
                    if (GetRoot().transform.Find("RRSusp/" + GetTires()[3].w_rim + "_mounts"))
                        GetRoot().transform.Find("RRSusp/" + GetTires()[3].w_rim + "_mounts").localRotation = GetWheelRRHandle().transform.localRotation;
                }
                else
                {
                    w_frontRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(1)))) * multiplier), 0, 0);
                    w_frontLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(0)))) * multiplier), 0, 0);

                    w_rearRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(3)))) * multiplier), 0, 0);
                    w_rearLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(2)))) * multiplier), 0, 0);
                }
            }
            else
            {
                w_frontRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(1)))) * multiplier), 0, 0);
                w_frontLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(0)))) * multiplier), 0, 0);

                w_rearRightWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(3)))) * multiplier), 0, 0);
                w_rearLeftWheel_h.transform.Rotate(((((60 * rotateWheels) / (2 * Mathf.PI * GetWheelRadius(2)))) * multiplier), 0, 0);


                // Off the dyno all four wheels spin and all four mount objects follow.
                if (GetRoot().transform.Find("FLSusp/" + GetTires()[0].w_rim + "_mounts"))
                    GetRoot().transform.Find("FLSusp/" + GetTires()[0].w_rim + "_mounts").localRotation = GetWheelFLHandle().transform.localRotation;
                if (GetRoot().transform.Find("FRSusp/" + GetTires()[1].w_rim + "_mounts"))
                    GetRoot().transform.Find("FRSusp/" + GetTires()[1].w_rim + "_mounts").localRotation = GetWheelFRHandle().transform.localRotation;
                if (GetRoot().transform.Find("RLSusp/" + GetTires()[2].w_rim + "_mounts"))
                    GetRoot().transform.Find("RLSusp/" + GetTires()[2].w_rim + "_mounts").localRotation = GetWheelRLHandle().transform.localRotation;
                if (GetRoot().transform.Find("RRSusp/" + GetTires()[3].w_rim + "_mounts"))
                    GetRoot().transform.Find("RRSusp/" + GetTires()[3].w_rim + "_mounts").localRotation = GetWheelRRHandle().transform.localRotation;

                // The car is moved along its forward vector rounded to whole axes. For example,
                // (0.97, 0, 0.26) becomes (1, 0, 0), so motion stays on a world axis at
                // rotateWheels units per second.
                if (moveCarWithWheels)
                {
                    Vector3 tr = root.transform.forward;
                    tr.x = Mathf.Round(tr.x);
                    tr.y = Mathf.Round(tr.y);
                    tr.z = Mathf.Round(tr.z);
                    root.transform.Translate(tr * Time.deltaTime * rotateWheels, Space.World);
                }
            }
        }

        // With liveUpdate, the whole car is rebuilt every frame, from chassis through exterior,
        // and then repositioned.
        if (!liveUpdate)
            return;

        SetChassis();
        SetWheelSizes();
        SetInterior();
        SetEngine();
        SetDriveshaft();
        SetParts();
        SetExterior();
        PlaceAtPosition();
    }

    /// <summary>
    /// Marks the car as a customer car and stores the job it belongs to.
    /// </summary>
    public void SetCustomerCar(bool customer, int job_id)
    {
        customerCar = customer;
        orderConnection = job_id;
    }

    public void SaveCarToFile()
    {
        // Saves under the GameObject's name with the flag false. GetSaveName returns that same
        // name.
        SaveCarToFile(name, false);
    }

    public string GetSaveName()
    {
        return name;
    }
}
#pragma warning restore 0618
