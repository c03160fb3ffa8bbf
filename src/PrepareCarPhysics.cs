/*
 * Builds a drivable vehicle from a car loaded by CarLoader and keeps its dials and mileage updated
 * while it runs. Awake finds the blueprint's Model transform and vehicle controller, and Start
 * then runs Prepare. Prepare waits for the bundle, localization, inventory and custom-track
 * loaders, then has the loader build the car. It moves the visual parts (wheels, brake parts,
 * mounts, seats, plates, exhaust and similar) under the blueprint and sets engine, aero,
 * suspension, driveline, tire, gearbox, mass and brake values from ini and inventory data. Finally
 * it destroys the loader's root. Each frame Update reads the vehicle data channel for the dials
 * and adds to the mileage, which SaveMileage turns into GlobalData.NewMileage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VehiclePhysics;
using UnityEngine;
using UnityEngine.SceneManagement;
using DevionGames.UIWidgets;

public class PrepareCarPhysics : MonoBehaviour
{
    /// <summary>
    /// Filled in lazily by Get and cleared in OnDestroy only when it still points at this
    /// component.
    /// </summary>
    private static PrepareCarPhysics m_instance = null;

    /// <summary>
    /// Slots in the VehiclePhysics data arrays. Update reads the rpm and gear slots from
    /// Channel.Vehicle, and IgnitionEngine writes the key slot of Channel.Input.
    /// </summary>
    private const int RpmDataIndex = 1;
    private const int GearDataIndex = 11;
    private const int IgnitionKeyIndex = 9;

    /// <summary>
    /// Nothing in this class assigns this field, so Prepare always configures the gearbox in its
    /// automatic branch.
    /// </summary>
    private bool isAutomatic = true;
    /// <summary>
    /// The "VPP BluePrint/Model" transform found in Awake. Its parent is the physics root that
    /// holds the controller, Rigidbody, WheelColliders, CoM, Ackerman and Audio children.
    /// </summary>
    private Transform carModel;
    /// <summary>
    /// Wheel pivots under Model/Wheels. Prepare moves them to the loaded wheel centres, then
    /// reparents wheel meshes, rims and wheel-side parts under them.
    /// </summary>
    private Transform wheelFLPos;
    private Transform wheelFRPos;
    private Transform wheelRLPos;
    private Transform wheelRRPos;

    /// <summary>
    /// Inventory IDs, compared against WhatIsMyID of each child of a ...Susp group. A matching part
    /// is moved under the Wheels pivot for that corner.
    /// </summary>
    private string[] toWheel = {"tarczaWentylowana_1", "tarczaHamulcowa_1", "pokrywaBeben_1"};
    /// <summary>
    /// Inventory IDs whose matching parts are moved under the Body/..Caliper transform for that
    /// corner, not under the wheel pivot.
    /// </summary>
    private string[] toCaliper = {"klockiHamulcowe_1", "zaciskHamulcowy_1"};

    /// <summary>
    /// List copies of the two arrays above, rebuilt in Prepare so that IndexOf can be used on them.
    /// </summary>
    private List<string> toWheelList = new List<string>();
    private List<string> toCaliperList = new List<string>();

    [Header("Car")]
    [SerializeField] CarLoader carLoader;
    [SerializeField] VPVisualEffects2 dashboard;
    /// <summary>
    /// Spawn pose used by LoadCar and Reload, and handed to the loader as groundPosition.
    /// </summary>
    public Transform carSpawnPosition;
    /// <summary>
    /// Found in Awake under this object's parent at Canvas/Dials.
    /// </summary>
    private CarDials carDials;

    [Space(10)]
    //ZMIENNE LOGIC
    [Header("Logic")]
    [SerializeField] private Transform headInside;
    /// <summary>
    /// Given to the physics mesh collider, and only when the loaded model has one.
    /// </summary>
    [SerializeField] private PhysicMaterial bodyMaterial;
    [SerializeField] private VPCameraController cameraController;
    /// <summary>
    /// Assigned only in LoadCar. CalcDistance reads its velocity.
    /// </summary>
    private Rigidbody rigidBody;

    /// <summary>
    /// Absolute speed as read from the controller. Update multiplies it by 3.6 for the dial.
    /// </summary>
    [HideInInspector] public float speed; //predkosc samochodu
    /// <summary>
    /// Working values for the head position and rotation that Prepare computes from the seat
    /// handle.
    /// </summary>
    protected Vector3 newPos; //Nowa pozycja
    protected Vector3 newRot; //Nowa rotacja
    protected Vector4 newLimit; //Limity

    /// <summary>
    /// The "model(Clone)" child of the loader root, moved under carModel. CalcDistance skips its
    /// work while this is unset.
    /// </summary>
    private GameObject model; //model samochodu

    //SUSPENSION

    private float springRateFL;
    private float damperRateFL;
    private float springRateFR;
    private float damperRateFR;
    private float springRateRL;
    private float damperRateRL;
    private float springRateRR;
    private float damperRateRR;

    //DRIVETRAIN
    //AUTOMATIC TRANSMISSION

    private GearboxHandle gearboxHandle;
    /// <summary>
    /// Refers to vpVehicleController.gearbox; the transmission type, ratios and shift points are
    /// written through it.
    /// </summary>
    private Gearbox.Settings gearboxFromEddy;
    /// <summary>
    /// Element 0 is used as the reverse ratio and the rest as forward ratios, in order.
    /// </summary>
    private float[] gearRatios;

    //OTHERS
    private GameObject carPhysicsCollider;
    private VPVehicleController vpVehicleController;
    private Vector3 prevPosition = Vector3.zero;

    /// <summary>
    /// Sum of per-frame distance from CalcDistance. SaveMileage divides it by 1000.
    /// </summary>
    [HideInInspector] public float mileage;

    /// <summary>
    /// Runs before Start, so carModel and vpVehicleController are already set when Prepare runs. It
    /// also holds scene progress, marks the game not ready and blacks out the screen.
    /// </summary>
    void Awake()
    {
        SceneLoader.BlockProgress = true;
        GameManager.IsGameReady = false;

        // Resolved from this object's grandparent, so the component must sit two levels below the
        // object that holds "VPP BluePrint".
        carModel = transform.parent.parent.Find("VPP BluePrint/Model");
        vpVehicleController = carModel.parent.GetComponent<VPVehicleController>();

        ScreenFader.Get().SetBlack();

        // Units are set up both before and after loading the placeholder dial. Prepare later loads
        // the dial named in the car's ini.
        carDials = transform.parent.Find("Canvas/Dials").GetComponent<CarDials>();
        carDials.SetupUnits();
        carDials.LoadDial("Test Dial");
        carDials.SetupUnits();
    }
    /// <summary>
    /// Repeats Prepare's wait sequence, then puts the physics root at carSpawnPosition with zero
    /// linear and angular velocity. The input and the controller are switched off during the move
    /// and switched back on after it. This is the only place rigidBody is assigned.
    /// </summary>
    public IEnumerator LoadCar()
    {
        // Each wait polls once per frame. When a singleton is null its wait is skipped instead of
        // blocking.
        while (CarBundleLoader.Instance != null && !CarBundleLoader.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }

        // Need to make sure these items are loaded before running any other code (since they rely on them).
        while (Localization.Instance != null && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        while (GameInventory.Get() != null && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        // The track loader is waited for only on custom-track scenes.
        if (GameScript.Get().CurrentSceneType == SceneType.CustomTrack)
        {
            while (!CustomTrackLoader.Get().GetIsLoaded())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        cameraController.mode = VPCameraController.Mode.AttachTo;

        carModel.parent.gameObject.GetComponent<VPStandardInput>().enabled = false;
        carModel.parent.gameObject.GetComponent<VPVehicleController>().enabled = false;
        rigidBody = carModel.parent.gameObject.GetComponent<Rigidbody>();
        carModel.parent.position = carSpawnPosition.position;
        carModel.parent.rotation = carSpawnPosition.rotation;
        rigidBody.velocity = Vector3.zero;
        rigidBody.angularVelocity = Vector3.zero;
        carModel.parent.gameObject.GetComponent<VPStandardInput>().enabled = true;
        carModel.parent.gameObject.GetComponent<VPVehicleController>().enabled = true;
    }
    /// <summary>
    /// Started from Start. Everything the vehicle keeps must be moved out of the loader root before
    /// the Destroy near the end, because destroying a GameObject also destroys every child still
    /// under it.
    /// </summary>
    public IEnumerator Prepare()
    {
        while (CarBundleLoader.Instance != null && !CarBundleLoader.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }

        // Need to make sure these items are loaded before running any other code (since they rely on them).
        while (Localization.Instance != null && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        while (GameInventory.Get() != null && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        if (GameScript.Get().CurrentSceneType == SceneType.CustomTrack)
        {
            while (!CustomTrackLoader.Get().GetIsLoaded())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Pivots under Model/Wheels, later moved onto the loaded wheel centres.
        wheelFLPos = carModel.Find("Wheels/FL");
        wheelFRPos = carModel.Find("Wheels/FR");
        wheelRLPos = carModel.Find("Wheels/RL");
        wheelRRPos = carModel.Find("Wheels/RR");

        GameInventory gameInventory = GameInventory.Get();

        // Loads either from the saved file named in GlobalData.SelectedCarLoader or by the dev car
        // name. Each path starts the loader's coroutine and polls its own completion flag once per
        // frame.
        if (DevSettings.TestTrackLoadFromSave)
        {
            Debug.Log("Laduje auto " + GlobalData.SelectedCarLoader);
            StartCoroutine(carLoader.LoadCarFromFile(GlobalData.SelectedCarLoader));
            while (!carLoader.IsLoadedFromFile()) { yield return new WaitForEndOfFrame(); }
        }
        else
        {
            StartCoroutine(carLoader.LoadCar(DevSettings.TestTrackLoadCarName));
            while (!carLoader.IsCarLoaded()) { yield return new WaitForEndOfFrame(); }
        }

        model = carLoader.GetRoot().transform.Find("model(Clone)").gameObject;
        // The dial name comes from the "dials" section, with "Licznik_6" as the default.
        carDials.LoadDial(carLoader.GetStringFromIni("dials", "dialname", "Licznik_6"));

        if (model)
        {
            // The rpm needle is looked up on the model first. Only when that fails is it looked up
            // on the steering wheel under a different name.
            dashboard.rpmGauge = model.transform.Find("wskazowka");
            GameObject steeringWheel = carLoader.GetSteeringWheelHandle();
            if (dashboard.rpmGauge == null && steeringWheel)
            {
                dashboard.rpmGauge = steeringWheel.transform.Find("wskazowka1");
            }

            if (steeringWheel && steeringWheel.GetComponent<Renderer>())
            {
                steeringWheel.GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            }

            dashboard.speedGauge = model.transform.Find("wskazowka2");
        }

        // Drag defaults to 0.30. Downforce defaults to 0 and is clamped to 0–4.5, so an ini value
        // of 6 becomes 4.5.
        VPAeroSurface aeroSurface = carModel.transform.parent.gameObject.GetComponent<VPAeroSurface>();
        aeroSurface.dragCoefficient = carLoader.GetFloatFromIni("1_other", "cx", 0.30f);
        aeroSurface.downforceCoefficient = Mathf.Clamp(carLoader.GetFloatFromIni("1_other", "downforce", 0f), 0f, 4.5f);

        // Disables every collider component under the loaded root before its parts are moved into
        // the blueprint.
        var colliders = carLoader.GetRoot().GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }


        // The tuning value is treated as a percentage and later adds to both torques: 20 becomes
        // 0.2, which multiplies torque by 1.2.
        float tuningValue = carLoader.CalcTuningValue() / 100f;

        // The loader prepares its collider and places the car using the spawn transform as ground
        // position before the model is moved under the blueprint.
        carLoader.PrepareCollider();
        carLoader.groundPosition = carSpawnPosition;
        carLoader.PlaceAtPosition();

        // worldPositionStays is true, so the model keeps its world pose. The same holds for every
        // SetParent call below.
        model.transform.SetParent(carModel, true);
        carLoader.GetRoot().transform.Find("Collider").SetParent(carModel, true);

        // With a physics mesh collider, the box Collider object is turned off and the mesh gets
        // the "Player" tag and bodyMaterial. Without one, the Collider object is switched on.
        if (model.transform.Find("CarPhysicCollider(Clone)"))
        {
            carPhysicsCollider = model.transform.Find("CarPhysicCollider(Clone)").gameObject;
        }

        GameObject col = carModel.Find("Collider").gameObject;

        if (!carPhysicsCollider)
        {
            col.SetActive(true);
        }
        else
        {
            col.SetActive(false);
            carPhysicsCollider.tag = "Player";
            carPhysicsCollider.GetComponent<MeshCollider>().material = bodyMaterial;
        }

        // Dial calibration comes from the ini with these defaults. useWithScale is true for any
        // non-zero value.
        dashboard.rpmMax = carLoader.GetFloatFromIni("dials", "rpm_max", 6000);
        dashboard.rpmMaxAngle = carLoader.GetFloatFromIni("dials", "rpm_max_angle", 406);
        dashboard.rpmMinAngle = carLoader.GetFloatFromIni("dials", "rpm_min_angle", -90);
        dashboard.rpmMaxAngleUnderScale = carLoader.GetFloatFromIni("dials", "rpm_Max_Angle_Under_Scale", -90);
        dashboard.rpmToScale = carLoader.GetFloatFromIni("dials", "rpm_To_Scale", -90);
        dashboard.useWithScale = (carLoader.GetIntFromIni("dials", "use_With_Scale", 0) == 0) ? false : true;
        dashboard.speedMaxAngle = carLoader.GetFloatFromIni("dials", "speed_max_angle", 138);
        dashboard.speedMaxKph = carLoader.GetFloatFromIni("dials", "speed_max_kph", 340);
        dashboard.speedMinAngle = carLoader.GetFloatFromIni("dials", "speed_min_angle", -138);
        dashboard.steeringWheel = carLoader.GetSteeringWheelHandle().transform;

        // Wheel colliders sit under the physics root, not under Model.
        Transform wheelColliderFL = carModel.parent.Find("WheelColliders/WheelFL");
        Transform wheelColliderFR = carModel.parent.Find("WheelColliders/WheelFR");
        Transform wheelColliderRL = carModel.parent.Find("WheelColliders/WheelRL");
        Transform wheelColliderRR = carModel.parent.Find("WheelColliders/WheelRR");

        // PARTS AFFECTS

        Transform wheelFLHandleParent = carLoader.GetWheelFLHandle().transform;
        Transform wheelFRHandleParent = carLoader.GetWheelFRHandle().transform;
        Transform wheelRLHandleParent = carLoader.GetWheelRLHandle().transform;
        Transform wheelRRHandleParent = carLoader.GetWheelRRHandle().transform;

			// Only the direct children of each handle are visited; deeper renderers are left
			// unchanged.
			for (int q = 0; q < wheelFLHandleParent.childCount; q++)
			{
			    if (wheelFLHandleParent.GetChild(q).GetComponent<Renderer>())
			    {
			        wheelFLHandleParent.GetChild(q).GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			    }
			}
			
			for (int q = 0; q < wheelFRHandleParent.childCount; q++)
			{
			    if (wheelFRHandleParent.GetChild(q).GetComponent<Renderer>())
			    {
			        wheelFRHandleParent.GetChild(q).GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			    }
			}
			
			for (int q = 0; q < wheelRLHandleParent.childCount; q++)
			{
			    if (wheelRLHandleParent.GetChild(q).GetComponent<Renderer>())
			    {
			        wheelRLHandleParent.GetChild(q).GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			    }
			}
			
			for (int q = 0; q < wheelRRHandleParent.childCount; q++)
			{
			    if (wheelRRHandleParent.GetChild(q).GetComponent<Renderer>())
			    {
			        wheelRRHandleParent.GetChild(q).GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			    }
			}

        // The colliders and pivots are moved first and the handles reparented afterwards. This
        // order means the handles end up under pivots that already sit at the wheel centres.
        wheelColliderFL.position = wheelFLHandleParent.parent.position;
        wheelColliderFR.position = wheelFRHandleParent.parent.position;
        wheelColliderRL.position = wheelRLHandleParent.parent.position;
        wheelColliderRR.position = wheelRRHandleParent.parent.position;

        wheelFLPos.position = wheelFLHandleParent.parent.position;
        wheelFRPos.position = wheelFRHandleParent.parent.position;
        wheelRLPos.position = wheelRLHandleParent.parent.position;
        wheelRRPos.position = wheelRRHandleParent.parent.position;

        wheelFLHandleParent.SetParent(wheelFLPos, true);
        wheelFRHandleParent.SetParent(wheelFRPos, true);
        wheelRLHandleParent.SetParent(wheelRLPos, true);
        wheelRRHandleParent.SetParent(wheelRRPos, true);

        VPWheelCollider vpWheelColliderFL = wheelColliderFL.GetComponent<VPWheelCollider>();
        VPWheelCollider vpWheelColliderFR = wheelColliderFR.GetComponent<VPWheelCollider>();
        VPWheelCollider vpWheelColliderRL = wheelColliderRL.GetComponent<VPWheelCollider>();
        VPWheelCollider vpWheelColliderRR = wheelColliderRR.GetComponent<VPWheelCollider>();

        // TIRE STATS
        vpWheelColliderFL.radius = carLoader.GetWheelRadius(0);
        vpWheelColliderFR.radius = carLoader.GetWheelRadius(1);
        vpWheelColliderRL.radius = carLoader.GetWheelRadius(2);
        vpWheelColliderRR.radius = carLoader.GetWheelRadius(3);
        
        toWheelList = toWheel.ToList();
        toCaliperList = toCaliper.ToList();

        // Caliper holders are placed on the wheel centres before parts are parented to them.
        carModel.transform.Find("Body/FLCaliper").position = wheelFLHandleParent.parent.position;
        carModel.transform.Find("Body/FRCaliper").position = wheelFRHandleParent.parent.position;
        carModel.transform.Find("Body/RLCaliper").position = wheelRLHandleParent.parent.position;
        carModel.transform.Find("Body/RRCaliper").position = wheelRRHandleParent.parent.position;

        // Matches are gathered first and reparented afterwards. Reparenting inside the index loop
        // would shift the remaining children and skip some of them.
        int i = 0;
        int childCountFL = carLoader.GetRoot().transform.Find("FLSusp").childCount;
        Transform parentFL = carLoader.GetRoot().transform.Find("FLSusp").gameObject.transform;
        List<Transform> goToReparent = new List<Transform>();

        for (i = 0; i < childCountFL; i++)
        {
            int index = toCaliperList.IndexOf(gameInventory.WhatIsMyID(parentFL.GetChild(i).name));
            if(index != -1) {goToReparent.Add(parentFL.GetChild(i));}
        }
        // Moves each matched brake part under FLCaliper, keeping its world pose.
        foreach (var child in goToReparent) 
        {
            child.SetParent(carModel.Find("Body/FLCaliper"), true); 
        }
        goToReparent.Clear();

        // Same gather-then-reparent pass for the front-right group, reusing goToReparent after it
        // was cleared.
        int childCountFR = carLoader.GetRoot().transform.Find("FRSusp").childCount;
        Transform parentFR = carLoader.GetRoot().transform.Find("FRSusp").gameObject.transform;
        for (i = 0; i < childCountFR; i++)
        {
            int index = toCaliperList.IndexOf(gameInventory.WhatIsMyID(parentFR.GetChild(i).name));
            if(index != -1) {goToReparent.Add(parentFR.GetChild(i));}
        }
        foreach (var child in goToReparent) 
        {
            child.SetParent(carModel.Find("Body/FRCaliper"), true); 
        }
        goToReparent.Clear();

        // Same gather-then-reparent pass for the rear-left group.
        int childCountRL = carLoader.GetRoot().transform.Find("RLSusp").childCount;
        Transform parentRL = carLoader.GetRoot().transform.Find("RLSusp").gameObject.transform;
        for (i = 0; i < childCountRL; i++)
        {
            int index = toCaliperList.IndexOf(gameInventory.WhatIsMyID(parentRL.GetChild(i).name));
            if(index != -1) {goToReparent.Add(parentRL.GetChild(i));}
        }
        foreach (var child in goToReparent) 
        {
            child.SetParent(carModel.Find("Body/RLCaliper"), true); 
        }
        goToReparent.Clear();

        // Same gather-then-reparent pass for the rear-right group.
        int childCountRR = carLoader.GetRoot().transform.Find("RRSusp").childCount;
        Transform parentRR = carLoader.GetRoot().transform.Find("RRSusp").gameObject.transform;
        for (i = 0; i < childCountRR; i++)
        {
            int index = toCaliperList.IndexOf(gameInventory.WhatIsMyID(parentRR.GetChild(i).name));
            if(index != -1) {goToReparent.Add(parentRR.GetChild(i));}
        }
        foreach (var child in goToReparent) 
        {
            child.SetParent(carModel.Find("Body/RRCaliper"), true); 
        }
        goToReparent.Clear();

        // Iterates a ToList snapshot, so moving children during the loop does not disturb the
        // enumeration. The part is looked up again by path, which yields the first child with that
        // name.
        foreach (Transform child in carLoader.GetRoot().transform.Find("FLSusp").Cast<Transform>().ToList())
        {
            int index = toWheelList.IndexOf(gameInventory.WhatIsMyID(child.name));

            if (index != -1)
            {
                carLoader.GetRoot().transform.Find("FLSusp/" + child.name).SetParent(carModel.Find("Wheels/FL"), true);
            }
        }

        // Same wheel-side pass for the front-right group.
        foreach (Transform child in carLoader.GetRoot().transform.Find("FRSusp").Cast<Transform>().ToList())
        {
            int index = toWheelList.IndexOf(gameInventory.WhatIsMyID(child.name));

            if (index != -1)
            {
                carLoader.GetRoot().transform.Find("FRSusp/" + child.name).SetParent(carModel.Find("Wheels/FR"), true);
            }
        }

        // Same wheel-side pass for the rear-left group.
        foreach (Transform child in carLoader.GetRoot().transform.Find("RLSusp").Cast<Transform>().ToList())
        {
            int index = toWheelList.IndexOf(gameInventory.WhatIsMyID(child.name));

            if (index != -1)
            {
                carLoader.GetRoot().transform.Find("RLSusp/" + child.name).SetParent(carModel.Find("Wheels/RL"), true);
            }
        }

        // Same wheel-side pass for the rear-right group.
        foreach (Transform child in carLoader.GetRoot().transform.Find("RRSusp").Cast<Transform>().ToList())
        {
            int index = toWheelList.IndexOf(gameInventory.WhatIsMyID(child.name));

            if (index != -1)
            {
                carLoader.GetRoot().transform.Find("RRSusp/" + child.name).SetParent(carModel.Find("Wheels/RR"), true);
            }
        }

        // Each wheel collider gets its caliper holder, which now contains the brake parts moved
        // above.
        vpWheelColliderFL.caliperTransform = carModel.transform.Find("Body/FLCaliper");
        vpWheelColliderFR.caliperTransform = carModel.transform.Find("Body/FRCaliper");
        vpWheelColliderRL.caliperTransform = carModel.transform.Find("Body/RLCaliper");
        vpWheelColliderRR.caliperTransform = carModel.transform.Find("Body/RRCaliper");

        // Each corner's rim mount is found by the tire's w_rim name plus "_mounts" and moved under
        // that corner's wheel pivot.
        carLoader.GetRoot().transform.Find("FLSusp/" + carLoader.GetTires()[0].w_rim + "_mounts").SetParent(wheelFLPos, true);
        carLoader.GetRoot().transform.Find("FRSusp/" + carLoader.GetTires()[1].w_rim + "_mounts").SetParent(wheelFRPos, true);
        carLoader.GetRoot().transform.Find("RLSusp/" + carLoader.GetTires()[2].w_rim + "_mounts").SetParent(wheelRLPos, true);
        carLoader.GetRoot().transform.Find("RRSusp/" + carLoader.GetTires()[3].w_rim + "_mounts").SetParent(wheelRRPos, true);

        // OTHER PARTS
        carLoader.GetLeftSeatHandle().transform.SetParent(carModel, true);
        carLoader.GetRightSeatHandle().transform.SetParent(carModel, true);
        carLoader.GetRoot().transform.Find("bench").transform.SetParent(carModel, true);
        carLoader.GetSteeringWheelHandle().transform.SetParent(carModel, true);
        carLoader.GetSteeringWheelHandle().transform.SetParent(carModel, true);
        carLoader.GetRoot().transform.Find("license_plate_front").SetParent(carModel, true);
        carLoader.GetRoot().transform.Find("license_plate_rear").SetParent(carModel, true);

        // Root children whose names contain any of these markers are gathered first. Reparenting
        // them while enumerating the root's transform would change what is being enumerated.
        List<Transform> parts = new List<Transform>();
        foreach (Transform child in carLoader.GetRoot().transform)
        {
            if (child.name.Contains("#Exhaust") || child.name.Contains("#Downpipe") || child.name.Contains("#Driveshaft")
                || child.name.Contains("FCSusp") || child.name.Contains("RCSusp")
                || child.name.Contains("#Cooling") || child.name.Contains("#Radiator")
                || child.name.Contains("#ACCondenser") || child.name.Contains("#Intercooler")
                || child.name.Contains("CarShadow(Clone)"))
            {
                parts.Add(child);
            }
        }

        foreach (Transform child in parts)
        {
            child.SetParent(carModel, true);

            if (child.GetComponent<Renderer>())
            {
                child.GetComponent<Renderer>().motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            }
        }

        // The engine goes under the model, so GetEngine still works after the loader root is
        // destroyed.
        carLoader.GetEngine().transform.SetParent(model.transform, true);

        float idleRpmTorque = gameInventory.GetEngineData(carLoader.GetEngine().name, "idleRpmTorque");
        float peakRpmTorque = gameInventory.GetEngineData(carLoader.GetEngine().name, "peakRpmTorque");

        // Both torques are scaled by e_scale / scaleDiv and then by (1 − drivetrainLoss).
        idleRpmTorque *= (carLoader.e_scale / gameInventory.GetEngineData(carLoader.GetEngine().name, "scaleDiv"));
        peakRpmTorque *= (carLoader.e_scale / gameInventory.GetEngineData(carLoader.GetEngine().name, "scaleDiv"));


        // The default loss of 0.15 applies to any transmission type other than FWD, RWD or 4x4.
        // Example: peak torque 200 with an e_scale/scaleDiv ratio of 1 on RWD gives 200 × 0.8 =
        // 160.
        float drivetrainLoss = 0.15f;
        if (carLoader.GetTransmissionType() == "FWD")
        {
            drivetrainLoss = 0.1f;
        }
        else if (carLoader.GetTransmissionType() == "RWD")
        {
            drivetrainLoss = 0.2f;
        }
        else if (carLoader.GetTransmissionType() == "4x4")
        {
            drivetrainLoss = 0.23f;
        }

        idleRpmTorque *= (1 - drivetrainLoss);
        peakRpmTorque *= (1 - drivetrainLoss);

        Debug.Log(carLoader.GetEngine().name + " kondycja tego silnika wynosi: " + carLoader.GetEnginePartsAvgCondition());

        // Torque continues from that example: tuning 0.2 gives 160 × 1.2 = 192, and an average
        // parts condition of 0.9 gives 172.8. The other engine values are copied from inventory
        // data for this engine.
        if (vpVehicleController)
        {
            vpVehicleController.engine.idleRpm = gameInventory.GetEngineData(carLoader.GetEngine().name, "idleRpm");
            vpVehicleController.engine.idleRpmTorque = (idleRpmTorque + (tuningValue * idleRpmTorque)) * carLoader.GetEnginePartsAvgCondition();
            vpVehicleController.engine.idleRpmCurveBias = gameInventory.GetEngineData(carLoader.GetEngine().name, "idleRpmCurveBias");
            vpVehicleController.engine.peakRpm = gameInventory.GetEngineData(carLoader.GetEngine().name, "peakRpm");
            vpVehicleController.engine.peakRpmTorque = (peakRpmTorque + (tuningValue * peakRpmTorque)) * carLoader.GetEnginePartsAvgCondition();
            vpVehicleController.engine.peakRpmCurveBias = gameInventory.GetEngineData(carLoader.GetEngine().name, "peakRpmCurveBias");
            vpVehicleController.engine.maxRpm = gameInventory.GetEngineData(carLoader.GetEngine().name, "maxRpm");
            vpVehicleController.engine.inertia = gameInventory.GetEngineData(carLoader.GetEngine().name, "inertia");
            vpVehicleController.engine.frictionTorque = gameInventory.GetEngineData(carLoader.GetEngine().name, "engineFrictionTorque");
            vpVehicleController.engine.rotationalFriction = gameInventory.GetEngineData(carLoader.GetEngine().name, "engineFrictionRotational");
            vpVehicleController.engine.viscousFriction = gameInventory.GetEngineData(carLoader.GetEngine().name, "engineFrictionViscous");
            vpVehicleController.engine.rpmLimiterMax = gameInventory.GetEngineData(carLoader.GetEngine().name, "limiterTriggerRpm");
        }

        // The clips are loaded from Resources at Sounds/ plus the inventory sound name, with "_on"
        // or "_off" appended.
        carModel.transform.parent.Find("Audio/EngineON").GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/" + gameInventory.GetEngineDataString(carLoader.GetEngine().name, "engineSound") + "_on");
        carModel.transform.parent.Find("Audio/EngineOFF").GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/" + gameInventory.GetEngineDataString(carLoader.GetEngine().name, "engineSound") + "_off");

        // CENTER OF MASS STAFF (If someone cares, it is not responding to center of mass shifts in the tuning)

        Debug.Log(carLoader.GetRoot());

        // The wheelbase is measured between the FL and RL colliders. CoM z is set to FL z minus
        // half of it, and Ackerman is placed a further half wheelbase back. Example: FL z 1.3 and
        // distance 2.6 give CoM z 0 and Ackerman z −1.3.
        float distance = Vector3.Distance(wheelColliderFL.transform.position, wheelColliderRL.position);

        carModel.transform.parent.Find("CoM").transform.localPosition = carModel.transform.parent.Find("CoM").transform.localPosition.SetZ(wheelColliderFL.transform.localPosition.z - (distance * 0.5f));
        carModel.transform.parent.Find("Ackerman").transform.localPosition = carModel.transform.parent.Find("CoM").transform.localPosition;
        carModel.transform.parent.Find("Ackerman").transform.localPosition = carModel.transform.parent.Find("Ackerman").transform.localPosition.SetZ(carModel.transform.parent.Find("Ackerman").transform.localPosition.z - (distance * 0.5f));

        //SUSPENSTION STAFF

        float suspDistanceFL = vpWheelColliderFL.suspensionDistance;
        float suspDistanceFR = vpWheelColliderFR.suspensionDistance;
        float suspDistanceRL = vpWheelColliderRL.suspensionDistance;
        float suspDistanceRR = vpWheelColliderRR.suspensionDistance;

        // Spring rate is weight × 0.5 × 9.81 / travel. Example: 1200 kg with 0.2 m travel gives
        // 29430. The damper is 3.5 % of that, 1030.05.
        float springFL = carLoader.GetWeight() * 0.5f * 9.81f / suspDistanceFL;
        float dumperFL = springFL * 0.035f;
        float springFR = carLoader.GetWeight() * 0.5f * 9.81f / suspDistanceFR;
        float dumperFR = springFR * 0.035f;
        float springRL = carLoader.GetWeight() * 0.5f * 9.81f / suspDistanceRL;
        float dumperRL = springRL * 0.035f;
        float springRR = carLoader.GetWeight() * 0.5f * 9.81f / suspDistanceRR;
        float dumperRR = springRR * 0.035f;

        // Damper rates are scaled by suspension condition clamped to 0.3–1, so a condition of 0.1
        // still keeps 30 % damping. Spring rates are not scaled by condition.
        springRateFL = springFL;
        damperRateFL = dumperFL * Mathf.Clamp(carLoader.GetSuspensionAvgCondition("FL"), 0.3f, 1f);
        springRateFR = springFR;
        damperRateFR = dumperFR * Mathf.Clamp(carLoader.GetSuspensionAvgCondition("FR"), 0.3f, 1f);
        springRateRL = springRL;
        damperRateRL = dumperRL * Mathf.Clamp(carLoader.GetSuspensionAvgCondition("RL"), 0.3f, 1f);
        springRateRR = springRR;
        damperRateRR = dumperRR * Mathf.Clamp(carLoader.GetSuspensionAvgCondition("RR"), 0.3f, 1f);

        Debug.Log("Kondycja zawieszenia standardowo FL, FR, RL, RR\n" + carLoader.GetSuspensionAvgCondition("FL") + "\n" + 
            carLoader.GetSuspensionAvgCondition("FL") + "\n" + carLoader.GetSuspensionAvgCondition("FR") + "\n" + 
            carLoader.GetSuspensionAvgCondition("RL") + "\n" + carLoader.GetSuspensionAvgCondition("RR"));

        // CUSTOM TUNING
        float frontStiffness = carLoader.GetFloatFromIni("2_suspension", "frontStiffness", 1.0f);
        float rearStiffness = carLoader.GetFloatFromIni("2_suspension", "rearStiffness", 1.0f);

        frontStiffness = Mathf.Clamp(frontStiffness, 0.5f, 2f);
        rearStiffness = Mathf.Clamp(rearStiffness, 0.5f, 2f);

        vpWheelColliderFL.springRate = springRateFL * frontStiffness;
        vpWheelColliderFL.damperRate = damperRateFL * frontStiffness;
        vpWheelColliderFR.springRate = springRateFR * frontStiffness;
        vpWheelColliderFR.damperRate = damperRateFR * frontStiffness;
        vpWheelColliderRL.springRate = springRateRL * rearStiffness;
        vpWheelColliderRL.damperRate = damperRateRL * rearStiffness;
        vpWheelColliderRR.springRate = springRateRR * rearStiffness;
        vpWheelColliderRR.damperRate = damperRateRR * rearStiffness;
        vpWheelColliderFL.suspensionDistance = (0.17f / frontStiffness);
        vpWheelColliderFR.suspensionDistance = (0.17f / frontStiffness);
        vpWheelColliderRL.suspensionDistance = (0.17f / rearStiffness);
        vpWheelColliderRR.suspensionDistance = (0.17f / rearStiffness);

        // UI SET

        if (!carLoader.GetRightHandDrive())
        {
            newPos = carLoader.GetLeftSeatHandle().transform.position;
            newPos = newPos.SetY(newPos.y + 0.9f * carLoader.GetSeatScale() * carLoader.GetSeatLeftHeightMod());
            newRot = carLoader.GetLeftSeatHandle().transform.eulerAngles + new Vector3(0f, 90, 0f);
            newLimit = new Vector4(-40, 35, -45, 45);
            headInside.transform.position = newPos;
        }
        else
        {
            newPos = carLoader.GetRightSeatHandle().transform.position;
            newPos = newPos.SetY(newPos.y + 0.9f * carLoader.GetSeatScale() * carLoader.GetSeatRightHeightMod());
            newRot = carLoader.GetRightSeatHandle().transform.eulerAngles + new Vector3(0f, -90, 0f);
            newLimit = new Vector4(-40, 35, -45, 45);
            headInside.transform.position = newPos;
        }

        // The rotation is applied before forward is read, so the 0.2 step moves back along the
        // head's new facing; a final 0.035 lift follows.
        headInside.transform.eulerAngles = newRot;
        newPos += headInside.transform.forward * -0.2f;
        headInside.transform.position = newPos;
        headInside.transform.position = headInside.transform.position.SetY(headInside.transform.position.y + 0.035f);

        // DRIVE TRAIN

        Debug.Log(carLoader.GetTransmissionType());
        // FWD drives axle 0 and RWD drives axle 1. 4x4 drives both axles through a locked centre
        // differential. Any other string leaves the controller's existing driveline.
        if (carLoader.GetTransmissionType() == "FWD")
        {
            vpVehicleController.driveline.drivenAxles = Driveline.DrivenAxles.SingleAxle;
            vpVehicleController.driveline.firstDrivenAxle = 0;
        }
        else if (carLoader.GetTransmissionType() == "RWD")
        {
            vpVehicleController.driveline.drivenAxles = Driveline.DrivenAxles.SingleAxle;
            vpVehicleController.driveline.firstDrivenAxle = 1;
            vpVehicleController.driveline.secondDrivenAxle = 0;
        }
        else if (carLoader.GetTransmissionType() == "4x4")
        {
            vpVehicleController.centerDifferential.type = Differential.Type.Locked;
            vpVehicleController.driveline.drivenAxles = Driveline.DrivenAxles.TwoAxles;
            vpVehicleController.driveline.firstDrivenAxle = 0;
            vpVehicleController.driveline.secondDrivenAxle = 1;
            vpVehicleController.driveline.twoDrivenAxlesConfig = Driveline.TwoAxlesConfig.CenterDifferential;
        }

        // Grip comes from the tuned tire part's tuning property. On "Offroad_track_1" it is
        // inverted as 1.4 / grip, so 1.0 becomes 1.4 and 2.0 becomes 0.7. A result under 0.1
        // resets to 1.
        float factorFL = gameInventory.GetTuningProperty(carLoader.GetWheelFLHandle().transform.Find("tire").GetComponent<PartScript>().GetIDWithTuned()).Grip;
        if (SceneManager.GetActiveScene().name == "Offroad_track_1")
        {
            factorFL = 1.4f / factorFL;
        }
        if (factorFL < 0.1)
        {
            factorFL = 1f;
        }

        VPTireFrictionModifier vpTireFrictionModifierFL = wheelColliderFL.GetComponent<VPTireFrictionModifier>();

        // Only the friction values (y) are scaled by grip. The slip points (x) stay fixed for
        // every tire.
        vpTireFrictionModifierFL.tireFriction.settings.adherent = new Vector2(0.95f, 0.95f * factorFL);
        vpTireFrictionModifierFL.tireFriction.settings.peak = new Vector2(2.78f, 1.4f * factorFL);
        vpTireFrictionModifierFL.tireFriction.settings.limit = new Vector2(13.97f, 1.15f * factorFL);

        // Same grip lookup and off-road inversion for the front-right tire.
        float factorFR = gameInventory.GetTuningProperty(carLoader.GetWheelFRHandle().transform.Find("tire").GetComponent<PartScript>().GetIDWithTuned()).Grip;
        if (SceneManager.GetActiveScene().name == "Offroad_track_1")
        {
            factorFR = 1.4f / factorFR;
        }
        if (factorFR < 0.1)
        {
            factorFR = 1f;
        }

        VPTireFrictionModifier vpTireFrictionModifierFR = wheelColliderFR.GetComponent<VPTireFrictionModifier>();

        vpTireFrictionModifierFR.tireFriction.settings.adherent = new Vector2(0.95f, 0.95f * factorFR);
        vpTireFrictionModifierFR.tireFriction.settings.peak = new Vector2(2.78f, 1.4f * factorFR);
        vpTireFrictionModifierFR.tireFriction.settings.limit = new Vector2(13.97f, 1.15f * factorFR);

        // Same grip lookup and off-road inversion for the rear-left tire.
        float factorRL = gameInventory.GetTuningProperty(carLoader.GetWheelRLHandle().transform.Find("tire").GetComponent<PartScript>().GetIDWithTuned()).Grip;
        if (SceneManager.GetActiveScene().name == "Offroad_track_1")
        {
            factorRL = 1.4f / factorRL;
        }
        if (factorRL < 0.1)
        {
            factorRL = 1f;
        }

        VPTireFrictionModifier vpTireFrictionModifierRL = wheelColliderRL.GetComponent<VPTireFrictionModifier>();

        vpTireFrictionModifierRL.tireFriction.settings.adherent = new Vector2(0.95f, 0.95f * factorRL);
        vpTireFrictionModifierRL.tireFriction.settings.peak = new Vector2(2.78f, 1.4f * factorRL);
        vpTireFrictionModifierRL.tireFriction.settings.limit = new Vector2(13.97f, 1.15f * factorRL);

        // Same grip lookup and off-road inversion for the rear-right tire.
        float factorRR = gameInventory.GetTuningProperty(carLoader.GetWheelRRHandle().transform.Find("tire").GetComponent<PartScript>().GetIDWithTuned()).Grip;
        if (SceneManager.GetActiveScene().name == "Offroad_track_1")
        {
            factorRR = 1.4f / factorRR;
        }
        if (factorRR < 0.1)
        {
            factorRR = 1f;
        }

        VPTireFrictionModifier vpTireFrictionModifierRR = wheelColliderRR.GetComponent<VPTireFrictionModifier>();

        vpTireFrictionModifierRR.tireFriction.settings.adherent = new Vector2(0.95f, 0.95f * factorRR);
        vpTireFrictionModifierRR.tireFriction.settings.peak = new Vector2(2.78f, 1.4f * factorRR);
        vpTireFrictionModifierRR.tireFriction.settings.limit = new Vector2(13.97f, 1.15f * factorRR);

        Debug.Log("Przyczepnosc kol:\nFL:" + factorFL.ToString("F2") + "FR:" + factorFR.ToString("F2") + "RL:" + factorRL.ToString("F2") + "RR:" + factorRR.ToString("F2"));

        // Ratios come from the engine's GearboxHandle when it has one. Otherwise the
        // "r4_gearbox_rwd" inventory ratios are used.
        if(carLoader.GetEngine() && carLoader.GetEngine().GetComponentInChildren<GearboxHandle>())
        {
            gearboxHandle = carLoader.GetEngine().GetComponentInChildren<GearboxHandle>();
            gearRatios = gearboxHandle.GetGearRatios();
        }

        else if(!carLoader.GetEngine().GetComponentInChildren<GearboxHandle>())
        {
            Debug.LogWarning("No gearbox data " + carLoader.carToLoad + " " + carLoader.ConfigVersion);
            gearRatios = gameInventory.GetGearboxesRatio("r4_gearbox_rwd");
        }
        
        else if(!carLoader.GetEngine())
        {
            Debug.LogWarning("No engine data " + carLoader.carToLoad + " " + carLoader.ConfigVersion);
        }

        gearboxFromEddy = vpVehicleController.gearbox;

        // Ratios {−3.5, 3.6, 2.1, 1.4, 1.0} give reverse −3.5 and four forward gears. With a 6500
        // limiter, the box shifts down at 3250 and up at 6100.
        if (isAutomatic)
        {
            gearboxFromEddy.type = Gearbox.Type.Automatic;
            gearboxFromEddy.forwardGearRatios = new float[gearRatios.Length - 1];
            Array.Copy(gearRatios, 1, gearboxFromEddy.forwardGearRatios, 0, gearRatios.Length - 1);
            gearboxFromEddy.reverseGearRatios[0] = gearRatios[0];
            gearboxFromEddy.automaticTransitionTime = gearboxHandle  == null ? gameInventory.GetGearboxesDataFloat("r4_gearbox_rwd", "gearChangeTime") : gearboxHandle.GetGearChangeTime();
            vpVehicleController.differential.gearRatio = gearboxHandle == null ? gameInventory.GetGearboxesDataFloat("r4_gearbox_rwd", "finalDriveRatio") : gearboxHandle.GetGearsFinalRatio();
            gearboxFromEddy.automaticGearDownRevs = vpVehicleController.engine.rpmLimiterMax * 0.5f;
            gearboxFromEddy.automaticGearUpRevs = vpVehicleController.engine.rpmLimiterMax - 400;
        }
        else
        {
            gearboxFromEddy.type = Gearbox.Type.Manual;
            gearboxFromEddy.autoShift = true;
            gearboxFromEddy.autoShiftDownRevs = (vpVehicleController.engine.rpmLimiterMax * 0.5f);
            gearboxFromEddy.autoShiftUpRevs = (vpVehicleController.engine.rpmLimiterMax - 400);
            gearboxFromEddy.autoShiftNeutralRpm = vpVehicleController.engine.idleRpm;
            gearboxFromEddy.autoShiftFirstGearRpm = (vpVehicleController.engine.idleRpm + 200);
            gearboxFromEddy.manualShiftTime = gameInventory.GetGearboxesDataFloat(gearboxHandle.GetName(), "gearChangeTime");
        }

        // Mass is set from the loader weight, which also feeds the spring and brake figures.
        carModel.parent.GetComponent<Rigidbody>().mass = carLoader.GetWeight();

        // Brake torque is 3000 × weight / 1000 × the mean of the four brake conditions. Example:
        // 1200 kg with all conditions 0.8 gives 2880.
        float sumBrakeAvg = carLoader.GetBrakeAvgCondition("FL") + carLoader.GetBrakeAvgCondition("FR") +
            carLoader.GetBrakeAvgCondition("RL") + carLoader.GetBrakeAvgCondition("RR");

        vpVehicleController.brakes.maxBrakeTorque = 3000f * (carLoader.GetWeight() / 1000f) * (sumBrakeAvg * 0.25f);

        // Only PartScripts still under the loader root are destroyed. Parts already moved into
        // carModel keep theirs.
        PartScript[] partsScripts = carLoader.GetRoot().GetComponentsInChildren<PartScript>();
        foreach (var script in partsScripts)
        {
            Destroy(script); 
        }
        Destroy(carLoader.GetRoot());

        carModel.parent.gameObject.SetActive(true);

        BoxCollider boxCollider = col.GetComponent<BoxCollider>();
        boxCollider.enabled = true;
        boxCollider.enabled = false;

        cameraController.ResetCamera();

        prevPosition = model.transform.position;
    }

    /// <summary>
    /// Only Prepare is started here. LoadCar is a separate coroutine.
    /// </summary>
    void Start()
    {
        StartCoroutine(Prepare());
    }

    /// <summary>
    /// Moves this component's own transform to the spawn pose, not the physics root.
    /// </summary>
    void Reload()
    {
        transform.position = carSpawnPosition.position;
        transform.rotation = carSpawnPosition.rotation;
    }

    /// <summary>
    /// Does nothing until Awake has found a controller. Speed goes to the dial ×3.6, so 25 becomes
    /// 90.
    /// </summary>
    void Update()
    {
        if (vpVehicleController == null) return;

        int[] dataVP = vpVehicleController.data.Get(Channel.Vehicle);

        speed = vpVehicleController.speed;
        speed = Mathf.Abs(speed);

        carDials.SetSpeed(speed * 3.6f);
        // Integer division drops the remainder: 3450 gives 3.
        carDials.SetRpm(dataVP[RpmDataIndex] / 1000);
        carDials.SetGear(dataVP[GearDataIndex]);
        CalcDistance();
    }

    /// <summary>
    /// Adds velocity magnitude × frame time each frame. It does nothing until Prepare has set the
    /// model.
    /// </summary>
    private void CalcDistance()
    {
        if (!model) return;

        var distanceTraveled = rigidBody.velocity.magnitude * Time.deltaTime;
        mileage += distanceTraveled;
    }

    /// <summary>
    /// Divides by 1000 and truncates to int, with a floor of 1: 2500 gives 2, and anything under
    /// 1000 gives 1.
    /// </summary>
    public void SaveMileage()
    {
        float newMiles = mileage / 1000;
        GlobalData.NewMileage = (int)Mathf.Clamp(newMiles, 1, newMiles);
        Debug.Log("SAVE MILEAGE:" + GlobalData.NewMileage);
    }

    /// <summary>
    /// Writes 1 into the ignition slot of the array returned for the input channel.
    /// </summary>
    public void IgnitionEngine()
    {
        var dataVP_1 = vpVehicleController.data.Get(Channel.Input);
        dataVP_1[IgnitionKeyIndex] = 1;
    }

    /// <summary>
    /// Clears the cache only if it points at this object, so a different instance that is still
    /// cached stays in place.
    /// </summary>
    void OnDestroy ()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Searches the scene on first use or after the cached instance is destroyed. Returns null when
    /// no instance exists.
    /// </summary>
    public static PrepareCarPhysics Get ()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<PrepareCarPhysics>();
        }
        return m_instance;
    }
}
