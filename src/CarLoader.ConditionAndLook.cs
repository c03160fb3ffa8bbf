/*
 * Controls how a loaded car looks: wheel width scaling, body rust and paint colour, random wear
 * for generated cars, and an x-ray view that fades the body and interior. Per-part state lives in
 * the carParts entries. The condition value is turned into the "_RustWeight" shader float by
 * UpdateCarBodyPart, so anything that changes condition must then call UpdateCarBodyPart or
 * UpdateCarBodyParts. The x-ray view depends on the shadersBackup store: each Backup call made
 * while hiding is later undone by RevertToBackup when showing. Hiding and showing also switch
 * InteractiveObject components on or off, along with the condition colouring, so these steps must
 * stay in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine.UI;
using HighlightingSystem;
using System.Linq;

public partial class CarLoader : MonoBehaviour
{
    /// <summary>
    /// Scales each wheel handle along local X from its tire width, divided by that axle's scale and
    /// multiplied by s_sidesFlip. The tire array order is 0 front left, 1 front right, 2 rear left,
    /// 3 rear right. Example: width 204 with s_scaleFront 0.8 and flip 1 gives 204/255 = 0.8, times
    /// 1.25 = 1.0.
    /// </summary>
    public void SetWheelSizes()
    {
        //jeśli jest możliwy blad pliku to nie zaladuj
        if (isFatalException)
            return;


        // jeśli obręcz jest tylko jednoczęściowa
        if (rimOneSize) return;

        // Only X is changed, so the wheel gets wider or narrower while keeping its diameter. A
        // negative s_sidesFlip mirrors the wheel.
        w_frontRightWheel_h.transform.localScale = new Vector3(
            (tire[1].w_wheelWidth / 255f)
                                * (1.0f / s_scaleFront)
            * s_sidesFlip
            , 1f, 1f);


        w_frontLeftWheel_h.transform.localScale = new Vector3(
                (tire[0].w_wheelWidth / 255f)
                                * (1.0f / s_scaleFront)
            * s_sidesFlip
            , 1f, 1f);

        w_rearRightWheel_h.transform.localScale = new Vector3(
               (tire[3].w_wheelWidth / 255f)
                                * (1.0f / s_scaleRear)
            * s_sidesFlip
            , 1f, 1f);

        w_rearLeftWheel_h.transform.localScale = new Vector3(
               (tire[2].w_wheelWidth / 255f)
                                * (1.0f / s_scaleRear)
            * s_sidesFlip
            , 1f, 1f);

        // DoWheelMath and then UpdateET run after all four scales are set, so they see the new
        // widths.
        bool ok = DoWheelMath();
        ok = UpdateET();


        // Bolts and hub caps are rebuilt only when not in live update, and only after the scaling
        // above. Either component may be missing on a wheel, and then that step is skipped.
        if (!liveUpdate)
        {
            WheelBolts t;
            CapSize w;

            t = w_frontRightWheel_h.GetComponent<WheelBolts>();
            w = w_frontRightWheel_h.GetComponentInChildren<CapSize>();

            if (t)
                t.AddBolts();

            if (w)
                w.Resize();


            t = w_frontLeftWheel_h.GetComponent<WheelBolts>();
            w = w_frontLeftWheel_h.GetComponentInChildren<CapSize>();

            if (t)
                t.AddBolts();

            if (w)
                w.Resize();

            t = w_rearRightWheel_h.GetComponent<WheelBolts>();
            w = w_rearRightWheel_h.GetComponentInChildren<CapSize>();

            if (t)
                t.AddBolts();

            if (w)
                w.Resize();

            t = w_rearLeftWheel_h.GetComponent<WheelBolts>();
            w = w_rearLeftWheel_h.GetComponentInChildren<CapSize>();

            if (t)
                t.AddBolts();

            if (w)
                w.Resize();

        }

    }

    /// <summary>
    /// debug for push stats - rusted body OR pass normal body
    /// </summary>
    public void SwitchRusted()
    {
        // Both root and model must exist, or the method only logs and does nothing.
        if (!root)
        {
            Debug.Log("No root");
            return;
        }

        if (!model)
        {
            Debug.Log("No model");
            return;
        }

        foreach (carPart part in carParts)
        {
            if (!part.handle)
                continue;
            // Target condition is 1 (no rust, since rust weight is 1 minus condition) when
            // rustIsSwitched is set, otherwise 0 (full rust). The flag flips at the end, so
            // repeated calls go back and forth.
            float to = rustIsSwitched ? 1f : 0f;
            // Any tween still running on this handle is cancelled, so an earlier toggle cannot
            // keep writing conditions against this one.
            if (LeanTween.isTweening(part.handle))
                LeanTween.cancel(part.handle);


            // Over 2 seconds the condition moves from its current value to the target. Each tween
            // step stores the value and pushes it into the materials at once.
            LeanTween.value(part.handle, (part.condition), (to), 2f)
                .setOnUpdate(
                
                (float newVal) => 
                {
                    SetCondition(carParts[carParts.IndexOf(part)], newVal);
                    UpdateCarBodyPart(carParts[carParts.IndexOf(part)]);
                }
                    );





        }

        rustIsSwitched = !rustIsSwitched;
    }



    /// <summary>
    /// debug for push stats - rusted body OR pass normal body
    /// </summary>
    public void SwitchRusted(float condition)
    {

        // Same guards as the animated version. Here every part with a handle jumps straight to the
        // given condition, and rustIsSwitched is left unchanged.
        if (!root)
        {
            Debug.Log("No root");
            return;
        }

        if (!model)
        {
            Debug.Log("No model");
            return;
        }

        foreach (carPart part in carParts)
        {
            if (!part.handle)
                continue;

            SetCondition(carParts[carParts.IndexOf(part)], condition);
            UpdateCarBodyPart(carParts[carParts.IndexOf(part)]);
        }

     
    }

    /// <summary>
    /// Coroutine that blends one material's "_RustWeight" from its current value to the target over
    /// about one second of frame time, updating once per frame. Example: after 0.5 s the weight is
    /// halfway.
    /// </summary>
    public IEnumerator SetRustVal(Material mat, float to)
    {
        float from = mat.GetFloat("_RustWeight");
		float duration = 0;
		while (duration <= 1)
		{
            mat.SetFloat("_RustWeight", Mathf.Lerp(from, to, duration));
            duration += Time.deltaTime;
            yield return new WaitForEndOfFrame();
		}
        // After the loop the exact target is written, because the last lerp step can stop just
        // short of it.
        mat.SetFloat("_RustWeight", to);
    }

    /// <summary>
    /// chance - przedzial od 0 do 100(%)
    /// </summary>
    public void SetRandomMissingPanels(int chance)
    {
        // Each panel is either removed or put back by a roll against chance. The body and details
        // entries, and parts with no handle, are never touched.
        int index = 0;
        foreach (carPart part in carParts)
        {
            if (!part.handle)
            {
                index++;
                continue;
            }

            if (part.handle.name == "body" || part.handle.name == "details")
            {
                index++;
                continue;
            }
            //policz losowosc
            bool calcRandom = true;

            // Range(0, 101) returns an int from 0 to 100, so the panel is removed when the roll is
            // below chance. Example: chance 30 removes for rolls 0 to 29, which is 30 of 101
            // outcomes.
            if (UnityEngine.Random.Range(0, 101) < chance)
            {
                TakeOffCarPartFromSave(part.handle.name);
            }
            else
            {
                // Before mounting, the code looks through every part's mountUnmountWith list. If
                // this part's name appears there and that entry is unmounted, the part is left
                // off.
                foreach (carPart partToCheckAgainst in carParts)
                {
                    foreach (string pn in partToCheckAgainst.mountUnmountWith)
                    {
                        carPart partTEST = GetCarPart(pn);
                        ////jak inne wykluczające go elementy są zdjęte to nie montuj
                        if (partTEST.unmounted && partTEST.name == part.name)
                        {
                            calcRandom = false;
                        }
                    }
                }

                if (!calcRandom)
                {
                    index++;
                    continue;
                }

                TakeOnCarPartFromSave(part.handle.name);
            }
            index++;
        }
    }

    /// <summary>
    /// Spawnowanie losowych kolorów na 1, 2 lub 3 panelach
    /// (optymalizowany algorytm - niestandardowe zachowanie)
    /// dodatkowo wyspawnowuje losowe skale rdzy od conditionX do conditionY
    /// </summary>
    public IEnumerator SetRandomColorPanels(int chance, float conditionRangeX, float conditionRangeY)
    {
        // The palette holds 0, 1 or 2 random colours because the int Range excludes 3. With 0 the
        // coroutine ends at once and no panel changes. Because panels draw from a small shared
        // palette, repainted panels tend to match each other.
        Color[] colors = new Color[UnityEngine.Random.Range(0, 3)];
        if (colors.Length == 0)
            yield break;

        for (int i = 0; i < colors.Length; i++)
        {
            // Hue is taken from 0 to 256, saturation from 0.1 to 1 and value from 0.1 to 0.8,
            // which rules out fully black or fully bright picks.
            ColorHSV color = new ColorHSV(UnityEngine.Random.Range(0f, 256f), UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(0.1f, 0.8f));
            colors[i] = color.ToColor();
        }

        foreach (carPart part in carParts)
        {
            if (!part.handle)
                continue;

            // The body, details, both seats and the steering wheel keep their colour and
            // condition.
            if (part.handle.name == "body" || part.handle.name == "details" || part.handle.name == "seatLeft" || part.handle.name == "seatRight" || part.handle.name == "steeringWheel")
            {
                continue;
            }

            if (UnityEngine.Random.Range(0, 101) < chance)
            {
                int rand = UnityEngine.Random.Range(0, colors.Length);
                Color randColor = colors[rand];

                SetCarColor(part, randColor);

                // Waits one frame after each recolour before setting the panel's random condition
                // in [conditionRangeX, conditionRangeY] and refreshing its rust.
                yield return new WaitForEndOfFrame();

                SetCondition(part, UnityEngine.Random.Range(conditionRangeX, conditionRangeY));
                UpdateCarBodyPart(part);
            }
        }
    }

    /// <summary>
    /// Przedział od 0 - 100 
    /// </summary>
    public void SetRandomMissingParts(int rangeX, int rangeY)
    {
        // The engine handle is skipped when e_type is "#Dummy" in either case. Otherwise it must
        // carry an InteractiveObject, because GetComponent is used here without a check.
        if (e_engine_h && (e_type != "#Dummy" && e_type != "#dummy"))
            e_engine_h.GetComponent<InteractiveObject>().GenerateForAuction(UnityEngine.Random.Range(rangeX, rangeY));

        foreach (Part part in Parts)
        {
            if (!part.p_handle)
                continue;
            // Each part with an InteractiveObject gets its own random roll, so parts end up with
            // different values.
            if (part.p_handle.GetComponent<InteractiveObject>())
                part.p_handle.GetComponent<InteractiveObject>().GenerateForAuction(UnityEngine.Random.Range(rangeX, rangeY));
        }
    }

    public void SetRustRandomParts(float min, float max)
    {
        foreach (carPart part in carParts)
        {
            if (!part.handle)
                continue;
            // Bounds are clamped to 0..1 so the conditions stay in the range that
            // UpdateCarBodyPart turns into a rust weight. Clamping again on every pass gives the
            // same result.
            min = Mathf.Clamp01(min);
            max = Mathf.Clamp01(max);
            float val = UnityEngine.Random.Range(min, max);

            part.condition = val;
        }
        // Conditions are only stored inside the loop. This single refresh afterwards pushes all of
        // them into the materials.
        UpdateCarBodyParts();

    }

    /// <summary>
    /// Only stores the value. Nothing shows on screen until UpdateCarBodyPart runs for this part.
    /// </summary>
    public void SetCondition(carPart part, float condition)
    {
        part.condition = condition;
    }

    /// <summary>
    /// Works on PartScript components under root, not on the carParts list. Each component gets its
    /// own random value in [min, max].
    /// </summary>
    public void SetRandomPartsConditions(float min, float max)
    {
        if (!root)
            return;

        Component[] parts = root.GetComponentsInChildren<PartScript>();

        foreach (PartScript part in parts)
        {
            part.SetCondition(UnityEngine.Random.Range(min, max));
        }

    }

    /// <summary>
    /// Condition 1 gives a rust weight of 0, so every body part with a handle appears rust free
    /// after the refresh.
    /// </summary>
    public void Dev_RepairAllBody()
    {
        foreach (carPart part in carParts)
        {
            if (!part.handle)
                continue;

            part.condition = 1f;
        }

        UpdateCarBodyParts();
    }

    /// <summary>
    /// Parts without a handle or renderer are filtered inside UpdateCarBodyPart, so the whole list
    /// can be passed here.
    /// </summary>
    public void UpdateCarBodyParts()
    {
        foreach (carPart part in carParts)
        {
            UpdateCarBodyPart(part);
        }

    }
    /// <summary>
    /// The handle itself must have a Renderer; a renderer found only on children does not count.
    /// The "body" and "details" handles go to their own condition methods, and every other part
    /// writes its condition into each material that has "_RustWeight".
    /// </summary>
    public void UpdateCarBodyPart(carPart part)
    {
        if (!part.handle)
            return;

        if (!part.handle.GetComponent<Renderer>())
            return;

        if (part.handle.name == "body")
            SetConditionOnBody(part.condition);
        else
        if (part.handle.name == "details")
            SetConditionOnDetails(part.condition);
        else
            foreach (Material mat in part.handle.GetComponent<Renderer>().materials)
            {
                // Rust weight is 1 minus condition, clamped. Example: condition 0.3 gives 0.7, and
                // condition 1.2 gives 0, not a negative value.
                if (mat.HasProperty("_RustWeight"))
                    mat.SetFloat("_RustWeight", Mathf.Clamp01(1f - part.condition));
            }
    }



    public void ShowCarConditions()
    {
        if (!root)
            return;

        // The flag is set even if no part below ends up switching.
        ShowConditions = true;

        Component[] parts = root.GetComponentsInChildren<PartScript>();

        foreach (PartScript part in parts)
        {
            // Objects on layer 17 are skipped.
            if (part.gameObject.layer == 17)
                continue;
            if (!GameInventory.Get())
                continue;

            //aktywuj solidcolor jeżeli w body panel
            int itemSpecialGroup = GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup;

            // Solid colour is switched on only for items whose inventory SpecialGroup is 0, 6, 7
            // or 8.
            if (itemSpecialGroup == 0 ||
                itemSpecialGroup == 8 ||
                itemSpecialGroup == 6 ||
                itemSpecialGroup == 7
                )
                part.SwitchSolidColor(true);
        }


    }
    /// <summary>
    /// Reverses ShowCarConditions with the same layer and SpecialGroup filters, so every part
    /// switched on there is switched off here.
    /// </summary>
    public void HideCarConditions()
    {
        if (!root)
            return;

        ShowConditions = false;

        Component[] parts = root.GetComponentsInChildren<PartScript>();

        foreach (PartScript part in parts)
        {
            if (part.gameObject.layer == 17)
                continue;
            if (!GameInventory.Get())
                continue;

            //aktywuj solidcolor jeżeli w body panel
            int itemSpecialGroup = GameInventory.Get().GetItemProperty(part.GetID()).SpecialGroup;

            if (itemSpecialGroup == 0 ||
                itemSpecialGroup == 8 ||
                itemSpecialGroup == 6 ||
                itemSpecialGroup == 7
                )
                part.SwitchSolidColor(false);

        }
    }

    /// <summary>
    /// bodyHidden is not changed here; ShowHideBody sets it, so the next call takes the other
    /// branch.
    /// </summary>
    public void SwitchBody() {
        if (bodyHidden) {
            ShowHideBody(true);
            ShowHideInterior(true);
            // When the body comes back, unmounted interior parts are moved back to layer 14.
            // Hiding does not call this method.
            ShowHideInteriorToMount(false);
            EnableIO (true);
            HideCarConditions();
        } else {
            // Hiding uses the GlobalData.XrayBodyHide alpha for both body and interior.
            // EnableIO(false) then turns off every InteractiveObject under root, including those
            // that ShowHideInterior had just set.
            ShowHideBody(false, GlobalData.XrayBodyHide);
            ShowHideInterior(false, GlobalData.XrayBodyHide);
            EnableIO (false);
            ShowCarConditions();
        }
    }

    /// <summary>
    /// Acts only on interior handles whose car part is unmounted. It moves them to layer 13 when
    /// shown and 14 when not.
    /// </summary>
    public void ShowHideInteriorToMount(bool show)
    {
        InteractiveObject io;

        Debug.Log("Show interior to mount "+ show + " with alpha ");
        if (i_seat1_h && GetCarPart(i_seat1_h.name).unmounted)
        {
            io = i_seat1_h.GetComponent<InteractiveObject>();

            if (io)
                io.SetLayerRecursively(show ? 13 : 14);

            // Whether show is true or false, the handle and its direct children get the
            // GlobalData.XrayBodyNormal alpha.
            CarHelper.SetXrayAlpha(i_seat1_h, GlobalData.XrayBodyNormal);
            foreach (Transform child in i_seat1_h.transform)
            {
                CarHelper.SetXrayAlpha(child.gameObject, GlobalData.XrayBodyNormal);
            }
        }

        if (i_seat2_h && GetCarPart(i_seat2_h.name).unmounted)
        {
            io = i_seat2_h.GetComponent<InteractiveObject>();

            if (io)
                io.SetLayerRecursively(show ? 13 : 14);

            CarHelper.SetXrayAlpha(i_seat2_h, GlobalData.XrayBodyNormal);
            foreach (Transform child in i_seat2_h.transform)
            {
                CarHelper.SetXrayAlpha(child.gameObject, GlobalData.XrayBodyNormal);
            }
        }

        if (i_wheel_h && GetCarPart(i_wheel_h.name).unmounted)
        {
            io = i_wheel_h.GetComponent<InteractiveObject>();

            if (io)
                io.SetLayerRecursively(show ? 13 : 14);

            CarHelper.SetXrayAlpha(i_wheel_h, GlobalData.XrayBodyNormal);
            foreach (Transform child in i_wheel_h.transform)
            {
                CarHelper.SetXrayAlpha(child.gameObject, GlobalData.XrayBodyNormal);
            }
        }

        if (i_bench_h && GetCarPart(i_bench_h.name).unmounted)
        {
            io = i_bench_h.GetComponent<InteractiveObject>();

            if (io)
                io.SetLayerRecursively(show ? 13 : 14);

            CarHelper.SetXrayAlpha(i_bench_h, GlobalData.XrayBodyNormal);
            foreach (Transform child in i_bench_h.transform)
            {
                CarHelper.SetXrayAlpha(child.gameObject, GlobalData.XrayBodyNormal);
            }
        }

        if (i_bench_front_h && GetCarPart(i_bench_front_h.name).unmounted)
        {
            io = i_bench_front_h.GetComponent<InteractiveObject>();

            if (io)
                io.SetLayerRecursively(show ? 13 : 14);

            CarHelper.SetXrayAlpha(i_bench_front_h, GlobalData.XrayBodyNormal);
            foreach (Transform child in i_bench_front_h.transform)
            {
                CarHelper.SetXrayAlpha(child.gameObject, GlobalData.XrayBodyNormal);
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects, so their
    /// InteractiveObject keeps its old on value.
    /// </summary>
    public void EnableIO(bool enable)
    {
        if (!root)
            return;

        InteractiveObject[] io = root.GetComponentsInChildren<InteractiveObject>();
        foreach (InteractiveObject io1 in io)
        {
            io1.on = enable;
        }
    }

    /// <summary>
    /// Alpha 1 is passed for callers that do not choose an x-ray alpha.
    /// </summary>
    public void ShowHideBody(bool show)
    {
        ShowHideBody(show, 1f);
    }

    /// <summary>
    /// Only two changes happen: hide while visible, or show while hidden. Any other call does
    /// nothing, so every hide is paired with exactly one restore of the shadersBackup store.
    /// </summary>
    public void ShowHideBody(bool show, float XRayAlpha)
    {
        if (!root || !model)
            return;

        if (!show && !bodyHidden)
        {
            Highlighter hg;

            // Only the model's direct children and their direct children are handled, and only
            // those that have a Renderer. Deeper objects keep their materials.
            foreach (Transform child in model.transform)
            {
                if (!child.GetComponent<Renderer>())
                    continue;

                shadersBackup.Backup(child.gameObject);

                // When addInteractiveObject is set, the Highlighter re-reads its materials after
                // the x-ray swap, so highlights use the new materials.
                CarHelper.SetXrayAlpha(child.gameObject, XRayAlpha);

                if (addInteractiveObject)
                {
                    hg = child.gameObject.GetComponent<Highlighter>();
                    if (hg)
                        hg.ReinitMaterials();
                }



                foreach (Transform child2 in child)
                {
                    if (!child2.GetComponent<Renderer>())
                        continue;

                    shadersBackup.Backup(child2.gameObject);

                    CarHelper.SetXrayAlpha(child2.gameObject, XRayAlpha);
                    // Shadows are turned off only on the second level; the first-level children
                    // keep theirs.
                    CarHelper.SetShadowIsActive(child2, false);

                    if (addInteractiveObject)
                    {
                        hg = child2.gameObject.GetComponent<Highlighter>();
                        if (hg)
                            hg.ReinitMaterials();
                    }


                }
            }
            bodyHidden = true;
        }
        else
        if (show && bodyHidden)
        {

            foreach (Transform child in model.transform)
            {
                if (!child.GetComponent<Renderer>())
                    continue;

                // Unmounted parts are not reverted, and neither are their children, so they stay
                // in their x-ray state until a later show while they are mounted.
                if (GetCarPart(child.name).unmounted)
                    continue;

                shadersBackup.RevertToBackup(child.gameObject);

                foreach (Transform child2 in child)
                {
                    if (!child2.GetComponent<Renderer>())
                        continue;

                    shadersBackup.RevertToBackup(child2.gameObject);
                    CarHelper.SetShadowIsActive(child2, true);
                }
            }

            bodyHidden = false;
        }
    }

    public void ShowHideInterior(bool show)
    {
        ShowHideInterior(show, 1f);
    }

    /// <summary>
    /// Seat 1 is gated on the "seatRight" part and seat 2 on "seatLeft", while the steering wheel
    /// uses its own name. The bench, front bench and steering wheel also need a Renderer on the
    /// handle itself. Unlike ShowHideBody, this method has no hidden-state guard, so each hide call
    /// backs up again.
    /// </summary>
    public void ShowHideInterior(bool show, float XRayAlpha)
    {

        if (!root || !model)
            return;

        InteractiveObject io;

        if (i_seat1_h && !GetCarPart("seatRight").unmounted)
        {
            if (show)
            {
                // While showing, a handle is restored only if its own part is mounted. Hiding
                // backs up and fades it either way.
                if (!GetCarPart(i_seat1_h.name).unmounted)
                {
                    shadersBackup.RevertToBackup(i_seat1_h);

                    foreach (Transform child in i_seat1_h.transform)
                    {
                        shadersBackup.RevertToBackup(child.gameObject);
                    }
                }
			} else {
                shadersBackup.Backup(i_seat1_h);

                CarHelper.SetXrayAlpha(i_seat1_h, XRayAlpha);

                foreach (Transform child in i_seat1_h.transform)
                {
                    shadersBackup.Backup(child.gameObject);
                    CarHelper.SetXrayAlpha(child.gameObject, XRayAlpha);
                }
			}

			// The InteractiveObject follows visibility, so faded interior parts cannot be used.
			io = i_seat1_h.GetComponent<InteractiveObject>();
			if (io)
				io.on = show;
		}

		if (i_seat2_h && !GetCarPart("seatLeft").unmounted) {
			if (show) {
				if (!GetCarPart (i_seat2_h.name).unmounted) {
					shadersBackup.RevertToBackup (i_seat2_h);

					foreach (Transform child in i_seat2_h.transform) {
						shadersBackup.RevertToBackup (child.gameObject);
					}
					

				}
            } else
                {
                shadersBackup.Backup(i_seat2_h);
                CarHelper.SetXrayAlpha(i_seat2_h, XRayAlpha);

                foreach (Transform child in i_seat2_h.transform)
                {
                    shadersBackup.Backup(child.gameObject);
                    CarHelper.SetXrayAlpha(child.gameObject, XRayAlpha);
                }
            }

            io = i_seat2_h.GetComponent<InteractiveObject>();
            if (io)
                io.on = show;
        }


        if (i_bench_front_h && i_bench_front_h.GetComponent<Renderer>() && !GetCarPart("benchFront").unmounted)
        {
            if (show)
            {
                shadersBackup.RevertToBackup(i_bench_front_h);

                foreach (Transform child in i_bench_front_h.transform)
                {
                    shadersBackup.RevertToBackup(child.gameObject);
                }

            }
            else
            {
                shadersBackup.Backup(i_bench_front_h);
                CarHelper.SetXrayAlpha(i_bench_front_h, XRayAlpha);

                foreach (Transform child in i_bench_front_h.transform)
                {
                    shadersBackup.Backup(child.gameObject);
                    CarHelper.SetXrayAlpha(child.gameObject, XRayAlpha);
                }
            }
            io = i_bench_front_h.GetComponent<InteractiveObject>();
            if (io)
                io.on = show;
        }


        if (i_bench_h && i_bench_h.GetComponent<Renderer>() && !GetCarPart("bench").unmounted)
        {
            if (show)
            {
                shadersBackup.RevertToBackup(i_bench_h);

                foreach (Transform child in i_bench_h.transform)
                {
                    shadersBackup.RevertToBackup(child.gameObject);
                }

            }
            else
            {
                shadersBackup.Backup(i_bench_h);
                CarHelper.SetXrayAlpha(i_bench_h, XRayAlpha);

                foreach (Transform child in i_bench_h.transform)
                {
                    shadersBackup.Backup(child.gameObject);
                    CarHelper.SetXrayAlpha(child.gameObject, XRayAlpha);
                }
            }
            io = i_bench_h.GetComponent<InteractiveObject>();
            if (io)
                io.on = show;
        }


        if (i_wheel_h && i_wheel_h.GetComponent<Renderer>() && !GetCarPart(i_wheel_h.name).unmounted)
        {
            if (show)
            {
                shadersBackup.RevertToBackup(i_wheel_h);

                foreach (Transform child in i_wheel_h.transform)
                {
                    shadersBackup.RevertToBackup(child.gameObject);
                }
            } else {
				
				shadersBackup.Backup (i_wheel_h);
				CarHelper.SetXrayAlpha (i_wheel_h, XRayAlpha);

				foreach (Transform child in i_wheel_h.transform) {
					shadersBackup.Backup (child.gameObject);
					CarHelper.SetXrayAlpha (child.gameObject, XRayAlpha);
				}
			}

			io = i_wheel_h.GetComponent<InteractiveObject> ();
			if (io)
				io.on = show;

		}


        ///tablice rejestracyjne zewnętrzne
        if (ex_licensePlateFront_h && ex_licensePlateFront_h.GetComponent<Renderer>())
        {
            // License plates are not checked against any car part. A CanvasGroup below the plate
            // has its alpha set to 1 or 0, so its overlay appears and disappears with the plate.
            if (show)
            {
                shadersBackup.RevertToBackup(ex_licensePlateFront_h);

                if (ex_licensePlateFront_h.GetComponentInChildren<CanvasGroup>())
                    ex_licensePlateFront_h.GetComponentInChildren<CanvasGroup>().alpha = 1f;
            }
            else
            {
                shadersBackup.Backup(ex_licensePlateFront_h);
                CarHelper.SetXrayAlpha(ex_licensePlateFront_h, XRayAlpha);

                if (ex_licensePlateFront_h.GetComponentInChildren<CanvasGroup>())
                    ex_licensePlateFront_h.GetComponentInChildren<CanvasGroup>().alpha = 0f;
            }
            io = ex_licensePlateFront_h.GetComponent<InteractiveObject>();
            if (io)
                io.on = show;
        }

        if (ex_licensePlateRear_h && ex_licensePlateRear_h.GetComponent<Renderer>())
        {
            if (show)
            {
                shadersBackup.RevertToBackup(ex_licensePlateRear_h);

                if (ex_licensePlateRear_h.GetComponentInChildren<CanvasGroup>())
                    ex_licensePlateRear_h.GetComponentInChildren<CanvasGroup>().alpha = 1f;
            }
            else
            {
                shadersBackup.Backup(ex_licensePlateRear_h);
                CarHelper.SetXrayAlpha(ex_licensePlateRear_h, XRayAlpha);

                if (ex_licensePlateRear_h.GetComponentInChildren<CanvasGroup>())
                    ex_licensePlateRear_h.GetComponentInChildren<CanvasGroup>().alpha = 0f;
            }
            io = ex_licensePlateRear_h.GetComponent<InteractiveObject>();
            if (io)
                io.on = show;
        }
    }


    /// <summary>
    /// udostepnij map rdzy
    /// Wcześniejszy system oddzielnych rdzy per render usunięty
    /// </summary>
    public IEnumerator SetRustMap()
    {
        // Checks once per frame until modelLoaded is set, then gathers the model's active
        // renderers.
        while (!modelLoaded)
		{
            yield return new WaitForEndOfFrame();
		}

        if (!model)
        {
            Debug.LogWarning("Nie ma modelu");
            yield break;
        }
        Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
        SetRustMap(renderers);
	}

    public void SetRustMap(Component[] renderers)
    {
        if (renderers == null)
            return;

        // The path is built from m_rustTex under "RustMaps/" and carToLoad with ".cms". If no file
        // is found there, a warning is logged and no material changes.
        string path = Singleton<CarBundleLoader>.Instance.GetPathForTextFile("RustMaps/" + m_rustTex, carToLoad + ".cms");
        if (!File.Exists(path))
		{
            Debug.LogWarning("No rustmap found at path " + path);
			return;
		}
		
        byte[] bytes = File.ReadAllBytes(path);
        Texture2D g = new Texture2D(177, 100, TextureFormat.ARGB32, false, false);
        g.filterMode = FilterMode.Trilinear;
		// LoadImage replaces the placeholder size and contents with the decoded image.
		g.LoadImage(bytes);
        Texture2D m_rustMask = g;

		if (!m_rustMask)
		{
            Debug.LogWarning("No rustmap found");
			return;
		}

        foreach (Renderer renderer in renderers)
		{
            // Tuned parts keep their own material setup and do not get the rust mask.
            if (GetCarPart(renderer.transform.name).IsTuned())
                continue;

            Material[] mats = renderer.materials;
            foreach (Material mat in mats)
            {
                // Splitting on a space keeps the name before Unity's " (Instance)" suffix. Only an
                // exact "body_paint" match gets the mask, and the carbon and plastic variants do
                // not.
                string[] s = mat.name.Split(" "[0]);

                if (s[0] == "body_paint")
                {
                    mat.SetTexture("_RustMask", m_rustMask);
                }
            }
        }
    }

    /// <summary>
    /// Every material with a "_Dust" property under the model gets the "_DUST_ON" keyword and the
    /// dust texture loaded from Resources. Going through ren.materials gives each renderer its own
    /// material instances.
    /// </summary>
    public void EnableDust(bool enabled)
    {
        Component[] gos = model.GetComponentsInChildren<Renderer>();
        Texture dust = Resources.Load("Textures/dustSpecs") as Texture;

        foreach (Renderer ren in gos)
        {
            Material[] mats = ren.materials;
            foreach (Material mat in mats)
            {
                if (mat.HasProperty("_Dust"))
                {
                    mat.EnableKeyword("_DUST_ON");
                    mat.SetTexture("_DustTex", dust);
                }
            }
        }
    }

    /// <summary>
    /// A null part applies the setting to the whole car: it sets every carParts flag and every
    /// active renderer under the model. A given part changes only its own flag and renderers under
    /// its handle, including inactive ones. Materials with "_RustOutsideWeight" get 1 when enabled
    /// and 0 when disabled.
    /// </summary>
    public void EnableRustOutside(carPart part, bool b)
    {
        Component[] gos;

        if (part == null)
        {
            foreach (carPart p in carParts)
            {
                p.outsaidRustEnabled = b;
            }
            gos = model.GetComponentsInChildren<Renderer>();
        }
        else
        {
            if (!part.handle)
                return;

            gos = part.handle.GetComponentsInChildren<Renderer>(true);
            part.outsaidRustEnabled = b;
        }

        foreach (Renderer ren in gos)
        {
            Material[] mats = ren.materials;
            foreach (Material mat in mats)
            {
                if (mat.HasProperty("_RustOutsideWeight"))
                {
                    mat.SetFloat("_RustOutsideWeight", b ? 1f : 0f);
                }
            }
        }
    }


    /// <summary>
    /// Returns the car-wide colour, which only changes when SetCarColor is called with a null part.
    /// </summary>
    public Color GetCarColor()
    {
        return color;
    }

    /// <summary>
    /// A null part repaints the whole car and stores c as the car colour and as every part's
    /// colour. A given part repaints only the first Renderer found on its handle or below it.
    /// Returns false when the model, the handle or a renderer is missing, and true otherwise.
    /// </summary>
    public bool SetCarColor(carPart part, Color c)
    {
        if (!model)
            return false;

        List<Material> partMats = new List<Material>();

        if (part == null)
        {
            color = c;
            foreach (carPart p in carParts)
            {
                // Paint type is applied again after each colour change, so the paint-type state
                // matches the new colour.
                p.color = color;
                // zabezpieczenie w przypadku zmiany nieprawidłowego koloru
                SetCarPaintType(p, (PaintType)p.paintType);
            }
            foreach (Transform child in model.transform)
            {
                Renderer[] rends = child.GetComponentsInChildren<Renderer>();

                foreach (Renderer rend in rends)
                {
                    partMats.AddRange(rend.materials.ToList());
                }
            }
        }
        else
        {
            if (!part.handle)
                return false;

            Renderer h = part.handle.GetComponent<Renderer>();
            if (h == null)
            {
                h = part.handle.GetComponentInChildren<Renderer>();
            }
            if (h == null)
            {
                return false;
            }
            partMats.AddRange(h.materials.ToList());
            part.color = c;
            // zabezpieczenie w przypadku zmiany nieprawidłowego koloru
            SetCarPaintType(part, (PaintType)part.paintType);

        }

        foreach (Material mat in partMats)
        {
            // The first token of the material name decides how it is painted, as in SetRustMap.
            string[] s = mat.name.Split(" "[0]);

            //glownie normalny panel do zmiany i pas (tylko ten jednokolorowy)
            if (s[0] == "body_paint" || s[0] == "body_paint_carbon" || s[0] == "body_paint_plastic" || s[0] == "body_mat")
            {
                mat.SetColor("_Color", c);
            }
            else
                //spoiler wszystkie rodzaje pocześci z przednim spoilerem
                if (s[0] == "body_paint_plastic_invert")
            {
                // Plastic-invert trim gets a brightness-shifted copy of the colour. Example: value
                // 0.7 becomes 0.5 and value 0.3 becomes 0.7.
                ColorHSV colInv = new ColorHSV(c);
                if (colInv.v > 0.5)
                    colInv.v -= 0.2f;
                else
                    colInv.v += 0.4f;
                Color voksel = colInv.ToColor();
                // Alpha comes from the stored car colour, not from c. For a single part this is
                // the alpha from the last whole-car repaint.
                voksel.a = color.a;
                mat.color = voksel;
            }
        }

        return true;
    }

}
