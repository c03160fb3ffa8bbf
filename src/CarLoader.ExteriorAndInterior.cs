/*
 * Reads a car's per-version config text file into this loader's fields, then builds and places the
 * license plates and interior props from those fields. LoadConfig fills the model, options,
 * suspension, per-wheel tire, interior, engine, driveshaft, parts, condition and plate fields.
 * CreateExterior and CreateInterior turn the prefab paths among those fields into instances under
 * root and register each one in carParts. SetExterior and SetInterior then place those instances.
 * Because the Set methods touch only instances that already exist, the call order that works is
 * LoadConfig, then Create, then Set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public partial class CarLoader : MonoBehaviour
{
    /// <summary>
    /// Returns false and leaves every field unchanged when the config file cannot be located.
    /// Otherwise it overwrites the fields below and returns true.
    /// </summary>
    private bool LoadConfig(string file)
    {
        // The file name carries the config version unless it is zero, so version 0 reads
        // "config.txt" and version 2 reads "config2.txt", looked up inside "{carToLoad}.cms".
        string path = Singleton<CarBundleLoader>.Instance.GetPathForTextFile($"config{(ConfigVersion == 0 ? string.Empty : ConfigVersion.ToString())}.txt", $"{carToLoad}.cms");
        // The empty-path test runs first, so a lookup that found nothing is rejected before
        // File.Exists is asked about it.
        if (path.Equals(string.Empty) || !File.Exists(path))
        {
            Debug.Log("(file '" + path + "' couldn't be found)");
            return false;
        }
        // The file is parsed once here, and every value below is read from this object by key and
        // section name.
        INI.INIUnity iniFile = INI.INIFile.Read(path).ToINIUnity();

        m_model = iniFile.GetString("model", "0_main");
        m_rustTex = iniFile.GetString("rustMask", "0_main");
        m_rotation = iniFile.GetVector3("rotation", "0_main");
        m_scale = iniFile.GetFloat("scale", "0_main", 1f);

        // In the "1_other" section, the trailing argument of each getter supplies the value used
        // here when the key is absent, for example 1994 for year or "FWD" for transmissionType.
        o_year = iniFile.GetInt("year", "1_other", 1994);
        o_transmissionType = iniFile.GetString("transmissionType", "1_other", "FWD");
        o_gears = iniFile.GetInt("gears", "1_other", 6);
        o_finalDriveRatio = iniFile.GetFloat("finalDriveRatio", "1_other", 4f);
        o_weight = iniFile.GetFloat("weight", "1_other", 1200f);
        o_cx = iniFile.GetFloat("cx", "1_other", 0.3f);
        o_speedoFactor = iniFile.GetFloat("speedoFactor", "1_other", 0.96f);
        o_speedoAngle = iniFile.GetFloat("speedoAngle", "1_other", -27f);
        o_rpmFactor = iniFile.GetFloat("rpmFactor", "1_other", 0.28f);
        o_rpmAngle = iniFile.GetFloat("rpmAngle", "1_other", -26f);
        o_lifterArmsAngle = iniFile.GetFloat("lifterArmsAngle", "1_other", 45f);
        o_lifterArmsRise = iniFile.GetFloat("lifterArmsRise", "1_other", 0.13f);
        o_suspTravel = iniFile.GetFloat("suspTravel", "1_other", 0.2f);
        o_doorAngle = iniFile.GetFloat("doorAngle", "1_other", 70f);

        // The literal "all" is kept as a one-element array ["all"]. Any other value is split on
        // commas and trimmed, so "red, blue" becomes ["red","blue"]. Empty entries survive, so
        // "red,,blue" gives ["red","","blue"].
        string t_colors = iniFile.GetString("allowedColors", "1_other", "all");
        if (t_colors == "all")
        {
            o_allowedColors = new string[1];
            o_allowedColors[0] = t_colors;
        }
        else
        {
            string[] colors = t_colors.Split(',').Select(p => p.Trim()).ToArray();
            o_allowedColors = colors;
        }
        // The literal "empty" means no liveries and yields a zero-length array rather than null.
        // Other values are split and trimmed the same way as the colors.
        string t_liveries = iniFile.GetString("liveries", "1_other", "empty");
        if (t_liveries == "empty")
        {
            o_liveries = new string[0];
        }
        else
        {
            o_liveries = t_liveries.Split(',').Select(p => p.Trim()).ToArray();
        }
        o_rightHandDrive = iniFile.GetBool("rightHandDrive", "1_other", false);

        // Several rear and left values fall back to their front or right counterparts, which is
        // why each fallback field must be read before the field that uses it. A missing rearTrack
        // copies frontTrack, a missing heightRear copies height, and a missing forceScaleRear
        // copies forceScale, whose own fallback is -1.
        s_wheelBase = iniFile.GetFloat("wheelBase", "2_suspension");
        s_frontTrack = iniFile.GetFloat("frontTrack", "2_suspension");
        s_rearTrack = iniFile.GetFloat("rearTrack", "2_suspension", s_frontTrack);
        s_frontAxleStart = iniFile.GetFloat("frontAxleStart", "2_suspension");
        s_height = iniFile.GetFloat("height", "2_suspension");
        s_heightRear = iniFile.GetFloat("heightRear", "2_suspension", s_height);
        s_frontSpringLength = iniFile.GetFloat("frontSpringLength", "2_suspension");
        s_forceScaleFront = iniFile.GetFloat("forceScale", "2_suspension", -1f);
        s_forceScaleRear = iniFile.GetFloat("forceScaleRear", "2_suspension", s_forceScaleFront);
        s_sidesFlip = iniFile.GetInt("sidesFlip", "2_suspension", 1);

        s_frontCenterSet = iniFile.GetString("frontCenterSet", "2_suspension", "dummy");
        s_frontRightSet = iniFile.GetString("frontRightSet", "2_suspension", "dummy");
        // A missing left set copies whatever the right set resolved to, including its "dummy"
        // fallback.
        s_frontLeftSet = iniFile.GetString("frontLeftSet", "2_suspension", s_frontRightSet);

        s_rearCenterSet = iniFile.GetString("rearCenterSet", "2_suspension", "dummy");
        s_rearRightSet = iniFile.GetString("rearRightSet", "2_suspension", "dummy");
        s_rearLeftSet = iniFile.GetString("rearLeftSet", "2_suspension", s_rearRightSet);

        // These are the fallback tire, rim and size values for every wheel when its section lacks
        // the key.
        string vaw_tire = "tire_standard";
        string vaw_rim = "rim_17";
        int vaw_width = 215, vaw_rimSize = 14, vaw_tireSize = 65;

        int i;
        // The array is created only once and then reused. On later calls the existing Tire objects
        // are overwritten field by field rather than replaced.
        if (tire == null)
        {
            tire = new Tire[4];
        }
        // The presence of a "tire" key in the front-left section selects the per-wheel layout.
        // Without it, indices 0 and 1 share "3_wheels" and indices 2 and 3 share "4_wheels_rear".
        if (iniFile.GetString("tire", "3_wheel_front_left", string.Empty) == string.Empty)
        {
            for (i = 0; i < 2; i++)
            {
                if (tire[i] == null)
                {
                    tire[i] = new Tire();
                }
                tire[i].w_tire = iniFile.GetString("tire", "3_wheels", vaw_tire);
                tire[i].w_rim = iniFile.GetString("rim", "3_wheels", vaw_rim);
                tire[i].w_wheelWidth = iniFile.GetInt("wheelWidth", "3_wheels", vaw_width);
                tire[i].w_rimSize = iniFile.GetInt("rimSize", "3_wheels", vaw_rimSize);
                tire[i].w_tireSize = iniFile.GetInt("tireSize", "3_wheels", vaw_tireSize);
                // The offset is clamped to 0..150 and then truncated by the int cast, so 160.7
                // becomes 150, 35.9 becomes 35, and -4 becomes 0.
                tire[i].w_et = (int)Mathf.Clamp(GetFloatFromIni("3_wheels", "et"), 0f, 150f);
            }
            for (i = 2; i < 4; i++)
            {
                if (tire[i] == null)
                {
                    tire[i] = new Tire();
                }
                tire[i].w_tire = iniFile.GetString("tire", "4_wheels_rear", vaw_tire);
                tire[i].w_rim = iniFile.GetString("rim", "4_wheels_rear", vaw_rim);
                tire[i].w_wheelWidth = iniFile.GetInt("wheelWidth", "4_wheels_rear", vaw_width);
                tire[i].w_rimSize = iniFile.GetInt("rimSize", "4_wheels_rear", vaw_rimSize);
                tire[i].w_tireSize = iniFile.GetInt("tireSize", "4_wheels_rear", vaw_tireSize);
                tire[i].w_et = (int)Mathf.Clamp(GetFloatFromIni("4_wheels_rear", "et"), 0f, 150f);
            }
        }
        else
        {
            // All four slots are made non-null first because the assignments below address each
            // index directly. From the section names, index 0 is front left, 1 front right, 2 rear
            // left and 3 rear right.
            if (tire[0] == null)
            {
                tire[0] = new Tire();
            }
            if (tire[1] == null)
            {
                tire[1] = new Tire();
            }
            if (tire[2] == null)
            {
                tire[2] = new Tire();
            }
            if (tire[3] == null)
            {
                tire[3] = new Tire();
            }
            tire[0].w_tire = iniFile.GetString("tire", "3_wheel_front_left", vaw_tire);
            tire[0].w_rim = iniFile.GetString("rim", "3_wheel_front_left", vaw_rim);
            tire[0].w_wheelWidth = iniFile.GetInt("wheelWidth", "3_wheel_front_left", vaw_width);
            tire[0].w_rimSize = iniFile.GetInt("rimSize", "3_wheel_front_left", vaw_rimSize);
            tire[0].w_tireSize = iniFile.GetInt("tireSize", "3_wheel_front_left", vaw_tireSize);
            tire[1].w_tire = iniFile.GetString("tire", "3_wheel_front_right", vaw_tire);
            tire[1].w_rim = iniFile.GetString("rim", "3_wheel_front_right", vaw_rim);
            tire[1].w_wheelWidth = iniFile.GetInt("wheelWidth", "3_wheel_front_right", vaw_width);
            tire[1].w_rimSize = iniFile.GetInt("rimSize", "3_wheel_front_right", vaw_rimSize);
            tire[1].w_tireSize = iniFile.GetInt("tireSize", "3_wheel_front_right", vaw_tireSize);
            tire[2].w_tire = iniFile.GetString("tire", "4_wheel_rear_left", vaw_tire);
            tire[2].w_rim = iniFile.GetString("rim", "4_wheel_rear_left", vaw_rim);
            tire[2].w_wheelWidth = iniFile.GetInt("wheelWidth", "4_wheel_rear_left", vaw_width);
            tire[2].w_rimSize = iniFile.GetInt("rimSize", "4_wheel_rear_left", vaw_rimSize);
            tire[2].w_tireSize = iniFile.GetInt("tireSize", "4_wheel_rear_left", vaw_tireSize);
            tire[3].w_tire = iniFile.GetString("tire", "4_wheel_rear_right", vaw_tire);
            tire[3].w_rim = iniFile.GetString("rim", "4_wheel_rear_right", vaw_rim);
            tire[3].w_wheelWidth = iniFile.GetInt("wheelWidth", "4_wheel_rear_right", vaw_width);
            tire[3].w_rimSize = iniFile.GetInt("rimSize", "4_wheel_rear_right", vaw_rimSize);
            tire[3].w_tireSize = iniFile.GetInt("tireSize", "4_wheel_rear_right", vaw_tireSize);
            // The per-wheel offsets get the same 0..150 clamp and truncation as the shared-section
            // case.
            tire[0].w_et = (int)Mathf.Clamp(GetFloatFromIni("3_wheel_front_left", "et"), 0f, 150f);
            tire[1].w_et = (int)Mathf.Clamp(GetFloatFromIni("3_wheel_front_right", "et"), 0f, 150f);
            tire[2].w_et = (int)Mathf.Clamp(GetFloatFromIni("4_wheel_rear_left", "et"), 0f, 150f);
            tire[3].w_et = (int)Mathf.Clamp(GetFloatFromIni("4_wheel_rear_right", "et"), 0f, 150f);
        }
        // Maximum wheel sizes always come from the shared sections, whichever tire layout was used
        // above.
        w_frontWheelMaxSize = iniFile.GetFloat("frontWheelMaxSize", "3_wheels", 5f);
        w_rearWheelMaxSize = iniFile.GetFloat("rearWheelMaxSize", "4_wheels_rear", 5f);

        i_seatLeft = iniFile.GetString("seatLeft", "5_interior");
        i_seatRight = iniFile.GetString("seatRight", "5_interior");
        i_wheel = iniFile.GetString("wheel", "5_interior", "#Dummy");
        i_bench = iniFile.GetString("bench", "5_interior", "#Dummy");
        i_bench_front = iniFile.GetString("bench_front", "5_interior", "#Dummy");
        i_seatLeftPos = iniFile.GetVector3("seatLeftPos", "5_interior");
        i_seatLeftRot = iniFile.GetVector3("seatLeftRot", "5_interior");
        // The right seat position falls back to the origin, while a missing right seat rotation
        // copies the left seat's rotation.
        i_seatRightPos = iniFile.GetVector3("seatRightPos", "5_interior", Vector3.zero);
        i_seatRightRot = iniFile.GetVector3("seatRightRot", "5_interior", i_seatLeftRot);
        i_seatScale = iniFile.GetFloat("seatScale", "5_interior");
        i_seatLeftHeightMod = iniFile.GetFloat("seatLeftHeightMod", "5_interior", 1f);
        i_seatRightHeightMod = iniFile.GetFloat("seatRightHeightMod", "5_interior", 1f);
        i_wheelPos = iniFile.GetVector3("wheelPos", "5_interior");
        i_wheelRot = iniFile.GetVector3("wheelRot", "5_interior");
        i_wheelScale = iniFile.GetFloat("wheelScale", "5_interior", 1f);
        i_benchPos = iniFile.GetVector3("benchPos", "5_interior", Vector3.zero);
        i_benchRot = iniFile.GetVector3("benchRot", "5_interior", Vector3.zero);
        i_benchScale = iniFile.GetFloat("benchScale", "5_interior", 1f);
        i_bench_frontPos = iniFile.GetVector3("bench_frontPos", "5_interior", Vector3.zero);
        i_bench_frontRot = iniFile.GetVector3("bench_frontRot", "5_interior", Vector3.zero);
        i_bench_frontScale = iniFile.GetFloat("bench_frontScale", "5_interior", 1f);

        e_position = iniFile.GetVector3("position", "6_engine");
        e_rotation = iniFile.GetVector3("rotation", "6_engine");
        e_type = iniFile.GetString("type", "6_engine");
        e_scale = iniFile.GetFloat("scale", "6_engine");
        // Empty entries are dropped here, but entries are not trimmed. That matters because the
        // exact comparison below would not find "I6" in " I6".
        e_swapoptions = iniFile.GetString("swapoptions", "6_engine").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        // When a swap list exists but omits the installed engine type, the type is put in front.
        // For example, type "V8" with list "I4,I6" becomes ["V8","I4","I6"]. An empty list stays
        // empty, and a list already holding the type is left in its order.
        if (e_swapoptions.Length > 0 && !Array.Exists(e_swapoptions, element => element == e_type))
        {
            string[] e_so = new string[e_swapoptions.Length + 1];
            e_so[0] = e_type;
            for (int ii = 1; ii < e_so.Length; ii++)
            {
                e_so[ii] = e_swapoptions[ii - 1];
            }
            e_swapoptions = e_so;
        }

        ds_position = iniFile.GetVector3("position", "7_driveshaft");
        ds_rotation = iniFile.GetVector3("rotation", "7_driveshaft");
        ds_scale = iniFile.GetFloat("scale", "7_driveshaft");
        ds_length = iniFile.GetFloat("length", "7_driveshaft");
        ds_type = iniFile.GetString("type", "7_driveshaft");

        // The list is rebuilt from scratch on every load. Sections parts0 through parts62 are
        // scanned, and any section whose name is null or empty is skipped, so gaps in the
        // numbering are allowed and list order follows the section number.
        Parts = new List<Part>();
        for (int part = 0; part < 63; part++)
        {
            if (!string.IsNullOrEmpty(iniFile.GetString("name", $"parts{part}")))
            {
                Part p = new Part();
                p.p_name = iniFile.GetString("name", $"parts{part}");
                p.p_position = iniFile.GetVector3("position", $"parts{part}");
                p.p_rotation = iniFile.GetVector3("rotation", $"parts{part}");
                p.p_scale = iniFile.GetFloat("scale", $"parts{part}");
                p.p_reflection = iniFile.GetBool("reflection", $"parts{part}", false);
                Parts.Add(p);
            }
        }

        // The global condition comes from the year through CarHelper, not from the file, so it
        // depends on o_year having been read above.
        l_globalCondition = CarHelper.GetGlobalCondition(o_year);
        // Each pair is read as a Vector2, falling back to (0, 0.7) for parts and (0.05, 0.6) for
        // panels.
        l_partsConditions = iniFile.GetVector2("partsConditions", "8_logic", new Vector2(0f, 0.7f));
        l_panelsConditions = iniFile.GetVector2("panelsConditions", "8_logic", new Vector2(0.05f, 0.6f));
        l_uniqueMod = iniFile.GetFloat("uniqueMod", "8_logic", 1f);

        // The plate fields give Resources paths with "#Dummy" as the fallback. CreateExterior
        // loads those paths, and SetExterior uses the position, rotation, scale and texture here
        // when the body config supplies no placement.
        ex_licensePlateFront = iniFile.GetString("licensePlateFront", "9_exterior", "#Dummy");
        ex_licensePlateFrontPos = iniFile.GetVector3("licensePlateFrontPos", "9_exterior", Vector3.zero);
        ex_licensePlateFrontRot = iniFile.GetVector3("licensePlateFrontRot", "9_exterior", Vector3.zero);
        ex_licensePlateFrontScale = iniFile.GetFloat("licensePlateFrontScale", "9_exterior", 1f);
        ex_licensePlateFrontTex = iniFile.GetString("licensePlateFrontTex", "9_exterior", "California");
        ex_licensePlateRear = iniFile.GetString("licensePlateRear", "9_exterior", "#Dummy");
        ex_licensePlateRearPos = iniFile.GetVector3("licensePlateRearPos", "9_exterior", Vector3.zero);
        ex_licensePlateRearRot = iniFile.GetVector3("licensePlateRearRot", "9_exterior", Vector3.zero);
        ex_licensePlateRearScale = iniFile.GetFloat("licensePlateRearScale", "9_exterior", 1f);
        ex_licensePlateRearTex = iniFile.GetString("licensePlateRearTex", "9_exterior", "California");

        return true;
    }

    /// <summary>
    /// Each existing plate is removed from carParts by its name and destroyed before a fresh one is
    /// created. This keeps repeated calls from stacking duplicate plates or stale carPart entries.
    /// Object.Destroy takes effect at the end of the frame, so the old object briefly coexists with
    /// the new one.
    /// </summary>
    public void CreateExterior()
    {
        if (ex_licensePlateFront_h)
        {
            carParts.Remove(GetCarPart(ex_licensePlateFront_h.name));
            Destroy(ex_licensePlateFront_h);
        }

        // The plate is spawned at the world origin under root. Its real placement is applied later
        // by SetExterior.
        ex_licensePlateFront_h = Instantiate(Resources.Load(ex_licensePlateFront), Vector3.zero, Quaternion.identity, root.transform) as GameObject;
        // The fixed name is what GetCarPart matches on, both in the removal above on a later call
        // and in SetExterior's texture step.
        ex_licensePlateFront_h.name = "license_plate_front";
        ex_licensePlateFront_h.AddComponent<InteractiveObject>().type = "#license_plate_front";
        carParts.Add(new carPart(ex_licensePlateFront_h));

        if (ex_licensePlateRear_h)
        {
            carParts.Remove(GetCarPart(ex_licensePlateRear_h.name));
            Destroy(ex_licensePlateRear_h);
        }

        ex_licensePlateRear_h = Instantiate(Resources.Load(ex_licensePlateRear), Vector3.zero, Quaternion.identity, root.transform) as GameObject;
        ex_licensePlateRear_h.name = "license_plate_rear";
        ex_licensePlateRear_h.AddComponent<InteractiveObject>().type = "#license_plate_rear";
        carParts.Add(new carPart(ex_licensePlateRear_h));

    }

    /// <summary>
    /// Placement comes from the optional bodyconfig file for the current config version. Each
    /// plate's section is named from the tuned ID of its bumper plus "-lpf" or "-lpr", so a front
    /// bumper ID X reads section "X-lpf". GetCarPart is called for both bumpers, so both must
    /// resolve to a part.
    /// </summary>
    public void SetExterior()
    {
        bool reset = false;
        string bodyconfigPath = Singleton<CarBundleLoader>.Instance.GetPathForTextFile($"bodyconfig{(ConfigVersion == 0 ? string.Empty : ConfigVersion.ToString())}.txt", $"{carToLoad}.cms");
        if (!bodyconfigPath.Equals(string.Empty) && File.Exists(bodyconfigPath))
        {
            INI.INIUnity iniFile = INI.INIFile.Read(bodyconfigPath).ToINIUnity();
            string glp_carPart = GetCarPart("bumper_front").GetIDWithTuned();
            Vector3 glp_pos = iniFile.GetVector3("pos", $"{glp_carPart}-lpf", Vector3.zero);
            Vector3 glp_rot = iniFile.GetVector3("rot", $"{glp_carPart}-lpf", Vector3.zero);
            // A scale of 0, which is the fallback for a missing key, is treated as "no entry for
            // this bumper". It sends the method to the LoadConfig placement instead.
            float glp_scale = iniFile.GetFloat("scale", $"{glp_carPart}-lpf", 0f);

            if (glp_scale != 0f && ex_licensePlateFront_h != null)
            {
                ex_licensePlateFront_h.transform.localPosition = glp_pos;
                ex_licensePlateFront_h.transform.localEulerAngles = glp_rot;
                ex_licensePlateFront_h.transform.localScale = new Vector3(glp_scale, glp_scale, glp_scale);
            }
            else
            {
                reset = true;
            }

            // The rear plate is checked independently, but any miss on either plate sets the same
            // shared reset flag.
            glp_carPart = GetCarPart("bumper_rear").GetIDWithTuned(); ;
            Vector3 glpr_pos = iniFile.GetVector3("pos", $"{glp_carPart}-lpr", Vector3.zero);
            Vector3 glpr_rot = iniFile.GetVector3("rot", $"{glp_carPart}-lpr", Vector3.zero);
            float glpr_scale = iniFile.GetFloat("scale", $"{glp_carPart}-lpr", 0f);

            if (glpr_scale != 0f && ex_licensePlateRear_h != null)
            {
                ex_licensePlateRear_h.transform.localPosition = glpr_pos;
                ex_licensePlateRear_h.transform.localEulerAngles = glpr_rot;
                ex_licensePlateRear_h.transform.localScale = new Vector3(glpr_scale, glpr_scale, glpr_scale);
            }
            else
            {
                reset = true;
            }
        }
        else
        {
            reset = true;
        }

        // When the flag is set, both plates are given their LoadConfig placement. A front plate
        // already placed from the body config is therefore overwritten if only the rear entry was
        // missing. The plate texture is applied only on this path.
        if (reset)
        {
            if (ex_licensePlateFront_h)
            {
                ex_licensePlateFront_h.transform.localPosition = ex_licensePlateFrontPos;
                ex_licensePlateFront_h.transform.localEulerAngles = ex_licensePlateFrontRot;

                ex_licensePlateFront_h.transform.localScale = new Vector3(ex_licensePlateFrontScale, ex_licensePlateFrontScale, ex_licensePlateFrontScale);

                // The texture change is skipped in the "Thumbnails" and "ThumbnailsCar" scenes and
                // runs in every other scene.
                if (SceneManager.GetActiveScene().name != "Thumbnails" && SceneManager.GetActiveScene().name != "ThumbnailsCar")
                {
                    // load custom Licence Plate Texture 
                    ChangeLicencePlateTexture(GetCarPart("license_plate_front"), ex_licensePlateFrontTex);
                }
            }
            if (ex_licensePlateRear_h)
            {
                ex_licensePlateRear_h.transform.localPosition = ex_licensePlateRearPos;
                ex_licensePlateRear_h.transform.localEulerAngles = ex_licensePlateRearRot;
                ex_licensePlateRear_h.transform.localScale = new Vector3(ex_licensePlateRearScale, ex_licensePlateRearScale, ex_licensePlateRearScale);

                // The rear plate gets the same scene check and its own texture name from the
                // config.
                if (SceneManager.GetActiveScene().name != "Thumbnails" && SceneManager.GetActiveScene().name != "ThumbnailsCar")
                {
                    // load custom Licence Plate Texture 
                    ChangeLicencePlateTexture(GetCarPart("license_plate_rear"), ex_licensePlateRearTex);
                }
            }
        }
    }

    /// <summary>
    /// If either stored number is null or empty, one random number is drawn and used for both
    /// plates and also kept as the factory number. An existing front number is therefore replaced
    /// whenever the rear one is missing.
    /// </summary>
    public void SetLicensePlateNumber()
    {
        if (string.IsNullOrEmpty(licensePlateNumberFront) || string.IsNullOrEmpty(licensePlateNumberRear))
        {
            string number = Singleton<LicensePlateGenerator>.Instance.GetRandom();
            licensePlateNumberFront = number;
            licensePlateNumberRear = number;
            factoryLicensePlateNumber = number;
        }
        if (ex_licensePlateFront_h)
        {
            // The number is written into the first Text component found among the plate's
            // children. A plate prefab without one is left unchanged.
            Text lpText = ex_licensePlateFront_h.GetComponentInChildren<Text>();
            if (lpText)
            {
                lpText.text = licensePlateNumberFront;
            }
        }
        if (ex_licensePlateRear_h)
        {
            Text lpText = ex_licensePlateRear_h.GetComponentInChildren<Text>();
            if (lpText)
            {
                lpText.text = licensePlateNumberRear;
            }
        }
    }
    /// <summary>
    /// Each existing prop is removed from carParts, deactivated and moved to the Default layer
    /// before Destroy. This hides it and takes it out of its layer at once, because Object.Destroy
    /// only completes at the end of the frame.
    /// </summary>
    public void CreateInterior()
    {
        if (i_seat1_h)
        {
            carParts.Remove(GetCarPart(i_seat1_h.name));
            i_seat1_h.SetActive(false);
            i_seat1_h.layer = LayerMask.NameToLayer("Default");
            Destroy(i_seat1_h);
        }
        if (i_seat2_h)
        {
            carParts.Remove(GetCarPart(i_seat2_h.name));
            i_seat2_h.SetActive(false);
            i_seat2_h.layer = LayerMask.NameToLayer("Default");
            Destroy(i_seat2_h);
        }
        if (i_wheel_h)
        {
            carParts.Remove(GetCarPart(i_wheel_h.name));
            i_wheel_h.SetActive(false);
            i_wheel_h.layer = LayerMask.NameToLayer("Default");
            Destroy(i_wheel_h);
        }
        if (i_bench_h)
        {
            carParts.Remove(GetCarPart(i_bench_h.name));
            i_bench_h.SetActive(false);
            i_bench_h.layer = LayerMask.NameToLayer("Default");
            Destroy(i_bench_h);
        }
        if (i_bench_front_h)
        {
            carParts.Remove(GetCarPart(i_bench_front_h.name));
            i_bench_front_h.SetActive(false);
            i_bench_front_h.layer = LayerMask.NameToLayer("Default");
            Destroy(i_bench_front_h);
        }

        // Each prop is loaded from the Resources path read by LoadConfig. A path that does not
        // resolve to a GameObject yields null, and that prop is simply not created.
        GameObject lseatObj = Resources.Load(i_seatLeft) as GameObject;
        GameObject rseatObj = Resources.Load(i_seatRight) as GameObject;
        GameObject steeringWheelObj = Resources.Load(i_wheel) as GameObject;
        GameObject benchRearObj = Resources.Load(i_bench) as GameObject;
        GameObject benchFrontObj = Resources.Load(i_bench_front) as GameObject;

        if (lseatObj)
        {
            // The seat is spawned at the world origin under root. SetInterior positions it
            // afterwards.
            i_seat1_h = Instantiate(lseatObj, Vector3.zero, Quaternion.identity, root.transform);
            // SwapMaterials returns the object that is kept, so the name, ID and carParts entry
            // below all apply to its result.
            i_seat1_h = Singleton<CarBundleLoader>.Instance.SwapMaterials(i_seat1_h);
            // These fixed names are what the removal at the top of this method matches through
            // GetCarPart on the next rebuild.
            i_seat1_h.name = "seatLeft";
            if (i_seat1_h.GetComponent<InteractiveObject>())
            {
                // The prop's Resources path becomes its InteractiveObject ID, but only when the
                // prefab already carries that component. Nothing is added here.
                i_seat1_h.GetComponent<InteractiveObject>().SetID(i_seatLeft);
            }
            carParts.Add(new carPart(i_seat1_h));
        }
        // The right seat follows the same sequence as the left and keeps its own path as ID.
        if (rseatObj)
        {
            i_seat2_h = Instantiate(rseatObj, Vector3.zero, Quaternion.identity, root.transform);
            i_seat2_h = Singleton<CarBundleLoader>.Instance.SwapMaterials(i_seat2_h);
            i_seat2_h.name = "seatRight";
            if (i_seat2_h.GetComponent<InteractiveObject>())
            {
                i_seat2_h.GetComponent<InteractiveObject>().SetID(i_seatRight);
            }
            carParts.Add(new carPart(i_seat2_h));
        }
        // The steering wheel is spawned the same way and named "steeringWheel".
        if (steeringWheelObj)
        {
            i_wheel_h = Instantiate(steeringWheelObj, Vector3.zero, Quaternion.identity, root.transform);
            i_wheel_h = Singleton<CarBundleLoader>.Instance.SwapMaterials(i_wheel_h);
            i_wheel_h.name = "steeringWheel";
            if (i_wheel_h.GetComponent<InteractiveObject>())
            {
                i_wheel_h.GetComponent<InteractiveObject>().SetID(i_wheel);
            }
            carParts.Add(new carPart(i_wheel_h));
        }
        // The rear bench is named "bench", and SetInterior later derives its interaction type from
        // that name.
        if (benchRearObj)
        {
            i_bench_h = Instantiate(benchRearObj, Vector3.zero, Quaternion.identity, root.transform);
            i_bench_h = Singleton<CarBundleLoader>.Instance.SwapMaterials(i_bench_h);
            i_bench_h.name = "bench";
            if (i_bench_h.GetComponent<InteractiveObject>())
            {
                i_bench_h.GetComponent<InteractiveObject>().SetID(i_bench);
            }
            carParts.Add(new carPart(i_bench_h));
        }
        if (benchFrontObj)
        {
            i_bench_front_h = Instantiate(benchFrontObj, Vector3.zero, Quaternion.identity, root.transform);
            i_bench_front_h = Singleton<CarBundleLoader>.Instance.SwapMaterials(i_bench_front_h);
            i_bench_front_h.name = "benchFront";
            if (i_bench_front_h.GetComponent<InteractiveObject>())
            {
                // The front bench gets its "#benchFront" type here, unconditionally. The other
                // props get their types in SetInterior, and only when addInteractiveObject is set.
                i_bench_front_h.GetComponent<InteractiveObject>().type = "#benchFront";
                i_bench_front_h.GetComponent<InteractiveObject>().SetID(i_bench_front);
            }
            carParts.Add(new carPart(i_bench_front_h));
        }
    }
    /// <summary>
    /// This applies the LoadConfig transforms to whichever interior instances exist, each relative
    /// to root. Any prop that was not created is skipped.
    /// </summary>
    public void SetInterior()
    {
        if (i_seat1_h)
        {
            i_seat1_h.transform.localPosition = i_seatLeftPos;
            i_seat1_h.transform.localEulerAngles = i_seatLeftRot;
            i_seat1_h.transform.localScale = new Vector3(i_seatScale, i_seatScale, i_seatScale);
        }
        if (i_seat2_h)
        {
            i_seat2_h.transform.localPosition = i_seatRightPos;
            i_seat2_h.transform.localEulerAngles = i_seatRightRot;
            // The right seat's X scale is negated so it mirrors the left seat's mesh. A seatScale
            // of 1.2 gives (-1.2, 1.2, 1.2).
            i_seat2_h.transform.localScale = new Vector3(-i_seatScale, i_seatScale, i_seatScale);
        }
        if (i_wheel_h)
        {
            // The steering wheel uses its own position, rotation and uniform scale, with a scale
            // fallback of 1.
            i_wheel_h.transform.localPosition = i_wheelPos;
            i_wheel_h.transform.localEulerAngles = i_wheelRot;
            i_wheel_h.transform.localScale = new Vector3(i_wheelScale, i_wheelScale, i_wheelScale);
        }
        if (i_bench_h)
        {
            i_bench_h.transform.localPosition = i_benchPos;
            i_bench_h.transform.localEulerAngles = i_benchRot;
            i_bench_h.transform.localScale = new Vector3(i_benchScale, i_benchScale, i_benchScale);
        }
        if (i_bench_front_h)
        {
            // The front bench's transform values fall back to the origin, zero rotation and scale
            // 1 when the config lacks them.
            i_bench_front_h.transform.localPosition = i_bench_frontPos;
            i_bench_front_h.transform.localEulerAngles = i_bench_frontRot;
            i_bench_front_h.transform.localScale = new Vector3(i_bench_frontScale, i_bench_frontScale, i_bench_frontScale);
        }
        // Interaction types are "#" plus the prop's role. The rear bench takes its name, so it
        // becomes "#bench". The front bench is not handled here because CreateInterior has already
        // typed it.
        if (addInteractiveObject)
        {
            InteractiveObject intOb;
            if (i_seat1_h)
            {
                intOb = i_seat1_h.GetComponent<InteractiveObject>();
                if (intOb)
                {
                    intOb.type = "#" + "seatLeft";
                }
            }
            if (i_seat2_h)
            {
                intOb = i_seat2_h.GetComponent<InteractiveObject>();
                if (intOb)
                {
                    intOb.type = "#" + "seatRight";
                }
            }
            if (i_wheel_h)
            {
                intOb = i_wheel_h.GetComponent<InteractiveObject>();
                if (intOb)
                {
                    intOb.type = "#" + "steeringWheel";
                }
            }
            if (i_bench_h)
            {
                intOb = i_bench_h.GetComponent<InteractiveObject>();
                if (intOb)
                {
                    intOb.type = "#" + i_bench_h.name;
                }
            }
        }
    }
}
