/*
 * Runs a workshop scene: it tracks what the pointer is over, turns clicks and the exit, tablet and
 * inventory buttons into mode changes, menus and part actions, and drives six workstations (repair
 * table, wheel balancer, tire changer, spring clamp, engine stand, battery charger).
 * SetIOMouseOver stores the hovered type string, GameObject and CarLoader and sets the hint, and
 * ClickIO and the part-preview helpers act on that stored state. Station setters parent models
 * under a station transform, and Clear methods destroy them and return items to inventory. Menu
 * transitions are coroutines that wrap fades while CanExit and input are off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour
{
    /// <summary>
    /// Cache for Get, filled by a scene search on the first call. OnDestroy clears it only when it
    /// points at this component, so a destroyed copy can't null out another live instance, and the
    /// next Get searches again.
    /// </summary>
    private static GameScript m_instance = null;
    /// <summary>
    /// Scene category set from outside. It gates the hints in SetIOMouseOver, the showroom handling
    /// in SitInside, ExitFromInterior and ExitFromPS, and which pause-menu path Update takes.
    /// </summary>
    [HideInInspector] public SceneType CurrentSceneType;
    /// <summary>
    /// Update reads this before it reacts to the exit or tablet button. Transition coroutines clear
    /// it at their start, so a second press can't start another transition mid-fade.
    /// </summary>
    [HideInInspector] public bool CanExit = true;
    /// <summary>
    /// Cleared while SitInside moves the camera into a seat and set again when its closing fade
    /// finishes; this class only writes it.
    /// </summary>
    [HideInInspector] public bool CanOpenPieMenu = true; //can open pie menu?
    /// <summary>
    /// Seconds the hover stays alive after StartCountTimeToSetIOMouseOverNull before Update clears
    /// it.
    /// </summary>
    private const float timerTime = 1.5f;
    /// <summary>
    /// Counts down by Time.deltaTime in Update while canCountTime is true, and is reset to
    /// timerTime whenever counting starts or stops.
    /// </summary>
    private float timerValue = timerTime;

    /// <summary>
    /// Only stored and returned here; the examine flow elsewhere reads it.
    /// </summary>
    private ExamineType currentExamineType;

    //private enums and structs
    private enum Skills
    {
        // ReSharper disable once UnusedMember.Local
        // ReSharper disable InconsistentNaming
        CustomizeGarage1 = 4, CustomizeGarage2 = 5, CustomizeGarage3 = 6, CustomizeGarage4 = 7, CustomizeGarage5 = 8, CustomizeGarage6 = 9, RepairTools1 = 10, RepairTools2 = 11, RepairTools3 = 12,
        RepairTools4 = 13, RepairToolsBody = 14
        // ReSharper restore InconsistentNaming
    }

    //logic - general
    private bool canCountTime;

    /// <summary>
    /// Last transform FocusCameraOn aimed at, kept so the focus sound plays only when the target
    /// actually changes.
    /// </summary>
    private Transform UnmountModeCameraTarget;

    //logic - raycast etc
    public Raycast raycast;

    /// <summary>
    /// Part under the pointer in the part modes, set through SetPartMouseOver. Outside the
    /// body-mount modes, SelectPartToMount starts DoMount on it.
    /// </summary>
    private PartScript partMouseOver;

    //logic - part manipulation
    private int UnmountGroup = -1;
    private PartScript focusedPartScript;
    /// <summary>
    /// Part picked by SelectToMount or SelectToUnMount; PrepareItemToMount shows only this part.
    /// </summary>
    private PartScript selectedPart;

    //logic - mount items to slots
    private int selectedPartToMountPaintType;

    /// <summary>
    /// Item id chosen in the parts chooser. It is empty after ShowSelectPartMount until
    /// SelectPartToMount runs, and the value "999" makes SelectPartToMount and BodyMount stop
    /// early.
    /// </summary>
    private string selectedPartToMount = string.Empty;
    private int selectedPartIndexToMount;
    /// <summary>
    /// Travels with selectedPartToMount. SelectPartToMount sets condition, color and quality
    /// together, and BodyMount applies the condition and color to the car body part.
    /// </summary>
    private float selectedPartConditionToMount;
    private Color selectedPartToMountColor = Color.white;
    private int selectedPartQualityToMount;

    //logic - garage sales
    private Localization localization;

    /// <summary>
    /// Cached in Awake. Every hint and every menu show or hide in this class goes through it, so
    /// those methods need Awake to have run first.
    /// </summary>
    private UIManager uiManager;

    /// <summary>
    /// Null until the first AddToGroupOfItems or ClearGroupOfItems, so GetGroupOfItems can return
    /// null.
    /// </summary>
    private List<string> GroupOfItems;
    /// <summary>
    /// Machine type under the pointer, written by other scripts through SetMachineOnMouseOverType.
    /// </summary>
    private IOSpecialType machineOnMouseOverType;

    //logic - repair table
    [SerializeField] private Transform RepairTable;

    /// <summary>
    /// Repair table sound, toggled by PlayRepairSound and stopped in ExitFromRepairTable.
    /// </summary>
    [SerializeField] private AudioSource ASRepairTable;

    //logic - repair table
    private NewInventoryItem itemOnRepairTable;

    [SerializeField] private Transform WheelBalancer;
    /// <summary>
    /// GameObjects placed on the balancer; ClearWheelBalancer destroys every entry before emptying
    /// the list.
    /// </summary>
    private List<GameObject> objectsOnWheelBalancer = new List<GameObject>();

    /// <summary>
    /// Group being balanced; null means the balancer is empty for WheelBalancerIsEmpty.
    /// </summary>
    private NewGroupItem groupOnWheelBalancer;

    [SerializeField] private Transform TireChanger;
    private List<GameObject> objectsOnTireChanger = new List<GameObject>();

    /// <summary>
    /// Group on the tire changer. Together with groupOnTireChangerIsMounting it decides how
    /// ClearTireChanger returns the items.
    /// </summary>
    private NewGroupItem groupOnTireChanger;
    /// <summary>
    /// True when the group goes back as one whole group, false when its items go back one by one.
    /// </summary>
    private bool groupOnTireChangerIsMounting;

    //logic - SpringClamper
    [SerializeField] private Transform SpringClamp;
    /// <summary>
    /// Models of the three spring clamp items, added in SetGroupOnSpringClamp and destroyed by
    /// ClearSpringClamp.
    /// </summary>
    private List<GameObject> objectsOnSpringClamp = new List<GameObject>();

    private NewGroupItem groupOnSpringClamp;
    /// <summary>
    /// Last value seen by the spring clamp press tween. Each update moves the press by the
    /// difference from this value, so it is reset to zero before each tween starts.
    /// </summary>
    private float prevVal;
    /// <summary>
    /// Set from SetGroupOnSpringClamp's mount flag. It picks the animation direction and whether
    /// ClearSpringClamp returns a group or loose items.
    /// </summary>
    private bool groupOnSpringClampIsMounting = false;

    //logic - engine stand
    [SerializeField] private Transform EngineStand;
    /// <summary>
    /// Holds at most one model, because SetObjectsOnEngineStand destroys the old entries before
    /// adding the new one.
    /// </summary>
    private List<GameObject> objectsOnEngineStand = new List<GameObject>();

    /// <summary>
    /// Copy of the group shown on the stand; GetGroupOnEngineStand rebuilds its item list from the
    /// live parts.
    /// </summary>
    private NewGroupItem groupOnEngineStand;
    /// <summary>
    /// Target roll angle in degrees; IncraseEngineStandAngle wraps each single step back into 0 to
    /// 360.
    /// </summary>
    private float EngineStandAngle;

    //logic - battery charger
    [SerializeField] private Transform BatteryCharger;
    /// <summary>
    /// Battery model shown on the charger; ClearBatteryCharger destroys it.
    /// </summary>
    private List<GameObject> objectsOnBatteryCharger = new List<GameObject>();

    /// <summary>
    /// Battery being charged; the charge tween raises its Condition towards 1.
    /// </summary>
    private NewInventoryItem itemOnBatteryCharger;

    //logic - seat logic
    [HideInInspector]
    public Transform SitInsidePosition;

    //logic - IO what is mouse over?
    private string IOMouseOverType;
    /// <summary>
    /// Hover state filled by SetIOMouseOver: the type string with its leading marker character, the
    /// GameObject, its InteractiveObject, the owning car and that car's part record.
    /// SetIOMouseOverNull clears all of these except the car loader, which SetCarLoaderOverNull
    /// clears.
    /// </summary>
    private GameObject IOMouseOverGO;
    private InteractiveObject IOMouseOverIO;
    private CarLoader IOMouseOverCarLoader;
    private carPart IOMouseOverCarPart;
    /// <summary>
    /// Snapshot of the scene's cars, taken in Awake and by ReloadCarsOnScene. FindIOCarLoader looks
    /// only in this array, so a car spawned later is not matched until the array is reloaded.
    /// </summary>
    private CarLoader[] carOnScene;
    /// <summary>
    /// Car that SetGarageAssembleMode last prepared for mounting; SetCarLoaderOverNull clears it.
    /// </summary>
    private CarLoader lastCarLoader;

    /// <summary>
    /// Camera used when focusing on a system, a mount or an unmount; WorkOnIO sets its maximum
    /// distance.
    /// </summary>
    public OrbitCamera orbitCamera;
    /// <summary>
    /// True while GarageOnFoot or GarageOnFootWithoutFader runs. Update's part-mode exit branches
    /// return early while it is set, so holding exit starts only one return to the garage.
    /// </summary>
    private bool isExitingToGarage;

    private void Awake()
    {
        // Only the cars present at Awake are found here; see carOnScene.
        carOnScene = FindObjectsOfType<CarLoader>();
        raycast = GetComponent<Raycast>();
        // If the parent has a child named SitInsidePosition, that child is reused.
        if (this.transform.parent)
        {
            SitInsidePosition = this.transform.parent.Find("SitInsidePosition");
        }
        // When no transform was found, an empty GameObject is created so SitInside always has
        // something to put the seat camera under. With no parent it stays at the scene root.
        if (SitInsidePosition == null)
        {
            GameObject sig = new GameObject();
            SitInsidePosition = sig.transform;
            SitInsidePosition.SetParent(this.transform.parent);
        }

        // Both singletons are read once here, and later calls use these cached references.
        localization = Localization.Instance;
        uiManager = UIManager.Get();
    }

    private void OnDestroy()
    {
        // Only the registered instance resets the cache.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public ExamineType GetCurrentExamineType()
    {
        return currentExamineType;
    }

    public void SetCurrentExamineType(ExamineType newExamineType)
    {
        currentExamineType = newExamineType;
    }

    public PartScript GetPartMouseOver()
    {
        return partMouseOver;
    }

    public int GetUnmountGroup()
    {
        return UnmountGroup;
    }

    public Color GetSelectedPartToMountColor()
    {
        return selectedPartToMountColor;
    }

    public void SetSelectedPartToMountColor(Color c)
    {
        selectedPartToMountColor = c;
    }

    public string GetSelectedPartToMount()
    {
        return selectedPartToMount;
    }

    public void SetSelectedPartToMount(string i)
    {
        selectedPartToMount = i;
    }

    public int GetSelectedPartToMountPaintType()
    {
        return selectedPartToMountPaintType;
    }

    public void SetSelectedPartToMountPaintType(int i)
    {
        selectedPartToMountPaintType = i;
    }

    private int GetSelectedPartIndexToMount()
    {
        return selectedPartIndexToMount;
    }

    private void SetSelectedPartIndexToMount(int i)
    {
        selectedPartIndexToMount = i;
    }

    public float GetSelectedPartConditionToMount()
    {
        return selectedPartConditionToMount;
    }

    public void SetSelectedPartConditionToMount(float f)
    {
        selectedPartConditionToMount = f;
    }

    public int GetSelectedPartQualityToMount()
    {
        return selectedPartQualityToMount;
    }

    public void SetSelectedPartQualityToMount(int i)
    {
        selectedPartQualityToMount = i;
    }

    /// <summary>
    /// Creates the list on first use; duplicate ids are kept.
    /// </summary>
    public void AddToGroupOfItems(string id)
    {
        if (GroupOfItems == null)
        {
            GroupOfItems = new List<string>();
        }
        GroupOfItems.Add(id);
    }

    public List<string> GetGroupOfItems()
    {
        return GroupOfItems;
    }

    public void ClearGroupOfItems()
    {
        // Assigns a new list instead of clearing the old one, so a list obtained earlier from
        // GetGroupOfItems keeps its old contents.
        GroupOfItems = new List<string>();
    }

    public void SetMachineOnMouseOverType(IOSpecialType type)
    {
        machineOnMouseOverType = type;
    }

    public IOSpecialType GetMachineOnMouseOverType()
    {
        return machineOnMouseOverType;
    }

    public bool IsOnMachine()
    {
        // Any machine type other than None and Junk counts as being on a machine.
        return machineOnMouseOverType != IOSpecialType.None && machineOnMouseOverType != IOSpecialType.Junk;
    }

    public void PlayRepairSound(bool play)
    {
        if (play)
        {
            ASRepairTable.Play();
        }
        else
        {
            ASRepairTable.Stop();
        }
    }

    //functions
    public Transform GetRepairTable()
    {
        return RepairTable;
    }

    public void ClearRepairTable()
    {
        // The preview render stops before the reference is dropped; SetItemOnRepairTable calls
        // this and then starts the preview for the new item.
        CameraPartPreview.Get().StopRender();

        itemOnRepairTable = null;
    }

    /// <summary>
    /// Replaces the item on the table. Passing null only clears the table and leaves no preview
    /// running.
    /// </summary>
    public void SetItemOnRepairTable(NewInventoryItem item)
    {
        ClearRepairTable();
        itemOnRepairTable = item;
        if (itemOnRepairTable == null)
        {
            return;
        }
        CameraPartPreview.Get().StartRender(item);
    }

    /// <summary>
    /// Charges for one repair attempt and applies its random outcome to the table item. The cost is
    /// half the item price times the missing condition, truncated to an int, plus one. For example,
    /// price 200 at condition 0.3 gives 200·0.5·0.7 = 70, charged as 71, and a full-condition item
    /// still costs 1. With too little money an info window shows and 0 is returned with nothing
    /// changed. Otherwise the money is spent whether or not the repair works, and the new condition
    /// is returned.
    /// </summary>
    public float RepairItemOnRepairTable()
    {
        if (itemOnRepairTable == null)
        {
            return 0;
        }

        // The int cast already truncates, so Mathf.Floor below leaves the value as it is; the +1
        // sets the minimum charge.
        int price = (int)(Helper.GetPrice(itemOnRepairTable) * 0.5 * (1.0f - itemOnRepairTable.Condition));
        price = (int)Mathf.Abs(Mathf.Floor(price) + 1);
        if (price > GlobalData.GetPlayerMoney())
        {
            uiManager.ShowInfoWindow("GUI_BrakKasy");
            return 0;
        }
        GlobalData.AddPlayerMoney(-price);
        // Repair rolls the new condition from the old one.
        var condition = Repair(itemOnRepairTable.Condition);
        // Counted for every paid attempt, successful or not.
        itemOnRepairTable.RepairAmount++;
        if (CameraPartPreview.Get())
        {
            CameraPartPreview.Get().UpdatePartCondition(condition);
        }
        // Compared before the assignment below, because afterwards the old and new values are the
        // same.
        var isImprove = itemOnRepairTable.Condition < condition;
        if (!isImprove)
        {
            SoundManager.Get().PlaySFX("RepairFail");
        }
        // On a failed roll the item takes the low value Repair returned, so a failure can lower
        // the condition.
        itemOnRepairTable.Condition = condition;
        if (isImprove)
        {
            // The achievement stat is chosen by the item's IsBody property and counts only
            // improvements.
            if (GameInventory.Get().GetItemProperty(itemOnRepairTable.ID).IsBody)
            {
                AchievementSystem.Get().IncrementStat(AchievementTypes.RepaireBodyParts);
            }
            else
            {
                AchievementSystem.Get().IncrementStat(AchievementTypes.RepaireCarParts);
            }
        }
        
        // The panel gets the fix chance and the base cost of the next attempt at the new
        // condition. This cost is unrounded and lacks the +1 added when charging.
        uiManager.UpdateRepairTableInfo(Helper.GetFixChance(itemOnRepairTable.Condition), (float)(Helper.GetPrice(itemOnRepairTable) * 0.5 * (1.0f - itemOnRepairTable.Condition)), isImprove, condition);
        return condition;
    }

    /// <summary>
    /// Rolls one repair outcome. Helper.GetFixChance gives a threshold x, which is compared with an
    /// integer roll from 1 to 100 (the int Range upper bound is exclusive). The roll succeeds when
    /// it is at most x, so with x = 60 the rolls 1 to 60 succeed. Success picks a value between
    /// old+[0,0.1] and old+[0.4,1.0], clamped to 0–1; from 0.5 that lands between 0.5 and 1.0.
    /// Failure returns a fresh value between 0 and 0.1, whatever the old condition was.
    /// </summary>
    public float Repair(float condition)
    {
        var x = Helper.GetFixChance(condition);
        var y = UnityEngine.Random.Range(1, 101);
        var isImprove = y <= x;
        float newCondition = 0;

        if (isImprove)
        {
            newCondition = Mathf.Clamp(UnityEngine.Random.Range(condition + UnityEngine.Random.Range(0.0f, 0.1f), condition + UnityEngine.Random.Range(0.4f, 1.0f)), 0.0f, 1.0f);
        }
        else
        {
            newCondition = UnityEngine.Random.Range(0.0f, 0.1f);
        }
        return newCondition;
    }

    public NewInventoryItem GetItemOnRepairTable()
    {
        return itemOnRepairTable;
    }

    //wheel balancer
    public Transform GetWheelBalancer()
    {
        return WheelBalancer;
    }

    public List<GameObject> GetObjectsOnWheelBalancer()
    {
        // Re-creates the list if it is null, so callers can add to the returned list directly.
        if (objectsOnWheelBalancer == null)
        {
            objectsOnWheelBalancer = new List<GameObject>();
        }

        return objectsOnWheelBalancer;
    }

    public void SetObjectsOnWheelBalancer(GameObject go)
    {
        if (objectsOnWheelBalancer == null)
        {
            objectsOnWheelBalancer = new List<GameObject>();
        }
        // Appends without checking for duplicates; ClearWheelBalancer destroys whatever is listed.
        objectsOnWheelBalancer.Add(go);
    }

    public void ClearWheelBalancer()
    {
        // With no group, or a group without items, nothing is destroyed or returned and the placed
        // objects stay.
        if (groupOnWheelBalancer == null || groupOnWheelBalancer.ItemList == null || groupOnWheelBalancer.ItemList.Count == 0)
        {
            return;
        }

        foreach (var objectOnWheelBalancer in objectsOnWheelBalancer)
        {
            Destroy(objectOnWheelBalancer);
        }
        // Only the first item carries the balanced flag, and the group then goes to GroupInventory
        // as a whole.
        groupOnWheelBalancer.ItemList[0].extraParameters.Add("IsBalanced", true);
        GroupInventory.Get().Add(groupOnWheelBalancer);
        AchievementSystem.Get().IncrementStat(AchievementTypes.WeldWheels);
        // Clearing both the group and the list makes WheelBalancerIsEmpty true again.
        groupOnWheelBalancer = null;
        objectsOnWheelBalancer.Clear();
    }

    /// <summary>
    /// Stores the group first, so null or a group without an item list only marks the balancer
    /// empty. Placement and animation are handed to the scene's WheelBalancerLogic, which is
    /// searched for on every call, so one must exist whenever a group is set.
    /// </summary>
    public void SetGroupOnWheelBalancer(NewGroupItem groupItem, bool instant)
    {
        groupOnWheelBalancer = groupItem;
        if ((groupOnWheelBalancer == null) || groupOnWheelBalancer.ItemList == null)
        {
            return;
        }
        var wha = FindObjectOfType<WheelBalancerLogic>();
        wha.SetGroupOnWheelBalancer(groupItem, instant);
    }

    public NewGroupItem GetGroupOnWheelBalancer()
    {
        return groupOnWheelBalancer;
    }

    public bool WheelBalancerIsEmpty()
    {
        return groupOnWheelBalancer == null;
    }

    //Tire changer
    public Transform GetTireChanger()
    {
        return TireChanger;
    }

    public List<GameObject> GetObjectsOnTireChanger()
    {
        if (objectsOnTireChanger == null)
        {
            objectsOnTireChanger = new List<GameObject>();
        }

        return objectsOnTireChanger;
    }

    public void SetObjectsOnTireChanger(GameObject go)
    {
        if (objectsOnTireChanger == null)
        {
            objectsOnTireChanger = new List<GameObject>();
        }
        objectsOnTireChanger.Add(go);
    }

    public void ClearTireChanger()
    {
        // Same empty guard as the balancer: nothing is destroyed when the group has no content.
        if (groupOnTireChanger == null || groupOnTireChanger.ItemList == null || groupOnTireChanger.ItemList.Count == 0)
        {
            return;
        }

        foreach (var objectOnTireChanger in objectsOnTireChanger)
        {
            Destroy(objectOnTireChanger);
        }
        // The models are removed first; the items returned below come from the group's item list.
        objectsOnTireChanger.Clear();
        // When mounting, one group flagged as not balanced goes back. Otherwise every item goes
        // back separately, with Add's second argument set to true.
        if (groupOnTireChangerIsMounting)
        {
            groupOnTireChanger.ItemList[0].extraParameters.Add("IsBalanced", false);
            GroupInventory.Get().Add(groupOnTireChanger);
        }
        else
        {
            foreach (var invItem in groupOnTireChanger.ItemList)
            {
                Inventory.Get().Add(invItem, true);
            }
        }
        
        groupOnTireChanger = null;
    }

    /// <summary>
    /// Stores the group before the null check, so null empties the changer's state. The mount flag
    /// is passed straight to TireChangerLogic, which does the placement.
    /// </summary>
    public void SetGroupOnTireChanger(NewGroupItem groupItem, bool instant, bool mount)
    {
        groupOnTireChanger = groupItem;
        if (groupOnTireChanger == null)
        {
            return;
        }

        var wha = FindObjectOfType<TireChangerLogic>();
        wha.SetGroupOnTireChanger(groupItem, instant, mount);
    }

    public NewGroupItem GetGroupOnTireChanger()
    {
        return groupOnTireChanger;
    }

    public bool GetGroupOnTireChangerIsMounting()
    {
        return groupOnTireChangerIsMounting;
    }

    public void SetGroupOnTireChangerIsMounting(bool isMounting)
    {
        groupOnTireChangerIsMounting = isMounting;
    }

    //Spring clamp
    public Transform GetSpringClamp()
    {
        return SpringClamp;
    }

    public List<GameObject> GetObjectsOnSpringClamp()
    {
        if (objectsOnSpringClamp == null)
        {
            objectsOnSpringClamp = new List<GameObject>();
        }

        return objectsOnSpringClamp;
    }

    public void SetObjectsOnSpringClamp(GameObject go)
    {
        if (objectsOnSpringClamp == null)
        {
            objectsOnSpringClamp = new List<GameObject>();
        }
        objectsOnSpringClamp.Add(go);
    }

    /// <summary>
    /// Works like ClearTireChanger for the spring clamp, but without the balanced flag.
    /// </summary>
    public void ClearSpringClamp()
    {
        if (groupOnSpringClamp == null || groupOnSpringClamp.ItemList == null || groupOnSpringClamp.ItemList.Count == 0)
        {
            return;
        }

        foreach (var objectOnSpringClamp in objectsOnSpringClamp)
        {
            Destroy(objectOnSpringClamp);
        }
        objectsOnSpringClamp.Clear();
        if (groupOnSpringClampIsMounting)
        {
            GroupInventory.Get().Add(groupOnSpringClamp);
        }
        else
        {
            foreach (var invItem in groupOnSpringClamp.ItemList)
            {
                Inventory.Get().Add(invItem, true);
            }
        }
        
        groupOnSpringClamp = null;
    }

    /// <summary>
    /// Places three items on the spring clamp and animates the press and the spring. A group with
    /// fewer than three items is stored but not shown. Items 0, 1 and 2 are placed relative to item
    /// 0's ID, and item 1 is the one scaled as the spring. Both tweens take 6 seconds, or 0 when
    /// instant.
    /// </summary>
    public void SetGroupOnSpringClamp(NewGroupItem groupItem, bool instant, bool mount)
    {
        groupOnSpringClamp = groupItem;
        if (groupOnSpringClamp == null || groupOnSpringClamp.ItemList == null || groupOnSpringClamp.ItemList.Count < 3)
        {
            return;
        }
        // Blocks clicks on the clamp while it animates; the completion handler of the press tween
        // in each branch switches it back on.
        SpringClamp.parent.GetComponent<InteractiveObject>().on = false;
        // Stored here so ClearSpringClamp later knows whether to return a group or loose items.
        SetGroupOnSpringClampIsMounting(mount);

        // Each model comes from GameInventory by item ID. The positions and rotations below all
        // use item 0's ID as the reference.
        var go = GameInventory.Get().GetGO(groupOnSpringClamp.ItemList[0].ID);
        var spring = GameInventory.Get().GetGO(groupOnSpringClamp.ItemList[1].ID);
        var go2 = GameInventory.Get().GetGO(groupOnSpringClamp.ItemList[2].ID);

        go.transform.SetParent(SpringClamp);
        spring.transform.SetParent(SpringClamp);
        go2.transform.SetParent(SpringClamp);

        // Item 0 passes an empty first argument and the others pass their own ID; every call
        // passes item 0's ID as the second argument.
        go.transform.localPosition = CarHelper.GetPositionFor(string.Empty, groupOnSpringClamp.ItemList[0].ID);
        spring.transform.localPosition = CarHelper.GetPositionFor(groupOnSpringClamp.ItemList[1].ID, groupOnSpringClamp.ItemList[0].ID);
        go2.transform.localPosition = CarHelper.GetPositionFor(groupOnSpringClamp.ItemList[2].ID, groupOnSpringClamp.ItemList[0].ID);

        go.transform.eulerAngles = CarHelper.GetRotationFor(string.Empty, groupOnSpringClamp.ItemList[0].ID);
        spring.transform.eulerAngles = CarHelper.GetRotationFor(groupOnSpringClamp.ItemList[1].ID, groupOnSpringClamp.ItemList[0].ID);
        go2.transform.eulerAngles = CarHelper.GetRotationFor(groupOnSpringClamp.ItemList[2].ID, groupOnSpringClamp.ItemList[0].ID);

        // Registered through Get() so ClearSpringClamp can destroy them.
        Get().SetObjectsOnSpringClamp(go);
        Get().SetObjectsOnSpringClamp(spring);
        Get().SetObjectsOnSpringClamp(go2);

        // The spring's local height after placement, used as the fixed anchor when
        // ScaleObjectToPositionY stretches the spring.
        float startPosToScaleSpring = spring.transform.localPosition.y;
        if (mount)
        {
            // Mounting starts the press part at local y 0.052 and lowers it by 0.040 to end at
            // 0.012, while the spring goes from -0.040 to -0.020. The unmount branch below does
            // the reverse: the press starts at 0.012 and rises to 0.052, and the spring goes from
            // -0.020 to -0.040.
            var l = SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition;
            l.y = 0.052f;
            SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition = l;
            // Sets the spring to the tween's start value before the first tween update.
            CarHelper.ScaleObjectToPositionY(spring, -spring.transform.up, startPosToScaleSpring, -0.040f);

            LeanTween.value(spring, -0.040f, -0.020f, instant ? 0 : 6).setOnUpdate(
              (float val) =>
              {
                  CarHelper.ScaleObjectToPositionY(spring, -spring.transform.up, startPosToScaleSpring, val);
              }
            );

            prevVal = 0f;
            // The tween yields absolute values from 0 to 0.040, and subtracting prevVal turns each
            // update into a step. For example, values 0.010 then 0.025 move the press by 0.010 and
            // then 0.015. The total move is 0.040, and only the Y coordinate of the current
            // position is shifted.
            LeanTween.value(SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").gameObject, 0f, 0.040f, instant ? 0 : 6).setOnUpdate(
              (float val) =>
              {
                  var diff = val - prevVal;
                  prevVal = val;
                  var lp = SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition;
                  lp.y -= diff;
                  SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition = lp;
              }
            )
                .setOnComplete((object x) =>
                {
                    // Interaction returns when the press tween ends; the spring tween has no
                    // handler and runs for the same time.
                    SpringClamp.parent.GetComponent<InteractiveObject>().on = true;
                });
        }
        else
        {
            // Unmount start: the press is set to 0.012, the end position of the mount branch
            // above.
            var lp = SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition;
            lp.y = 0.012f;
            SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition = lp;

            LeanTween.value(spring, -0.020f, -0.040f, instant ? 0 : 6).setOnUpdate(
              (float val) =>
              {
                  CarHelper.ScaleObjectToPositionY(spring, -spring.transform.up, startPosToScaleSpring, val);
              }
            );

            prevVal = 0f;
            // Same step scheme as the mount branch, but each step is added, so the press rises by
            // 0.040.
            LeanTween.value(SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").gameObject, 0f, 0.040f, instant ? 0 : 6).setOnUpdate(
              (float val) =>
              {
                  var diff = val - prevVal;
                  prevVal = val;
                  var lP = SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition;
                  lP.y += diff;
                  SpringClamp.parent.Find("Spring_clamp_1_part_LOD0").localPosition = lP;
              }
            )
                .setOnComplete((object x) =>
                {
                    SpringClamp.parent.GetComponent<InteractiveObject>().on = true;
                });
        }
    }

    public NewGroupItem GetGroupOnSpringClamp()
    {
        return groupOnSpringClamp;
    }

    public bool GetGroupOnSpringClampIsMounting()
    {
        return groupOnSpringClampIsMounting;
    }

    public void SetGroupOnSpringClampIsMounting(bool isMounting)
    {
        groupOnSpringClampIsMounting = isMounting;
    }

    //Engine stand
    public Transform GetEngineStand()
    {
        return EngineStand;
    }

    public List<GameObject> GetObjectsOnEngineStand()
    {
        if (objectsOnEngineStand == null)
        {
            objectsOnEngineStand = new List<GameObject>();
        }

        return objectsOnEngineStand;
    }

    /// <summary>
    /// Unlike the other stations, this replaces instead of appending: earlier models are destroyed
    /// and the list holds only the new one.
    /// </summary>
    public void SetObjectsOnEngineStand(GameObject go)
    {
        foreach (var o in objectsOnEngineStand)
        {
            Destroy(o);
        }

        objectsOnEngineStand = new List<GameObject>();
        objectsOnEngineStand.Add(go);
    }

    /// <summary>
    /// Empties the stand. Unity destroys objects at the end of the frame, so each model is
    /// unparented first; that way it is no longer a child of EngineStand when the culler Reinit
    /// below runs. The null test skips entries that are already destroyed. No items are handed back
    /// to any inventory here.
    /// </summary>
    public void ClearEngineStand()
    {
        foreach (var objectOnEngineStand in objectsOnEngineStand)
        {
            if (objectOnEngineStand)
            {
                objectOnEngineStand.transform.SetParent(null);
            }

            Destroy(objectOnEngineStand);
        }
        groupOnEngineStand = null;
        objectsOnEngineStand.Clear();
        EngineStand.GetComponent<PartScriptCuller>().Reinit();
    }

    /// <summary>
    /// Wraps a single engine item into a one-item, non-normal group named after its ID and places
    /// it through SetGroupOnEngineStand.
    /// </summary>
    public void SetEngineOnEngineStand(NewInventoryItem engine)
    {
        Debug.Log("Set Engine On Engine Stand");
        if (engine == null)
        {
            return;
        }

        var invItems = new List<NewInventoryItem>();
        invItems.Add(engine);
        var group = new NewGroupItem();
        group.GroupName = invItems[0].ID;
        group.ItemList = invItems;
        group.IsNormalGroup = false;
        StartCoroutine(SetGroupOnEngineStand(group));
    }

    /// <summary>
    /// Shows a group on the engine stand. The group is copied, the model is loaded from Resources
    /// by GroupName and scaled, and each child part is matched to an item by GameObject name to set
    /// its state. Matched items are removed from the caller's groupItem.ItemList, so the caller's
    /// list ends up holding the items no part used. Last, the model is aligned to its pivot and the
    /// culler and LOD are updated.
    /// </summary>
    public IEnumerator SetGroupOnEngineStand(NewGroupItem groupItem)
    {
        if (groupItem == null)
        {
            yield break;
        }

        groupOnEngineStand = new NewGroupItem();
        groupOnEngineStand.GroupName = groupItem.GroupName;
        // A new list, so later changes to groupItem.ItemList, including the removals below, leave
        // the stored group alone.
        groupOnEngineStand.ItemList = new List<NewInventoryItem>(groupItem.ItemList);
        groupOnEngineStand.GroupSize = groupItem.GroupSize;

        // The copy is stored even when the name is empty; in that case the stand has a group but
        // no model.
        if (string.IsNullOrEmpty(groupOnEngineStand.GroupName))
        {
            yield break;
        }

        // GroupName also serves as the Resources path of the model, which is created under
        // EngineStand.
        var go = Instantiate(Resources.Load<GameObject>(groupOnEngineStand.GroupName), EngineStand);
        // Destroys any previous stand model before registering this one.
        SetObjectsOnEngineStand(go);
        go.name = groupOnEngineStand.GroupName;
        // Scale is applied only from a GroupSize of exactly three elements, read as x, y, z.
        if (groupOnEngineStand.GroupSize != null && groupOnEngineStand.GroupSize.Length == 3)
        {
            go.transform.localScale = go.transform.localScale.SetX(groupOnEngineStand.GroupSize[0]);
            go.transform.localScale = go.transform.localScale.SetY(groupOnEngineStand.GroupSize[1]);
            go.transform.localScale = go.transform.localScale.SetZ(groupOnEngineStand.GroupSize[2]);
        }

        // The parts are gathered before the one-frame wait, and the loop below works on this
        // array.
        var chlidrensPS = go.gameObject.GetComponentsInChildren(typeof(PartScript));
        yield return new WaitForEndOfFrame();

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            var name = chlidrenPS.gameObject.name;
            // Index of the first item whose ID equals the part's GameObject name, or -1 when none
            // matches.
            var ind = groupItem.ItemList.IndexOf(groupItem.ItemList.Find((inventoryItem) => { return inventoryItem.ID == name; }));
            // Parts whose item property has SpecialGroup 1 are left alone and use up no item.
            if (GameInventory.Get().GetItemProperty(chlidrenPS.GetIDWithTuned()).SpecialGroup == 1)
            {
                continue;
            }

            // A part with no matching item is unmounted with the normal-mount flag off and moved
            // to layer 16.
            if (ind == -1)
            {
                StartCoroutine(chlidrenPS.UnMountByGroup(/*normalMount: */ false));
                chlidrenPS.SetLayerRecursively(16);
            }
            else
            {
                // A matched part takes the item's tuning, condition, examined flag and quality.
                chlidrenPS.TunePart(groupItem.ItemList[ind].GetNormalID());
                chlidrenPS.SetCondition(groupItem.ItemList[ind].Condition);
                chlidrenPS.SetIsExamined(groupItem.ItemList[ind].IsExamined);
                chlidrenPS.SetQuality(groupItem.ItemList[ind].GetItemQuality());
                // Removing the used item lets two parts with the same name claim two separate
                // items. With only one matching item, the first such part gets it and the second
                // is unmounted.
                groupItem.ItemList.RemoveAt(ind);
            }
        }

        // If there is a pivot child, the model is turned to the pivot's local Y angle, negated
        // when the model's forward differs from the pivot's. The model is then moved so the pivot
        // lands on the stand's origin: a pivot 0.3 above the stand shifts the model 0.3 down.
        var pivot = go.transform.Find("#engineStandPivot");
        if (pivot)
        {
            if (go.transform.forward != pivot.transform.forward)
            {
                go.transform.localEulerAngles = go.transform.localEulerAngles.SetY(-pivot.transform.localEulerAngles.y);
            }
            else
            {
                go.transform.localEulerAngles = go.transform.localEulerAngles.SetY(pivot.transform.localEulerAngles.y);
            }

            go.transform.localPosition = Vector3.zero;
            var pdiff = pivot.position - EngineStand.position;
            go.transform.position -= pdiff;
        }
        else
        {
            Debug.LogWarning("Item must have pivot");
            go.transform.localPosition = Vector3.zero;
        }

        // The culler on EngineStand is initialised for the new model. The next two calls act on
        // whatever object is currently hovered, not on the stand.
        go.transform.parent.GetComponent<PartScriptCuller>().Init();
        ReinitPartScriptCuller();
        SwitchLod(0);
    }

    /// <summary>
    /// Rebuilds the stored group's items from the parts now under EngineStand, skipping unmounted
    /// parts, so the result matches what is still mounted. Each item records its tuned ID as
    /// NormalID and its quality in extraParameters. The item list is replaced on every call, so a
    /// list returned earlier is not updated.
    /// </summary>
    public NewGroupItem GetGroupOnEngineStand()
    {
        if (groupOnEngineStand == null)
        {
            return null;
        }
        
        groupOnEngineStand.ItemList = new List<NewInventoryItem>();
        PartScript[] parts = EngineStand.GetComponentsInChildren<PartScript>();
        foreach (PartScript part in parts)
        {
            if (part.IsUnmounted())
            {
                continue;
            }

            NewInventoryItem invItem = new NewInventoryItem(part.gameObject.name, part.GetCondition(), part.IsExamined());
            invItem.extraParameters.Add("NormalID", part.GetIDWithTuned());
            invItem.extraParameters.Add("Quality", part.GetQuality());
            groupOnEngineStand.ItemList.Add(invItem);
        }
        return groupOnEngineStand;
    }

    /// <summary>
    /// Counts the stand as empty when any of its bookkeeping is missing, or when the model has no
    /// mounted part whose item property has SpecialGroup 0.
    /// </summary>
    public bool EngineStandIsEmpty()
    {
        if (groupOnEngineStand == null)
        {
            return true;
        }

        if (objectsOnEngineStand == null)
        {
            return true;
        }

        if (objectsOnEngineStand.Count == 0)
        {
            return true;
        }

        if (groupOnEngineStand.ItemList == null)
        {
            return true;
        }

        // Only the first registered object is inspected, and SetObjectsOnEngineStand keeps just
        // one.
        var parts = objectsOnEngineStand[0].GetComponentsInChildren<PartScript>();
        if (parts == null)
        {
            return true;
        }

        var validObjectsOnEngineStand = parts.ToList().Where((x) => { return !x.IsUnmounted() && GameInventory.Get().GetItemProperty(x.GetID()).SpecialGroup == 0; }).ToList();
        return validObjectsOnEngineStand == null || validObjectsOnEngineStand.Count < 1;
    }

    public float GetEngineStandAngle()
    {
        return EngineStandAngle;
    }

    /// <summary>
    /// Applies the angle at once, with no tween, as the world Z rotation of both the stand and its
    /// parent.
    /// </summary>
    public void SetEngineStandAngle(float newAngle)
    {
        this.EngineStandAngle = newAngle;
        this.EngineStand.parent.eulerAngles = new Vector3(this.EngineStand.parent.eulerAngles.x, this.EngineStand.parent.eulerAngles.y, this.EngineStandAngle);
        this.EngineStand.eulerAngles = new Vector3(this.EngineStand.eulerAngles.x, this.EngineStand.eulerAngles.y, this.EngineStandAngle);
    }

    /// <summary>
    /// Adds val degrees and tweens the parent's rotation to the result over one second. Presses
    /// during a running tween are ignored, so steps don't stack. One wrap keeps the angle in range:
    /// 350 + 30 gives 20 and 10 - 30 gives 340. The wrap is applied only once, so 0 + 800 gives
    /// 440.
    /// </summary>
    public void IncraseEngineStandAngle(float val)
    {
        if (LeanTween.isTweening(this.EngineStand.parent.gameObject))
        {
            return;
        }
        EngineStandAngle += val;

        if (EngineStandAngle < 0f)
        {
            EngineStandAngle += 360f;
        }

        if (EngineStandAngle > 360f)
        {
            EngineStandAngle -= 360f;
        }

        LeanTween.rotate(this.EngineStand.parent.gameObject, new Vector3(0f, 0f, EngineStandAngle), 1.0f).setEase(LeanTweenType.easeInOutSine);
    }

    //battery charger

    public Transform GetBatteryChargerr()
    {
        return BatteryCharger;
    }

    public List<GameObject> GetObjectsOnBatteryCharger()
    {
        if (objectsOnBatteryCharger == null)
        {
            objectsOnBatteryCharger = new List<GameObject>();
        }
        return objectsOnBatteryCharger;
    }

    public void SetObjectsOnBatteryCharger(GameObject go)
    {
        if (objectsOnBatteryCharger == null)
        {
            objectsOnBatteryCharger = new List<GameObject>();
        }
        objectsOnBatteryCharger.Add(go);
    }

    /// <summary>
    /// Turns the charger model back to its empty look, destroys the battery model, hands the
    /// battery item back to Inventory and marks the charger empty.
    /// </summary>
    public void ClearBatteryCharger()
    {
        BatteryChargerActivate(false);
        foreach (var objectOnBatteryCharger in objectsOnBatteryCharger)
        {
            Destroy(objectOnBatteryCharger);
        }
        objectsOnBatteryCharger.Clear();
        Inventory.Get().Add(itemOnBatteryCharger);

        itemOnBatteryCharger = null;
        objectsOnBatteryCharger.Clear();
    }

    /// <summary>
    /// Puts a battery on the charger. The item is stored before the checks, so null leaves the
    /// charger empty, and an item with an empty ID is stored without a model. Instant placement
    /// sets the condition to 1 at once. Otherwise the condition is tweened to 1 over (1 -
    /// condition) × 10 seconds, so 0.4 takes 6 seconds and a full battery 0 seconds. Clicks on the
    /// charger are off until charging ends.
    /// </summary>
    public void SetItemOnBatteryCharger(NewInventoryItem item, bool instant)
    {
        itemOnBatteryCharger = item;
        if (itemOnBatteryCharger == null || string.IsNullOrEmpty(item.ID))
        {
            return;
        }
        BatteryCharger.parent.GetComponent<InteractiveObject>().on = false;
        var go = GameInventory.Get().GetGO(item.ID);
        Get().SetObjectsOnBatteryCharger(go);
        go.transform.SetParent(BatteryCharger);
        BatteryChargerActivate(true);
        if (instant)
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            itemOnBatteryCharger.Condition = 1f;
            BatteryCharger.parent.GetComponent<InteractiveObject>().on = true;
        }
        else
        {
            // The model shows the starting charge before the tween begins.
            objectsOnBatteryCharger[0].GetComponent<PartScript>().SetCondition(itemOnBatteryCharger.Condition);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            float duration = (1 - itemOnBatteryCharger.Condition) * 10f;
            LeanTween.value(BatteryCharger.gameObject, itemOnBatteryCharger.Condition, 1, duration).setOnUpdate(
                (float val) =>
                {
                    // Each step updates both the item and its model, so the displayed charge
                    // follows the stored one.
                    itemOnBatteryCharger.Condition = val;
                    objectsOnBatteryCharger[0].GetComponent<PartScript>().SetCondition(val);
                }
            ).setOnComplete((object x) =>
            {
                BatteryCharger.parent.GetComponent<InteractiveObject>().on = true;
            });
        }
    }

    public void BatteryChargerActivate(bool activate)
    {
        // Switches between the charger's two child models, looking both names up on every call.
        if (activate)
        {
            BatteryCharger.parent.Find("Car_battery_charger_1_no_battery_LOD0").gameObject.SetActive(false);
            BatteryCharger.parent.Find("Car_battery_charger_1_with_battery_LOD0").gameObject.SetActive(true);
        }
        else
        {
            BatteryCharger.parent.Find("Car_battery_charger_1_no_battery_LOD0").gameObject.SetActive(true);
            BatteryCharger.parent.Find("Car_battery_charger_1_with_battery_LOD0").gameObject.SetActive(false);
        }
    }

    public NewInventoryItem GetItemOnBatteryCharger()
    {
        return itemOnBatteryCharger;
    }

    public bool BatteryChargerIsEmpty()
    {
        return itemOnBatteryCharger == null;
    }

    //functions - other
    public GameObject GetIOMouseOverGO()
    {
        return IOMouseOverGO;
    }

    public CarLoader GetLastCarLoader()
    {
        return lastCarLoader;
    }

    public void SetLastCarLoader(CarLoader carloader)
    {
        lastCarLoader = carloader;
    }

    public Slot GetActiveSlot()
    {
        // The Slot component on the hovered object, or null when nothing is hovered.
        return IOMouseOverGO == null ? null : IOMouseOverGO.GetComponent<Slot>();
    }

    //functions - logic
    public static GameScript Get()
    {
        // Searches the scene once and caches the result; returns null when no GameScript exists.
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<GameScript>();
        }

        return m_instance;
    }

    public void ReloadCarsOnScene()
    {
        // Refreshes the car snapshot that FindIOCarLoader searches.
        carOnScene = FindObjectsOfType<CarLoader>();
    }

    //functions
    public carPart GetIOMouseOverCarLoader()
    {
        // Returns the hovered car's part record. When no car is hovered it returns null, even if a
        // part record is still stored.
        if (IOMouseOverCarLoader)
        {
            return IOMouseOverCarPart;
        }

        return null;
    }

    public CarLoader GetIOMouseOverCarLoader2()
    {
        if (IOMouseOverCarLoader)
        {
            return IOMouseOverCarLoader;
        }

        return null;
    }

    /// <summary>
    /// Records the hovered interactive object and sets the hint. The stored state changes only when
    /// go differs from the stored object, but the hint is chosen on every call. Type strings start
    /// with a marker character that Substring(1) strips before car lookups, so "#hood" becomes
    /// "hood". go must not be null.
    /// </summary>
    public void SetIOMouseOver(GameObject go, string type, InteractiveObject io)
    {
        if (IOMouseOverGO != go)
        {
            IOMouseOverType = type;
            IOMouseOverGO = go;
            IOMouseOverIO = io;

            // A TutorialPoint on the newly hovered object shows its window when the hover changes.
            TutorialPoint tp = go.GetComponent<TutorialPoint>();
            if (tp)
            {
                tp.ShowTutorialWindow();
            }

            var tmpCarLoader = FindIOCarLoader(IOMouseOverGO);
            // Moving straight from one car to another hides the first car's items to mount; moving
            // to an object outside any car keeps them shown.
            if (IOMouseOverCarLoader != null && tmpCarLoader != null && IOMouseOverCarLoader != tmpCarLoader)
            {
                IOMouseOverCarLoader.ShowHideItemsToMount(false);
            }
            IOMouseOverCarLoader = tmpCarLoader;
            if (IOMouseOverCarLoader)
            {
                // Part record for the type without its first character.
                IOMouseOverCarPart = IOMouseOverCarLoader.GetPartInfo(type.Substring(1, type.Length - 1));
                // Hovering a car in plain Garage mode switches to GarageDisassemble;
                // SetIOMouseOverNull switches it back.
                if (GameMode.Get().CompareWithCurrentMode(gameMode.Garage))
                {
                    GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
                }
            }
        }

        string currentSceneName = SceneManager.GetActiveScene().name;
        // Opening body panels, doors, windows and mirrors. In Parking, Salon, Shed and Junkyard
        // scenes the hint is only click to use. Elsewhere it depends on whether the part is
        // mounted and on assemble mode. When GameMode is missing, neither mode branch runs and the
        // previous hint stays.
        if (type == "#hood" ||
           type == "#front_end" ||
           type == "#door_front_left" ||
           type == "#door_front_right" ||
           type == "#door_rear_left" ||
           type == "#door_rear_right" ||
           type == "#trunk" ||
           type.Equals("#window_trunk") ||
           type.Equals("#window_door_front_left") ||
           type.Equals("#window_door_front_right") ||
           type.Equals("#mirror_left") ||
           type.Equals("#mirror_right") ||
           type.Equals("#window_door_rear_right") ||
           type.Equals("#window_door_rear_left"))
        {
            if (CurrentSceneType == SceneType.Parking ||
               CurrentSceneType == SceneType.Salon ||
               CurrentSceneType == SceneType.Shed ||
               CurrentSceneType == SceneType.Junkyard)
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.ClickUse);
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() != gameMode.GarageAssemble)
            {
                // Outside assemble mode, a mounted panel offers click and hold-to-remove, and a
                // removed one offers nothing.
                if (IOMouseOverCarPart != null && !IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.ClickUseHoldTakeOff);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.GarageAssemble)
            {
                // In assemble mode only a removed part offers hold-to-mount.
                if (IOMouseOverCarPart != null && IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldMount);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
        }
        else if (type == "#fender_front_left" ||
                type == "#clamshell_front" ||
                type == "#clamshell_rear" ||
                type == "#engine_cover" ||
                type == "#fender_front_right" ||
                type == "#fender_rear_left" ||
                type == "#fender_rear_right" ||
                type == "#bumper_front" ||
                type == "#bumper_rear" ||
                type == "#headlight_left" ||
                type == "#headlight_right" ||
                type == "#taillight_left" ||
                type == "#taillight_right" ||
                type == "#taillight_left_trunk" ||
                type == "#taillight_right_trunk")
        {
            // Fixed body parts such as fenders and lights offer nothing in Parking, Salon, Shed
            // and Junkyard. Outside assemble mode they offer hold-to-remove without checking
            // whether the part is mounted.
            if (CurrentSceneType == SceneType.Parking ||
               CurrentSceneType == SceneType.Salon ||
               CurrentSceneType == SceneType.Shed ||
               CurrentSceneType == SceneType.Junkyard)
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.None);
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() != gameMode.GarageAssemble)
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.HoldTakeOff);
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.GarageAssemble)
            {
                if (IOMouseOverCarPart != null && IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldMount);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
        }
        else if (type == "#seatLeft" || type == "#seatRight")
        {
            //if interior mode

            if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.InteriorAssemble)
            {
                // Seats offer mounting or removal only in the interior modes; in any other mode
                // the hint is to sit down.
                if (IOMouseOverCarPart != null && IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldMount);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.InteriorDisassemble)
            {
                if (IOMouseOverCarPart != null && !IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldTakeOff);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
            else
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.ClickSitDown);
            }
        }
        else if (type == "#bench" ||
                type == "#bench_front" ||
                type == "#steeringWheel")
        {
            // The bench and steering wheel follow the seat rules but offer nothing outside the
            // interior modes.
            if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.InteriorAssemble)
            {
                if (IOMouseOverCarPart != null && IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldMount);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
            else if (GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.InteriorDisassemble)
            {
                if (IOMouseOverCarPart != null && !IOMouseOverCarPart.unmounted)
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.HoldTakeOff);
                }
                else
                {
                    uiManager.SetIODescription(localization.Get(type), UIHelper.None);
                }
            }
            else
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.None);
            }
        }
        else if (type == "#oilbin" ||
                type == "#batteryCharger" ||
                type == "#springClamp" ||
                type == "#enginecrane" ||
                type == "#enginestand" ||
                type == "#interiorDetailingToolkit" ||
                type == "#garageLook" ||
                type == "#welder" ||
                type == "#wheelbalancer" ||
                type == "#tirechanger" ||
                type == "#paintdoor" ||
                type == "#parkingdoor" ||
                type == "#dynodoor" ||
                type == "#pathdoor" ||
                type == "#paintshop" ||
                type == "#batterycharger" ||
                type == "#vendingmachine" ||
                type == "#phone" ||
                type == "#camera" ||
                type == "#computer" ||
                type == "#door_right" ||
                type == "#door_left" ||
                type == "#toolbox" ||
                type == "#repairtable" ||
                type == "#tyrechanger" ||
                type == "#wheelbalancer" ||
                type == "#springPuller" ||
                type == "#exitdoor" ||
                type == "#jukebox" ||
                type == "#MainGate" ||
                type == "#warehouse")
        {
            // Stations and doors offer click to use unless UI mode is active; in UI mode the hint
            // is left unchanged.
            if (GameMode.Get() && GameMode.Get().GetCurrentMode() != gameMode.UI)
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.ClickUse);
            }
        }
        else if (type == "#PGPlace")
        {
            uiManager.SetIODescription(localization.Get(type), UIHelper.HoldToSearch);
        }
        else if (type == "#engine" ||
                type == "#suspension" ||
                type == "#airintake" ||
                type == "#battery" ||
                type == "#fueltank" ||
                type == "#driveshaft" ||
                type == "#exhaust" ||
                type == "#cooling" ||
                type == "#abs" ||
                type == "#brakepump")
        {
            // Car systems that open the examine view offer nothing in Parking, Salon, Shed and
            // Junkyard.
            if (CurrentSceneType == SceneType.Parking ||
               CurrentSceneType == SceneType.Salon ||
               CurrentSceneType == SceneType.Shed ||
               CurrentSceneType == SceneType.Junkyard)
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.None);
            }
            else
            {
                uiManager.SetIODescription(localization.Get(type), UIHelper.ClickWorkOn);
            }
        }
        else if (type == "#customizegarage")
        {
            uiManager.SetIODescription(localization.Get(type), UIHelper.ClickUse);
        }
        else if (type == "#repairbody")
        {
            uiManager.SetIODescription(localization.Get(type), UIHelper.ClickUse);
        }
        else if (type == "#dyno")
        {
            uiManager.SetIODescription(localization.Get(type), UIHelper.RunDyno);
        }
        else if (type == "#lifter")
        {
            if (GameMode.Get() && GameMode.Get().GetCurrentMode() != gameMode.UI)
            {
                // The lifter hint has no name text. A lifter in the Middle state offers lowering;
                // any other state, or a missing CarLifter, offers click to use.
                var carLifter = IOMouseOverGO.transform.parent.GetComponent<CarLifter>();
                if (carLifter == null)
                {
                    uiManager.SetIODescription(string.Empty, UIHelper.ClickUse);
                }
                else
                {
                    if (carLifter.GetCarLifterState() == CarLifterState.Middle)
                    {
                        uiManager.SetIODescription(string.Empty, UIHelper.LowerLifter);
                    }
                    else
                    {
                        uiManager.SetIODescription(string.Empty, UIHelper.ClickUse);
                    }
                }
            }
        }
        else
        {
            // Any other type shows its localized name without an action.
            uiManager.SetIODescription(localization.Get(type), UIHelper.None);
        }
    }

    public void SetCanCountTime(bool b)
    {
        canCountTime = b;
    }

    /// <summary>
    /// Starts the 1.5 second grace period before the hover is cleared. A call while already
    /// counting does nothing, so repeated calls don't restart the timer. The hint text is blanked
    /// at once, but the stored hover stays until Update fires the stop.
    /// </summary>
    public void StartCountTimeToSetIOMouseOverNull()
    {
        if (canCountTime)
        {
            return;
        }

        canCountTime = true;
        timerValue = timerTime;
        uiManager.SetBonusTextDescription(string.Empty);
        uiManager.SetIODescription(string.Empty, UIHelper.None);
    }

    /// <summary>
    /// Ends the countdown and clears the hover. SetIOMouseOverNull runs first and already turns
    /// GarageDisassemble, InteriorDisassemble and InteriorAssemble into Garage. So of the four
    /// modes tested below, only GarageAssemble can still be present, and it becomes
    /// GarageDisassemble.
    /// </summary>
    public void StopCountTimeToSetIOMouseOverNull()
    {
        SetIOMouseOverNull();
        canCountTime = false;
        timerValue = timerTime;

        if (GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.InteriorDisassemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.InteriorAssemble))
        {
            GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
        }
    }

    public void SetCarLoaderOverNull()
    {
        // SetIOMouseOverNull keeps the car loader, so this is the separate step that forgets it.
        IOMouseOverCarLoader = null;
        SetLastCarLoader(null);
    }

    /// <summary>
    /// Clears the hover. Disassemble and interior modes fall back to Garage while GarageAssemble
    /// stays, a hidden car body is shown again and the hint is blanked. The car loader reference is
    /// kept.
    /// </summary>
    public void SetIOMouseOverNull()
    {
        if (GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble))
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }
        else if (GameMode.Get().CompareWithCurrentMode(gameMode.InteriorDisassemble))
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }
        else if (GameMode.Get().CompareWithCurrentMode(gameMode.InteriorAssemble))
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }
        if (IOMouseOverCarLoader && IOMouseOverCarLoader.IsBodyHidden())
        {
            IOMouseOverCarLoader.SwitchBody();
        }
        IOMouseOverType = null;
        IOMouseOverGO = null;
        IOMouseOverIO = null;
        IOMouseOverCarPart = null;
        uiManager.SetBonusTextDescription(string.Empty);
        uiManager.SetIODescription(string.Empty, UIHelper.None);
    }

    /// <summary>
    /// Runs the action for the stored hovered type, with no choosing between each branch's two
    /// actions, 0 or 1. IOMouseOverType must be set. The blocks are mostly separate ifs, so one
    /// type can pass through several: "#hood" with no 0 toggles the panel, and with no 1 reaches
    /// the take-off block.
    /// </summary>
    public void ClickIO(int no)
    {
        var currentType = IOMouseOverType;
        if (currentType.Equals("#hood") ||
           currentType.Equals("#trunk") ||
           currentType.Equals("#window_trunk") ||
           currentType.Equals("#door_front_left") ||
           currentType.Equals("#door_front_right") ||
           currentType.Equals("#door_rear_left") ||
           currentType.Equals("#door_rear_right") ||
           currentType.Equals("#trunk") ||
           currentType.Equals("#window_door_front_left") ||
           currentType.Equals("#window_door_front_right") ||
           currentType.Equals("#mirror_left") ||
           currentType.Equals("#mirror_right") ||
           currentType.Equals("#window_door_rear_right") ||
           currentType.Equals("#window_door_rear_left"))
        {
            if (no == 0)
            {
                // Doors, windows and mirrors can't be toggled while the car is on a lifter; an
                // error sound plays instead.
                if ((currentType.Equals("#door_front_left") ||
                   currentType.Equals("#door_front_right") ||
                   currentType.Equals("#window_trunk") ||
                   currentType.Equals("#door_rear_left") ||
                   currentType.Equals("#door_rear_right") ||
                   currentType.Equals("#window_door_front_left") ||
                   currentType.Equals("#window_door_front_right") ||
                   currentType.Equals("#mirror_left") ||
                   currentType.Equals("#mirror_right") ||
                   currentType.Equals("#window_door_rear_left") ||
                   currentType.Equals("#window_door_rear_right")) &&
                   IOMouseOverCarLoader.IsCarOnLifter())
                {
                    SoundManager.Get().PlaySFX("Error");
                }
                else
                {
                    // Opens or closes the part named by the type without its first character.
                    IOMouseOverCarLoader.SwitchCarPart(currentType.Substring(1, currentType.Length - 1));
                }
            }
        }

        if (currentType == "#seatLeft" ||
           currentType == "#seatRight" ||
           currentType == "#benchFront")
        {
            // In the garage modes, seats and the front bench are for sitting: click 0 enters
            // through SitInside, and the return below keeps the hold action from reaching the
            // take-off block.
            if (GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble) ||
               GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble))
            {
                if (currentType == "#seatLeft")
                {
                    if (no == 0)
                    {
                        if (IOMouseOverCarLoader)
                        {
                            StartCoroutine(SitInside(IOMouseOverCarLoader, true, gameMode.Interior));
                        }
                    }
                }
                else if (currentType == "#seatRight")
                {
                    if (no == 0)
                    {
                        if (IOMouseOverCarLoader)
                        {
                            StartCoroutine(SitInside(IOMouseOverCarLoader, false, gameMode.Interior));
                        }
                    }
                }
                else if (currentType == "#benchFront")
                {
                    if (no == 0)
                    {
                        if (IOMouseOverCarLoader)
                        {
                            StartCoroutine(SitInside(IOMouseOverCarLoader, true, gameMode.Interior));
                        }
                    }
                }
                // Returns for any value of no in these modes.
                return;
            }
        }

        // Body and interior parts that can be mounted or removed by holding.
        if (currentType == "#hood" ||
           currentType == "#front_end" ||
           currentType == "#door_front_left" ||
           currentType == "#door_front_right" ||
           currentType == "#door_rear_left" ||
           currentType == "#door_rear_right" ||
           currentType == "#trunk" ||
           currentType == "#fender_front_left" ||
           currentType == "#engine_cover" ||
           currentType == "#fender_front_right" ||
           currentType == "#fender_rear_left" ||
           currentType == "#fender_rear_right" ||
           currentType == "#bumper_front" ||
           currentType == "#bumper_rear" ||
           currentType == "#headlight_left" ||
           currentType == "#headlight_right" ||
           currentType == "#taillight_left" ||
           currentType == "#taillight_right" ||
           currentType == "#seatLeft" ||
           currentType == "#seatRight" ||
           currentType == "#taillight_left_trunk" ||
           currentType == "#taillight_right_trunk" ||
           currentType == "#clamshell_rear" ||
           currentType == "#clamshell_front" ||
           currentType == "#license_plate_rear" ||
           currentType == "#license_plate_front" ||
           currentType.Equals("#steeringWheel") ||
           currentType.Contains("window") ||
           currentType.Contains("mirror") ||
           currentType.Equals("#bench") ||
           currentType.Equals("#benchFront") ||
           currentType.Equals("#bench_front"))
        {
            if (no == 1)
            {
                // Nothing happens when the game manager blocks either mounting or unmounting.
                if (!GameManager.CanMount || !GameManager.CanUnmount)
                {
                    return;
                }
                // In the assemble modes the hold opens the parts chooser for this slot instead of
                // removing anything.
                if (GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble) ||
                   GameMode.Get().CompareWithCurrentMode(gameMode.InteriorAssemble))
                {
                    //tylko jezeli to ten sam
                    //dla seats podstawic type "seat"
                    //dla license_plate podstawic type "LicensePlate"
                    //steeringWheel - type "steering_wheel"
                    PrepareToMount();
                }
                else if (currentType.Equals("#bench") ||
                        currentType.Equals("#benchFront") ||
                        currentType.Equals("#steeringWheel") ||
                        currentType == "#seatLeft" ||
                        currentType == "#seatRight")
                {
                    // Interior parts are removed only in InteriorDisassemble; in other modes the
                    // hold does nothing for them.
                    if (GameMode.Get().CompareWithCurrentMode(gameMode.InteriorDisassemble))
                    {
                        IOMouseOverCarLoader.TakeOffCarPart(currentType.Substring(1, currentType.Length - 1));
                        SoundManager.Get().PlaySFX("PartTakeOff");
                    }
                }
                else
                {
                    // Other body parts come off directly.
                    IOMouseOverCarLoader.TakeOffCarPart(currentType.Substring(1, currentType.Length - 1));
                    SoundManager.Get().PlaySFX("PartTakeOff");
                }
            }
        }

        if (currentType.Equals("#phone"))
        {
            // UI mode is set before the menu opens.
            GameMode.Get().SetCurrentMode(gameMode.UI);
            uiManager.Show("MenuOrders");
        }

        if (currentType.Equals("#repairtable"))
        {
            StartCoroutine(EnterToRepairTable());
        }

        if (currentType.Equals("#MainGate"))
        {
            uiManager.Show("Map");
        }

        if (currentType.Equals("#door_parking"))
        {
            uiManager.Show("ParkingMenu");
        }

        if (currentType.Equals("#PGPlace"))
        {
            // Only the hold action opens the exchange.
            if (no == 1)
            {
                Debug.Log("Start exchange items");
                GameMode.Get().SetCurrentMode(gameMode.UI);
                uiManager.Show("ItemsExchange");
            }
        }

        //examine
        if (currentType == "#engine" ||
           currentType == "#suspension" ||
           currentType == "#exhaust" ||
           currentType == "#cooling" ||
           currentType == "#airintake" ||
           currentType == "#fueltank" ||
           currentType == "#battery" ||
           currentType == "#abs" ||
           currentType == "#driveshaft" ||
           currentType == "#brakepump")
        {
            // A click on a car system opens its examine view. Part scripts are enabled,
            // UnmountGroup is computed and the camera switches to part select around the hovered
            // transform. The car body and interior are hidden per the x-ray setting, and the
            // culler manager pauses this car while culling the others.
            if (no == 0)
            {
                if (!GameManager.CanMount || !GameManager.CanUnmount)
                {
                    return;
                }
                SetPartScripts(IOMouseOverGO, true);
                // Sets UnmountGroup, which IsPartAccessible reads for the parts shown next.
                WorkOnIO();
                if (IOMouseOverGO)
                {
                    GameMode.Get().SetPartSelectMode(IOMouseOverGO.transform);
                }

                CameraManager.Get().MyOrbitCamera.Init();
                if (IOMouseOverCarLoader)
                {
                    IOMouseOverCarLoader.ShowHideBody(false, GlobalData.XrayBodyHide);
                    IOMouseOverCarLoader.ShowHideInterior(false, GlobalData.XrayBodyHide);
                    Singleton<PartScriptCullerManager>.Instance.PauseOneAndCullOther(IOMouseOverCarLoader);
                }
                // Full detail while working on parts; GarageOnFoot switches back to level 1.
                SwitchLod(0);
            }
        }

        if (currentType == "#lifter")
        {
            // The lifter receives the action index directly.
            if (no == 0)
            {
                IOMouseOverGO.transform.parent.GetComponent<CarLifter>().Action(0);
                uiManager.SetIODescription(string.Empty, UIHelper.None);
            }
            else
            {
                IOMouseOverGO.transform.parent.GetComponent<CarLifter>().Action(1);
                uiManager.SetIODescription(string.Empty, UIHelper.None);
            }
        }

        if (currentType == "#door_right" ||
               currentType == "#door_left")
        {
            if (no == 0)
            {
                // Garage doors respond only to the click action.
                IOMouseOverGO.GetComponent<GarageDoor>().Switch(false);
            }
        }

        if (currentType == "#garageLook")
        {
            uiManager.Show("GarageLookMenu");
        }

        if (currentType == "#pathTest")
        {
            // Starting a path test runs a chain of checks in order, and the first failure shows
            // its message and stops. The checks are: test already complete, no connected car, no
            // car loaded, missing wheels, engine won't start, missing parts (the message names the
            // missing part) and no oil. Only when all pass does an ask window appear, with the
            // start as its accept action.
            if (PathTestManager.Get())
            {
                if (PathTestManager.Get().TestIsComplete())
                {
                    uiManager.ShowInfoWindow("GUI_TestComplete");
                    return;
                }

                if (!PathTestManager.Get().GetConnectedCarLoader())
                {
                    uiManager.ShowInfoWindow("GUI_CarNotConnected");
                    return;
                }

                if (PathTestManager.Get().GetConnectedCarLoader().carToLoad == string.Empty)
                {
                    uiManager.ShowInfoWindow("GUI_CarNotConnected");
                    return;
                }

                if (PathTestManager.Get().GetConnectedCarLoader().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                {
                    uiManager.ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                    return;
                }

                if (PathTestManager.Get().GetConnectedCarLoader().CheckIfCarAbleToDrive() == CheckCarCanDriveState.EngineDontStart)
                {
                    uiManager.ShowInfoWindow("GUI_" + CheckCarCanDriveState.EngineDontStart.ToString());
                    return;
                }

                if (PathTestManager.Get().GetConnectedCarLoader().CheckCarPartsAreMounted() == CheckCarCanDriveState.MissingParts)
                {
                    uiManager.ShowInfoWindow(string.Format(localization.Get("GUI_" + CheckCarCanDriveState.MissingParts), GameInventory.Get().GetItemLocalizeName(PathTestManager.Get().GetConnectedCarLoader().GetMissingPartID())));
                    return;
                }

                if (!PathTestManager.Get().GetConnectedCarLoader().CheckCarHaveOil())
                {
                    uiManager.ShowInfoWindow("GUI_SamochodOlejBrak");
                    return;
                }

                // Runs only if the player accepts the ask window.
                System.Action action = () =>
                {
                    Debug.Log("Player accept start path test");
                    PathTestManager.Get().SitingInCar();
                };
                NewHash tempHash = new NewHash("WindowType", "RunPathTest", "Type", "RunAction", "Action", action);
                uiManager.ShowAskWindow(tempHash);
                // UI mode holds while the ask window is open.
                GameMode.Get().SetCurrentMode(gameMode.UI);
            }
        }
        else if (currentType == "#dyno")
        {
            // Starting the dyno uses the same check chain as the path test, without the completion
            // and oil checks.
            if (DynoManager.Get())
            {
                if (!DynoManager.Get().carLoader)
                {
                    uiManager.ShowInfoWindow("GUI_CarNotConnected");
                    return;
                }

                if (DynoManager.Get().carLoader.carToLoad == string.Empty)
                {
                    uiManager.ShowInfoWindow("GUI_CarNotConnected");
                    return;
                }

                if (DynoManager.Get().carLoader.CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                {
                    uiManager.ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                    return;
                }

                if (DynoManager.Get().carLoader.CheckIfCarAbleToDrive() == CheckCarCanDriveState.EngineDontStart)
                {
                    uiManager.ShowInfoWindow("GUI_" + CheckCarCanDriveState.EngineDontStart.ToString());
                    return;
                }

                if (DynoManager.Get().carLoader.CheckCarPartsAreMounted() == CheckCarCanDriveState.MissingParts)
                {
                    uiManager.ShowInfoWindow(string.Format(localization.Get("GUI_" + CheckCarCanDriveState.MissingParts), GameInventory.Get().GetItemLocalizeName(DynoManager.Get().carLoader.GetMissingPartID())));
                    return;
                }

                System.Action action = () =>
                {
                    Debug.Log("Player accept start path test");
                    DynoManager.Get().RunDyno();
                };
                NewHash tempHash = new NewHash("WindowType", "RunDyno", "Type", "RunAction", "Action", action);
                uiManager.ShowAskWindow(tempHash);
                GameMode.Get().SetCurrentMode(gameMode.UI);
            }
        }
        else if (currentType == "#computer")
        {
            // The shop opens through a fade coroutine that turns the raycast off.
            StartCoroutine(EnterToShop());
        }
        else if (currentType == "#toolbox")
        {
            uiManager.Show("UpgradesMenu");
        }
        else if (currentType == "#warehouse")
        {
            // Without an unlocked warehouse, a locked message shows instead.
            if (Warehouse.amountOfUnlockedWarehouses > 0)
            {
                StartCoroutine(EnterToWarehouse());
            }
            else
            {
                uiManager.ShowInfoWindow("GUI_Locked");
            }
        }
        else if (currentType == "#jukebox")
		{
            // A click skips to the next song, and a hold turns the jukebox on or off.
            if (no == 0)
            {
                ChangeMusic();
            }
            if (no == 1)
            {
                StopRadio();
            }
		}
	}

    /// <summary>
    /// Updates the hovered part, its hint, the part inspector and the bonus text. The previous
    /// part's gamepad mount object is switched off when the hover moves or clears. Hints depend on
    /// the current part mode and have separate console variants. The bonus text tells where an
    /// inaccessible part can be reached from.
    /// </summary>
    public void SetPartMouseOver(PartScript part)
    {
        if (partMouseOver)
        {
            if (part == null || partMouseOver != part)
            {
                partMouseOver.EnableGamepadMountObject(false);
            }
        }
        partMouseOver = part;
        if (part != null)
        {
            if (GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect))
            {
                // The localization key for a part is its ID with a leading "!".
                if (!GameSettings.ConsoleMode)
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickMoveHoldTakeOff);
                else
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickMoveHoldTakeOffConsole);
            }

            if (GameMode.Get().CompareWithCurrentMode(gameMode.PartSelectMount))
            {
                if (!GameSettings.ConsoleMode)
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickMoveHoldMount);
                else
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickMoveHoldMountConsole);
            }

            if (GameMode.Get().CompareWithCurrentMode(gameMode.ExamineCondition))
            {
                if (!GameSettings.ConsoleMode)
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickExamine);
                else
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.ClickExamineConsole);
            }

            if (GameMode.Get().CompareWithCurrentMode(gameMode.PartMount))
            {
                if (!GameSettings.ConsoleMode)
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.HoldTakeOff);
                else
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.BoltsTighten);
            }

            if (GameMode.Get().CompareWithCurrentMode(gameMode.PartUnMount))
            {
                if (!GameSettings.ConsoleMode)
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.HoldTakeOff);
                else
                    uiManager.SetIODescription(localization.Get("!" + part.GetID()), UIHelper.BoltsUnscrew);
            }
        }
        else if (!GameMode.Get().CompareWithCurrentMode(gameMode.Garage))
        {
            // A null part clears the hint, except in Garage mode, where the current hint is kept.
            uiManager.SetIODescription(string.Empty, UIHelper.None);
        }

        // Updated on every call, including with null.
        uiManager.UpdatePartInspector(part);
        if (part != null)
        {
            if (GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect) || GameMode.Get().CompareWithCurrentMode(gameMode.PartSelectMount))
            {
                var g = GameInventory.Get().GetItemProperty(part.GetID()).PartGroup;
                // A part is reachable when its forced group (if set, where -1 means none) or its
                // own group passes IsPartAccessible. For example, part group 2 with UnmountGroup 1
                // and no forced group gives the key "GUI_AccessFrom2".
                if ((part.ForcePartGroup == -1 || !IsPartAccessible(part.ForcePartGroup)) && !IsPartAccessible(part.GetID()))
                {
                    uiManager.SetBonusTextDescription("GUI_AccessFrom" + g);
                }
                else
                {
                    uiManager.SetBonusTextDescription(string.Empty);
                }
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.ExamineCondition))
            {
                var g = GameInventory.Get().GetItemProperty(part.GetID()).ExamineGroup;
                // Examine groups 0, 20 and 40 use the reach test. Any other value names the
                // examine location instead, so 7 gives "GUI_ExamineFrom7".
                if (g == 0 || g == 20 || g == 40)
                {
                    if ((part.ForcePartGroup == -1 || !IsPartAccessible(part.ForcePartGroup)) && !IsPartAccessible(part.GetID()))
                    {
                        uiManager.SetBonusTextDescription("GUI_AccessFrom" + GameInventory.Get().GetItemProperty(part.GetID()).PartGroup);
                    }
                    else
                    {
                        uiManager.SetBonusTextDescription(string.Empty);
                    }
                }
                else
                {
                    uiManager.SetBonusTextDescription("GUI_ExamineFrom" + g);
                }
            }
            else
            {
                uiManager.SetBonusTextDescription(string.Empty);
            }
        }
        else
        {
            uiManager.SetBonusTextDescription(string.Empty);
        }
    }

    //functions - logic
    private CarLoader FindIOCarLoader(GameObject go)
    {
        // Matches by hierarchy root, looking for the car whose GetRoot equals go's root. The last
        // match in carOnScene wins, and null means go belongs to no known car.
        CarLoader temp = null;

        foreach (var car in carOnScene)
        {
            if (car.GetRoot() == go.transform.root.gameObject)
            {
                temp = car;
            }
        }

        return temp;
    }

    /// <summary>
    /// Looks up the part's group and applies the group rules of the overload below.
    /// </summary>
    public bool IsPartAccessible(string id)
    {
        var g = GameInventory.Get().GetItemProperty(id).PartGroup;
        return IsPartAccessible(g);
    }

    /// <summary>
    /// Whether a part group can be worked on under the current UnmountGroup. Group 3 is open under
    /// every UnmountGroup, and UnmountGroup 10 opens all groups. UnmountGroup 1 opens groups 1 and
    /// 3, UnmountGroup 2 opens 1, 2 and 3, and group 0 is closed under both. Every other case needs
    /// an exact match: UnmountGroup -1 opens only -1 and 3, and UnmountGroup 1 rejects group 4 at
    /// the final test.
    /// </summary>
    public bool IsPartAccessible(int partGroup)
    {
        if (partGroup == 3)
        {
            return true;
        }

        if (UnmountGroup == 1)
        {
            if (partGroup == 0)
            {
                return false;
            }
            if (partGroup == 1)
            {
                return true;
            }
            if (partGroup == 2)
            {
                return false;
            }
            if (partGroup == 3)
            {
                return true;
            }
        }

        if (UnmountGroup == 2)
        {
            if (partGroup == 0)
            {
                return false;
            }
            if (partGroup == 1)
            {
                return true;
            }
            if (partGroup == 2)
            {
                return true;
            }
            if (partGroup == 3)
            {
                return true;
            }
        }

        if (UnmountGroup == 10)
        {
            return true;
        }

        if (partGroup != UnmountGroup)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets UnmountGroup for the hovered system from the car's lifter, then widens the camera and
    /// saves the zoom. Without a car the group is 10 and the camera steps are skipped. A raised
    /// lifter gives 2 for every system. Otherwise two rounds of checks run, and the second
    /// overrides the first wherever both match.
    /// </summary>
    private void WorkOnIO()
    {
        if (!IOMouseOverCarLoader)
        {
            UnmountGroup = 10;
            return;
        }

        var state = IOMouseOverCarLoader.GetCarLifterState();
        // Whether the car sits on a lifter, tested separately from the lifter state.
        var t = IOMouseOverCarLoader.IsCarOnLifter();

        if (state == CarLifterState.Up)
        {
            UnmountGroup = 2;
        }
        else
        {
            // First round: the car is on a lifter, or the lifter is in the Middle state.
            if (IOMouseOverType == "#engine" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#airintake" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#battery" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#suspension" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 1;
            }

            if (IOMouseOverType == "#fueltank" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#driveshaft" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#exhaust" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#cooling" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#abs" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#brakepump" && (t || state == CarLifterState.Middle))
            {
                UnmountGroup = 0;
            }

            // Second round: the car is off a lifter, or the lifter is Down. Suspension on a lifter
            // in Middle gets 1 from the first round, and the second doesn't match. On a lifter
            // that is Down, the first round gives 1 but the second resets it to -1, and off a
            // lifter it is -1. Every other system gets the same value in both rounds.
            if (IOMouseOverType == "#engine" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#airintake" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#battery" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#suspension" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#fueltank" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#driveshaft" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#exhaust" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = -1;
            }

            if (IOMouseOverType == "#cooling" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#abs" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }

            if (IOMouseOverType == "#brakepump" && (!t || state == CarLifterState.Down))
            {
                UnmountGroup = 0;
            }
        }
        // Reached only with a car, since the earlier return skips these steps.
        orbitCamera.SetMaxDistance();
        CameraManager.Get().SaveZoom();
    }

    /// <summary>
    /// Shows a hidden body, makes the hovered car the last loader and shows its items to mount.
    /// </summary>
    public void SetGarageAssembleMode()
    {
        if (IOMouseOverCarLoader && IOMouseOverCarLoader.IsBodyHidden())
        {
            Debug.Log("Switch body");
            IOMouseOverCarLoader.SwitchBody();
        }

        if (IOMouseOverCarLoader)
        {
            lastCarLoader = IOMouseOverCarLoader;
            lastCarLoader.ShowHideItemsToMount(true);
        }
    }

    private void SetPartScripts(GameObject go, bool b)
    {
        Component[] chlidrensPS;
        // Collects from the parent so sibling objects' parts switch too; an object with no parent
        // uses its own children.
        if (go.transform.parent != null)
        {
            chlidrensPS = go.transform.parent.gameObject.GetComponentsInChildren<PartScript>();
        }
        else
        {
            chlidrensPS = go.gameObject.GetComponentsInChildren<PartScript>();
        }

        if (chlidrensPS == null)
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            chlidrenPS.SwitchActive(b);
        }
    }

    public void ExamineMode()
    {
        SoundManager.Get().PlaySFX("SwitchMode");
    }

    /// <summary>
    /// Returns from part work to walking in the garage. The first fade is awaited before any state
    /// changes, while the return fade is started but not awaited. The mode becomes
    /// GarageDisassemble if a car is still hovered, otherwise Garage. Culling, LOD 1 and the car's
    /// body and interior are then restored. CanExit and isExitingToGarage guard the whole run.
    /// </summary>
    public IEnumerator GarageOnFoot()
    {
        CanExit = false;
        isExitingToGarage = true;
        SoundManager.Get().PlaySFX("Material");
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().FadeTo(0.2f, 0f, 1f, false, false);
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        
        if (uiManager)
        {
            uiManager.Hide("PartInspector");
        }
        if (IOMouseOverCarLoader)
        {
            GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
        }
        else
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }
        // One frame passes after the mode change before culling and LOD are restored.
        yield return new WaitForEndOfFrame();

        if (ScreenFader.Get())
        {
            ScreenFader.Get().FadeTo(0.2f, 1f, 0f, false, false);
        }
        ReinitPartScriptCuller();
        SwitchLod(1);
        Singleton<PartScriptCullerManager>.Instance.Resume();

        if (IOMouseOverCarLoader)
        {
            IOMouseOverCarLoader.ShowHideBody(true);
        }

        if (IOMouseOverCarLoader)
        {
            IOMouseOverCarLoader.ShowHideInterior(true);
        }
        if (raycast)
        {
            // Resets the raycast's stored previous transform before walking resumes.
            raycast.prevTransform = null;
        }
        isExitingToGarage = false;
        CanExit = true;
    }

    /// <summary>
    /// Does the same mode, inspector and body restore as GarageOnFoot, all at once, without the
    /// fades, culler, LOD or raycast steps.
    /// </summary>
    public void GarageOnFootWithoutFader()
    {
        CanExit = false;
        isExitingToGarage = true;
        SoundManager.Get().PlaySFX("Material");
        
        if (uiManager)
        {
            uiManager.Hide("PartInspector");
        }

        if (IOMouseOverCarLoader)
        {
            GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
        }
        else
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }

        if (IOMouseOverCarLoader)
        {
            IOMouseOverCarLoader.ShowHideBody(true);
        }

        if (IOMouseOverCarLoader)
        {
            IOMouseOverCarLoader.ShowHideInterior(true);
        }
        isExitingToGarage = false;
        CanExit = true;
    }

    /// <summary>
    /// Maps the hovered slot to the item type the chooser filters by. License plates share
    /// "LicensePlate", both seats use "seat" and the steering wheel uses "steering_wheel". Benches
    /// ask the car for their names. Other parts are looked up from the car name and the part
    /// handle, so car "a" with handle "b" asks for "a-b".
    /// </summary>
    private void PrepareToMount()
    {
        var currentType = IOMouseOverType.Substring(1, IOMouseOverType.Length - 1);
        string currentOnGoingType;
        if (currentType.Equals("license_plate_front") || currentType.Equals("license_plate_rear"))
        {
            currentOnGoingType = "LicensePlate";
        }
        else if (currentType.Equals("seatLeft") || currentType.Equals("seatRight"))
        {
            currentOnGoingType = "seat";
        }
        else if (currentType.Equals("bench"))
        {
            currentOnGoingType = IOMouseOverCarLoader.GetBenchName();
        }
        else if (currentType.Equals("benchFront"))
        {
            currentOnGoingType = IOMouseOverCarLoader.GetFrontBenchName();
        }
        else if (currentType.Equals("steeringWheel"))
        {
            currentOnGoingType = "steering_wheel";
        }
        else
        {
            currentOnGoingType = GameInventory.Get().WhatIsMyID(IOMouseOverCarLoader.carToLoad + "-" + IOMouseOverCarLoader.GetPartInfo(currentType).handle.name);
        }
        
        Get().ShowSelectPartMount(currentOnGoingType);
    }

    /// <summary>
    /// Mounts the chosen body item. The selected condition is applied to the car part, body parts
    /// refresh, and the part goes on in the selected color. Then the item GameManager marks as
    /// selected is deleted from Inventory.
    /// </summary>
    private void BodyMount()
    {
        var currentType = IOMouseOverType.Substring(1, IOMouseOverType.Length - 1);
        if (GetSelectedPartToMount() == "999")
        {
            Debug.Log("999 nie wybrano/zly item");
            return;
        }

        IOMouseOverCarLoader.SetCondition(IOMouseOverCarLoader.GetCarPart(currentType), GetSelectedPartConditionToMount());
        IOMouseOverCarLoader.UpdateCarBodyParts();
        Color color = Get().GetSelectedPartToMountColor();
        IOMouseOverCarLoader.PutOnCarPart(currentType, color);
        Inventory.Get().Delete(GameManager.Get().SelectedItemToMount);
    }

    /// <summary>
    /// The choice is cleared before the chooser opens, so a cancelled choice leaves it empty.
    /// </summary>
    public void ShowSelectPartMount(string id)
    {
        selectedPartToMount = string.Empty;
        uiManager.Show("NewChooseItemsMenu",new string[]{id},"item");
    }

    /// <summary>
    /// Called with the chooser's pick. The list content is cleared and the selection stored, and
    /// "999" stops here. In the four garage and interior modes the pick mounts onto the car body;
    /// otherwise it mounts onto the hovered part, if there is one.
    /// </summary>
    public void SelectPartToMount(string id, float condition, Color color, bool isExamined, int quality)
    {
        StartCoroutine(uiManager.cleanElement("NewChooseItemsMenu/SmallItems/Scroll View/Viewport/Content"));

        selectedPartToMount = id;
        selectedPartConditionToMount = condition;
        selectedPartToMountColor = color;
        selectedPartQualityToMount = quality;
        if (selectedPartToMount == "999")
        {
            return;
        }

        if (GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.InteriorDisassemble) ||
           GameMode.Get().CompareWithCurrentMode(gameMode.InteriorAssemble))
        {
            BodyMount();
        }
        else
        {
            if (GetPartMouseOver())
            {
                StartCoroutine(GetPartMouseOver().DoMount());
            }
        }
    }

	public void ChangeMusic()
	{
        Debug.Log("Change Music");
        Jukebox.Get().NextSong();
	}

    public void StopRadio()
	{
        Debug.Log("On or Off radio");
        Jukebox.Get().TurnOffOrOn();
	}

	public IEnumerator SitInside(CarLoader carLoader, bool left, gameMode mode)
    {
        Debug.Log("Sit Inside");
        // Input and the pie menu stay off for the whole move into the seat.
        CanOpenPieMenu = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // In the showroom the orbit camera pauses and the button list is disabled and deselected.
        if (CurrentSceneType == SceneType.Showroom)
        {
            Camera.main.GetComponent<CameraOrbitShowroom>().Pause();
            var buttons = transform.parent.Find("Canvas/ShowroomPanel/Buttons").GetComponent<UIListManager>();
            if (buttons != null)
            {
                buttons.SetEnabled(false);
                buttons.DeselectCurrent();
            }
        }

        // None leaves the current mode as it is.
        if (mode != gameMode.None)
        {
            GameMode.Get().SetCurrentMode(mode);
        }

        if (mode == gameMode.PathTest)
        {
            carLoader.CloseCar();
            uiManager.Show("PathTest");
        }
        
        Vector3 newPos, newRot;
        Vector4 newLimit;

        if (left)
        {
            newPos = carLoader.GetLeftSeatHandle().transform.position;
            // Eye height is 0.9 times the car's seat scale times that seat's height factor; scale
            // 1 and factor 1.1 put the eye 0.99 above the seat handle.
            newPos.y += 0.9f * carLoader.GetSeatScale() * carLoader.GetSeatLeftHeightMod();
            // Yaw is turned 90 degrees from the seat (minus 90 for the right seat), and the seat's
            // roll moves into pitch with its sign flipped, so a seat tilted on Z tilts the view on
            // X.
            newRot = carLoader.GetLeftSeatHandle().transform.eulerAngles + new Vector3(0, 90, 0);
            newRot.x = -newRot.z;
            newRot.z = 0;
            // Pitch and yaw limits handed to the fixed camera.
            newLimit = new Vector4(-40, 35, -45, 45);
            SitInsidePosition.position = newPos;
        }
        else
        {
            newPos = carLoader.GetRightSeatHandle().transform.position;
            newPos.y += 0.9f * carLoader.GetSeatScale() * carLoader.GetSeatRightHeightMod();
            newRot = carLoader.GetRightSeatHandle().transform.eulerAngles + new Vector3(0, -90, 0);
            newRot.x = -newRot.z;
            newRot.z = 0;
            newLimit = new Vector4(-40, 35, -45, 45);
            SitInsidePosition.position = newPos;
        }
        SitInsidePosition.eulerAngles = newRot;
        // The rotation is set before this step, so the 0.2 step back follows the seat's new
        // facing.
        newPos += SitInsidePosition.forward * -0.2f;
        SitInsidePosition.position = newPos;
        // Parenting under SitInsidePosition ties the camera to the seat transform.
        CameraManager.Get().MyFixedCamera.transform.SetParent(SitInsidePosition);
        CameraManager.Get().MyFixedCamera.transform.localPosition = Vector3.zero;
        // Receives the same position, angles and limits set on SitInsidePosition.
        CameraManager.Get().MyFixedCamera.Prepare(newPos, SitInsidePosition.eulerAngles, newLimit);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().FadeTo(0.5f, 1f, 0f, false, true);
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
        CanOpenPieMenu = true;
    }

    /// <summary>
    /// Leaves a seat. Engine audio stops, the screen fades, the camera is reparented, and the mode
    /// goes back to the previous one in the showroom or to Garage elsewhere before the screen fades
    /// back.
    /// </summary>
    public IEnumerator ExitFromInterior()
    {
        CanExit = false;
        Debug.Log("Exit from Interior mode");
        if (EngineStartAudio.Get())
        {
            EngineStartAudio.Get().ClickStopEngine();
        }
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        if (PathTestManager.Get())
        {
            uiManager.Hide("PathTest");
        }
        // Outside a path test the camera goes back under SitInsidePosition's parent. In a path
        // test it goes under this object's parent, and the FPS camera's yaw and pitch are zeroed.
        if (GameMode.Get() && GameMode.Get().GetCurrentMode() != gameMode.PathTest)
        {
            CameraManager.Get().MyFixedCamera.transform.SetParent(SitInsidePosition.parent);
        }
        else
        {
            CameraManager.Get().MyFixedCamera.transform.SetParent(Get().transform.parent);
            Camera.main.gameObject.GetComponent<FPSCamera>().m_Yaw = 0;
            Camera.main.gameObject.GetComponent<FPSCamera>().m_Pitch = 0;
        }
        if (CurrentSceneType == SceneType.Showroom)
        {
            GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
            Camera.main.GetComponent<CameraOrbitShowroom>().Resume();
            var buttons = transform.parent.Find("Canvas/ShowroomPanel/Buttons").GetComponent<UIListManager>();
            // Showroom buttons are re-enabled only in console mode.
            if (buttons != null && GameSettings.ConsoleMode)
            {
                buttons.SetEnabled(true);
                buttons.SelectCurrent();
            }
        }
        else
        {
            GameMode.Get().SetCurrentMode(gameMode.Garage);
        }

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        CanExit = true;
    }

	public void ExitFromShop()
    {
        // Starts ExitFromShop2 on this component.
        StartCoroutine(ExitFromShop2());
    }

    private IEnumerator ExitFromShop2()
	{
        CanExit = false;
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // A short pause after the fade, before the shop is swapped.
        yield return new WaitForSeconds(0.3f);
        uiManager.Hide("Shop");
        uiManager.PrepareShopList(false);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // The raycast that EnterToShop turned off comes back after the fade.
        raycast.enabled = true;
        
        CanExit = true;
	}

    public IEnumerator EnterToShop()
	{
        CanExit = false;
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForSeconds(0.3f);
        uiManager.Show("Shop");
        uiManager.PrepareShopList(true);
        // Hovering is stopped while the shop is open.
        raycast.enabled = false;
        uiManager.Hide("PartInspector");

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        CanExit = true;
    }

    private void ExitFromInventory()
    {
        uiManager.Hide("Inventory");
    }

    private void EnterToInventory()
    {
        uiManager.Show("Inventory");
    }

	public IEnumerator EnterToPaintshop()
	{
        CanExit = false;
        // Input and exit stay off until the paint menu is ready and faded in.
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        GameMode.Get().SetCurrentMode(gameMode.UI);
        GetComponent<CarPaintLogic>().PrepareCarPaint();
        uiManager.Show("CarPaintMenu");
        CameraManager.Get().EnterToPaintshop(0);
        Cursor3D.Get().SetCursorIsEnable(true);
        // The paint type starts as Metallic on entering the car paintshop.
        GetComponent<CarPaintLogic>().GetCarLoader().SetCarPaintType(null, PaintType.Metallic);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

	public IEnumerator EnterToPainshopPart(NewInventoryItem item)
	{
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        CanExit = false;
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        CameraManager.Get().EnterToPaintshop(0);

        var paintLogic = GetComponent<CarPaintLogic>();
        GameMode.Get().SetCurrentMode(gameMode.UI);
        paintLogic.PreparePartPaint(item);
        uiManager.Show("CarPaintMenu");
        Cursor3D.Get().SetCursorIsEnable(true);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
        CanExit = true;
    }

    private void ExitFromPS()
    {
        var paintLogic = GetComponent<CarPaintLogic>();

        // In the showroom the button list is re-enabled before leaving paint mode.
        if (CurrentSceneType == SceneType.Showroom)
        {
            var buttons = transform.parent.Find("Canvas/ShowroomPanel/Buttons").GetComponent<UIListManager>();
            if (buttons != null)
            {
                buttons.SetEnabled(true);
                buttons.SelectCurrent();
            }
        }
        
        // Part painting returns the part item, and car painting restores the car. When neither
        // flag is set, nothing happens.
        if (paintLogic.paint_part)
        {
            paintLogic.ClearPart();
            StartCoroutine(ExitToPainshopPart(paintLogic.itemInPaintshop));
        }
        else if (paintLogic.paint_car)
        {
            StartCoroutine(ExitFromPaintshop());
        }
    }

    public IEnumerator ExitFromPaintshop()
	{
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);

        // Only the garage scene gets the fade, the mode change and the parts restore; elsewhere
        // the menu is only hidden. The camera exit happens in both cases.
        if (SceneManager.GetActiveScene().name == "garage")
        {
            if (ScreenFader.Get())
            {
                ScreenFader.Get().NormalFadeIn();
                while (ScreenFader.Get().IsRunning())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            uiManager.Hide("CarPaintMenu");
            GameMode.Get().SetCurrentMode(gameMode.Garage);
            var paintLogic = GetComponent<CarPaintLogic>();
            // Copies the saved car parts and color from CarPaintLogic back onto the car.
            paintLogic.GetCarLoader()
                    .CopyPartsParameters(paintLogic.GetCopyCarParts(), paintLogic.GetBackupColor());
            if (ScreenFader.Get())
            {
                ScreenFader.Get().NormalFadeOut();
                while (ScreenFader.Get().IsRunning())
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            uiManager.Hide("CarPaintMenu");
        }

        CameraManager.Get().ExitFromPaintshop();
        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    public IEnumerator ExitToPainshopPart(NewInventoryItem item)
	{
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);

        if (SceneManager.GetActiveScene().name == "garage")
        {
            if (ScreenFader.Get())
            {
                ScreenFader.Get().NormalFadeIn();
                while (ScreenFader.Get().IsRunning())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            uiManager.Hide("CarPaintMenu");
            // The painted part returns to Inventory only in the garage scene.
            Inventory.Get().Add(item);
            GameMode.Get().SetCurrentMode(gameMode.Garage);
            if (ScreenFader.Get())
            {
                ScreenFader.Get().NormalFadeOut();
                while (ScreenFader.Get().IsRunning())
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            uiManager.Hide("CarPaintMenu");
        }

        CameraManager.Get().ExitFromPaintshop();
        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    //warehouse
    private IEnumerator EnterToWarehouse()
    {
        // Unlike the other Enter coroutines, this ends with CanExit and input still off and the
        // cursor hidden; ExitFromWarehouse is the code here that turns exit and input back on. No
        // fade out runs here.
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        Cursor3D.Get().ShowCursor(false);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        uiManager.Show("Warehouse");
        // The camera moves to the warehouse after the menu shows.
        CameraManager.Get().EnterToWarehouse();
    }

    private IEnumerator ExitFromWarehouse()
    {
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);

        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        uiManager.Hide("Warehouse");
        GameMode.Get().SetCurrentMode(gameMode.Garage);
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Restores the exit flag and input that were switched off on entry.
        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    //repair table
    private IEnumerator EnterToRepairTable()
	{
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        Debug.Log("EnterToRepairTable");
        // Without any inventory item in the 0.15 to 1 condition range, the table doesn't open.
        // Exit and input are restored here because they were switched off above.
        if (Inventory.Get().GetItemsWithConditionBetween(0.15f, 1f).Count == 0)
        {
            uiManager.ShowInfoWindow(localization.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
            CanExit = true;
            Singleton<InputManager>.Instance.ChangeInput(true, true, true);
            yield break;
        }
        
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        uiManager.Show("RepairTableMenu");
        CameraManager.Get().EnterToRepairTable();
        Cursor3D.Get().SetCursorIsEnable(true);
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    private IEnumerator ExitFromRepairTable()
	{
        CanExit = false;
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Stops the preview and drops the table item before leaving.
        ClearRepairTable();
        uiManager.Hide("RepairTableMenu");
        PlayRepairSound(false);
        GameMode.Get().SetCurrentMode(gameMode.Garage);
        if (ScreenFader.Get())
        {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        
        CanExit = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, true);
    }

    public CarPaintLogic GetCarPaintLogic()
    {
        return GetComponent<CarPaintLogic>();
    }

    /// <summary>
    /// Each frame runs the hover timer, then handles the exit button, the tablet button, photo
    /// capture and the inventory button.
    /// </summary>
    private void Update()
    {
        if (canCountTime)
        {
            // Checked before the decrement, so the stop fires on the first frame after the value
            // drops below zero: roughly 1.5 seconds plus one frame.
            if (timerValue < 0)
            {
                StopCountTimeToSetIOMouseOverNull();
            }
            timerValue -= Time.deltaTime;
        }
        // The exit button is ignored while a transition holds CanExit false, or while the action
        // button is held or was just pressed.
        if (Singleton<InputManager>.Instance.GameplayMechanicExitButtonDown() && CanExit && !Singleton<InputManager>.Instance.GameplayMechanicActionButton() && !Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown())
        {
            // The dyno menu takes the press, and closes only when the dyno allows it.
            if (uiManager.IsActive("MenuDyno"))
            {
                if (DynoManager.Get().canCloseDyno)
                {
                    DynoManager.Get().CloseDyno();
                    uiManager.Hide("MenuDyno");
                }

                return;
            }

            // In the tools view the press only hides an active tool.
            if (GameMode.Get() && GameMode.Get().CompareWithCurrentMode(gameMode.ExamineTools))
            {
                if (ToolsManager.Get().ToolIsActive)
                {
                    ToolsManager.Get().HideTool();
                }
                return;
            }

            // These windows take the press without being closed here.
            if (uiManager.IsActive("MenuBuyOptions") || uiManager.IsActive("Info") || uiManager.IsActive("ErrorInfoWindow"))
            {
                return;
            }

            // With Ask open, the press closes CreateGroupMenu only if it is open too; the ask
            // window itself stays.
            if (uiManager.IsActive("Ask"))
            {
                if (uiManager.IsActive("CreateGroupMenu"))
                {
                    uiManager.Hide("CreateGroupMenu");
                }
            }
            else
            if (uiManager.IsActive("ItemsExchange"))
            {
                // From here on, one window or mode is handled per press: the first one active in
                // this order.
                uiManager.Hide("ItemsExchange");
            }
            else if (uiManager.IsActive("TuneMenu"))
            {
                // The tune menu returns to the mode that was active before it.
                uiManager.Hide("TuneMenu");
                GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
            }
            else if (uiManager.IsActive("GroupPreview"))
            {
                uiManager.Hide("GroupPreview");
            }
            else if (uiManager.IsActive("SortingMenu"))
            {
                uiManager.Hide("SortingMenu");
            }
            else if (uiManager.IsActive("WarehouseChangeWindow"))
            {
                uiManager.Hide("WarehouseChangeWindow");
            }
            else if (uiManager.IsActive("RepairTableMenu"))
            {
                StartCoroutine(ExitFromRepairTable());
            }
            else if (uiManager.IsActive("Shop"))
            {
                ExitFromShop();
            }
            else if (uiManager.IsActive("Warehouse"))
            {
                StartCoroutine(ExitFromWarehouse());
            }
            else if (uiManager.IsActive("UpgradesMenu"))
            {
                uiManager.Hide("UpgradesMenu");
            }
            else if (uiManager.IsActive("ParkingMenu"))
            {
                uiManager.Hide("ParkingMenu");
            }
            else if (uiManager.IsActive("TakenItemsSummary"))
            {
                uiManager.Hide("TakenItemsSummary");
            }
            else if (uiManager.IsActive("ExamineReport"))
            {
                // On console the exit button does not close the examine report.
                if (GameSettings.ConsoleMode) return;

                uiManager.Hide("ExamineReport");
            }
            else if (uiManager.IsActive("CarInfo") && !uiManager.IsActive("CarLocationAskWindow"))
            {
                uiManager.Hide("CarInfo");
            }
            else if (uiManager.IsActive("Inventory"))
            {
                ExitFromInventory();
            }
            else if (uiManager.IsActive("CarPaintMenu"))
            {
                ExitFromPS();
            }
            else if (uiManager.IsActive("TutorialWindow"))
            {
                uiManager.Hide("TutorialWindow");
            }
            else if (uiManager.IsActive("ShowroomSelectCar"))
            {
                uiManager.Hide("ShowroomSelectCar");
            }
            else if (uiManager.IsActive("CarSelectAskWindow"))
            {
                uiManager.Hide("CarSelectAskWindow");
            }
            else if (uiManager.IsActive("Map") && !uiManager.IsActive("CarSelectAskWindow"))
            {
                uiManager.Hide("Map");
            }

            else if (uiManager.IsActive("CreateGroupMenu"))
            {
                uiManager.Hide("CreateGroupMenu");
            }

            else if (uiManager.IsActive("NewChooseItemsMenu"))
            {
                uiManager.Hide("NewChooseItemsMenu");
            }

            else if (GameMode.Get().CompareWithCurrentMode(gameMode.Interior))
            {
                // Interior mode leaves the seat through ExitFromInterior.
                StartCoroutine(ExitFromInterior());
                
            }
            else if (uiManager.IsActive("MenuOrders"))
			{
				uiManager.Hide("MenuOrders");
			}
			else if (uiManager.IsActive("MenuCheckOrder"))
			{
				uiManager.Hide("MenuCheckOrder");
			}
			else if (uiManager.IsActive("RadioStations"))
			{
				uiManager.Hide("RadioStations");
			}
            else if (uiManager.IsActive("GarageLookMenu"))
            {
                uiManager.Hide("GarageLookMenu");
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect))
            {
                // The part modes return to the garage unless a return is already running;
                // PartSelect also hides the unmounted-part previews.
                if (isExitingToGarage)
                {
                    return;
                }
                IOMouseOverIO.ReinitMaterials();
                HideAllUnMounted();
                SetPartScripts(IOMouseOverGO, false);
                StartCoroutine(GarageOnFoot());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.GroupUnMount))
            {
                if (isExitingToGarage)
                {
                    return;
                }

                IOMouseOverIO.ReinitMaterials();
                SetPartScripts(IOMouseOverGO, false);
                StartCoroutine(GarageOnFoot());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.GroupMount))
            {
                if (isExitingToGarage)
                {
                    return;
                }

                IOMouseOverIO.ReinitMaterials();
                SetPartScripts(IOMouseOverGO, false);
                StartCoroutine(GarageOnFoot());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PartSelectMount))
            {
                if (isExitingToGarage)
                {
                    return;
                }

                IOMouseOverIO.ReinitMaterials();
                SetPartScripts(IOMouseOverGO, false);
                StartCoroutine(GarageOnFoot());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PartUnMount))
            {
                // Unmount mode undoes any half-done unmount and steps back to PartSelect.
                CleanUnfinishedUnMount();
                SetPartMouseOver(null);
                GameMode.Get().SetCurrentMode(gameMode.PartSelect);
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.ExamineCondition))
            {
                // Examine returns to PartSelect and refreshes every part's shader.
                GameMode.Get().SetCurrentMode(gameMode.PartSelect);
                Get().UpdateShaderParamsAll();
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PartMount))
            {
                // Mount mode undoes any half-done mount and steps back to PartSelectMount.
                CleanUnfinishedMount();
                GameMode.Get().SetCurrentMode(gameMode.PartSelectMount);
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PathTest))
            {
                // On console the exit button does not leave the path test.
                if (GameSettings.ConsoleMode) return;

                StartCoroutine(PathTestManager.Get().ExitFromCar());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.PhotoMode))
            {
                // Photo mode is turned off while the player returns to the garage.
                StartCoroutine(PhotoMode.Get().DisablePhotoMode());
                StartCoroutine(GarageOnFoot());
            }
            else if (GameMode.Get().CompareWithCurrentMode(gameMode.Benchmark))
            {
                Benchmark.Get().StopBenchmark();
            }
            else if (CurrentSceneType != SceneType.Showroom && !uiManager.IsActive("PauseQuitMenu") &&
                    !uiManager.IsActive("PieMenu") &&
                    !uiManager.IsActive("Shop") &&
                    !uiManager.IsActive("NewChooseItemsMenu") &&
                    !uiManager.IsActive("CreateGroupMenu") &&
                    !uiManager.IsActive("CarPaintMenu") &&
                    !uiManager.IsActive("Inventory") &&
                    !uiManager.IsActive("Warehouse") &&
                    !uiManager.IsActive("MenuOrders") &&
                    !uiManager.IsActive("UpgradesMenu") &&
                    !uiManager.IsActive("ParkingMenu") &&
                    !uiManager.IsActive("TutorialWindow") &&
                    !uiManager.IsActive("ExamineReport") &&
                    !uiManager.IsActive("TakenItemsSummary") &&
                    !uiManager.IsActive("CarLocationAskWindow") &&
                    !uiManager.IsActive("ErrorInfoWindow") &&
                    !uiManager.IsActive("RadioStations") &&
                    !uiManager.IsActive("CarInfo") &&
                    !uiManager.IsActive("Info") &&
                    !uiManager.IsActive("GarageLookMenu") &&
                    !uiManager.IsActive("Ask") &&
                    !uiManager.IsActive("Map") &&
                    !uiManager.IsActive("ItemsExchange") &&
                    !uiManager.IsActive("CaseOpening") &&
                    !uiManager.IsActive("MenuDyno") &&
                    !uiManager.IsActive("ItemsToChoose") &&
                    !GameMode.Get().CompareWithCurrentMode(gameMode.PartUnMount) &&
                    !GameMode.Get().CompareWithCurrentMode(gameMode.PathTest) &&
                    !GameMode.Get().CompareWithCurrentMode(gameMode.PartMount) &&
                    !GameMode.Get().CompareWithCurrentMode(gameMode.ExamineTools))
            {
                // The pause menu opens only outside the showroom and when no listed window or part
                // mode is active; a faded-in screen also blocks it.
                if (ScreenFader.Get() && ScreenFader.Get().IsFadedIn())
                {
                    return;
                }

                // Race tracks, and custom tracks that are race tracks, block the menu while a race
                // loads. Because RaceTrack and DragStrip are taken by this first test, only
                // FunTrack and non-race custom tracks reach the car input shutdown below.
                if (CurrentSceneType == SceneType.RaceTrack
                   || CurrentSceneType == SceneType.DragStrip
                   || (CurrentSceneType == SceneType.CustomTrack
                      && CustomTrackLoader.Get().IsRaceTrack()))
                {
                    RaceTrackBase rt = (RaceTrackBase)TrackManager.Instance;
                    if (rt != null && rt.isLoadingRace)
                    {
                        return;
                    }
                }
                else if (CurrentSceneType == SceneType.RaceTrack ||
                        CurrentSceneType == SceneType.FunTrack ||
                        CurrentSceneType == SceneType.DragStrip ||
                        CurrentSceneType == SceneType.CustomTrack)
                {
                    Singleton<InputManager>.Instance.CarInputEnable(false);
                }
                if (TrackManager.Instance != null)
                {
                    // A restarting track also blocks the menu.
                    if (TrackManager.Instance.IsRestarting())
                    {
                        return;
                    }
                }
                uiManager.Show("PauseQuitMenu");
            }
        }

        // In the garage scene the tablet opens the shop from walking or part-select modes. It
        // needs the tablet upgrade unlocked and no transition or action press in progress.
        if (CurrentSceneType == SceneType.Garage && 
            (Singleton<InputManager>.Instance.GameplayTabletButton() ||
            Singleton<InputManager>.Instance.GameplayMechanicTabletButton()))
        {
            if (GameMode.Get().CompareWithCurrentMode(gameMode.Garage)
               || GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble)
               || GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect)
               || GameMode.Get().CompareWithCurrentMode(gameMode.PartSelectMount)
               || GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble))
            {
                if (!uiManager.IsActive("Shop") && Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_tablet")
                   && CanExit
                   && !Singleton<InputManager>.Instance.GameplayMechanicActionButton()
                   && !Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown()
                    )
                {
                    uiManager.Hide("PartInspector");
                    StartCoroutine(EnterToShop());
                }
            }
        }

        // Photos are taken with the action button, only in photo mode and only when the photo tool
        // allows it.
        if (GameMode.Get().CompareWithCurrentMode(gameMode.PhotoMode) && PhotoMode.Get() != null && PhotoMode.Get().CanTakePhoto() && Singleton<InputManager>.Instance.GameplayActionButtonDown())
        {
            PhotoMode.Get().TakePhoto();
        }

        // The inventory button only opens the inventory, in the listed modes and with none of the
        // listed windows open; closing goes through the exit button.
        if (Singleton<InputManager>.Instance.GameplayInventoryButton() || Singleton<InputManager>.Instance.GameplayMechanicInventoryButton() || Singleton<InputManager>.Instance.UIInventoryButton())
        {
            if (GameMode.Get().CompareWithCurrentMode(gameMode.Garage)
               || GameMode.Get().CompareWithCurrentMode(gameMode.GarageDisassemble)
               || GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect)
               || GameMode.Get().CompareWithCurrentMode(gameMode.UI)
               || GameMode.Get().CompareWithCurrentMode(gameMode.GarageAssemble))
            {
                if (!uiManager.IsActive("Inventory") &&
                   !uiManager.IsActive("Shop") &&
                   !uiManager.IsActive("Warehouse") &&
                   !uiManager.IsActive("PieMenu") &&
                   !uiManager.IsActive("Info") &&
                   !uiManager.IsActive("GarageLookMenu") &&
                   !uiManager.IsActive("PauseQuitMenu") &&
                   !uiManager.IsActive("NewChooseItemsMenu") &&
                   !uiManager.IsActive("CreateGroupMenu") &&
                   !uiManager.IsActive("CarPaintMenu") &&
                   !uiManager.IsActive("MenuOrders") &&
                   !uiManager.IsActive("UpgradesMenu") &&
                   !uiManager.IsActive("ParkingMenu") &&
                   !uiManager.IsActive("TutorialWindow") &&
                   !uiManager.IsActive("ExamineReport") &&
                   !uiManager.IsActive("TakenItemsSummary") &&
                   !uiManager.IsActive("CarLocationAskWindow") &&
                   !uiManager.IsActive("RadioStations") &&
                   !uiManager.IsActive("CarInfo") &&
                   !uiManager.IsActive("Info") &&
                   !uiManager.IsActive("Ask") &&
                   !uiManager.IsActive("ErrorInfoWindow") &&
                   !uiManager.IsActive("Map") &&
                   !uiManager.IsActive("ItemsExchange") &&
                   !uiManager.IsActive("CaseOpening"))
                {
                    EnterToInventory();
                }
            }
        }
    }

    /// <summary>
    /// Enters mount mode for a part and frames its mount points. The box starts 0.1 wide around the
    /// first mount object and grows to enclose the rest, and the orbit camera targets that box.
    /// mountObjects needs at least one entry.
    /// </summary>
    public void SelectToMount(PartScript target, MountObject[] mountObjects)
    {
        selectedPart = target;
        GameMode.Get().SetCurrentMode(gameMode.PartMount);
        Bounds bounds = new Bounds(mountObjects[0].gameObject.transform.position, new Vector3(0.1f, 0.1f, 0.1f));
        for (int x = 1; x < mountObjects.Length; x++)
        {
            bounds.Encapsulate(mountObjects[x].gameObject.transform.position);
        }

        orbitCamera.ChangeTargetToVector(bounds);
    }

    /// <summary>
    /// Does the same as SelectToMount with the same framing, but enters unmount mode.
    /// </summary>
    public void SelectToUnMount(PartScript target, MountObject[] mountObjects)
    {
        selectedPart = target;
        GameMode.Get().SetCurrentMode(gameMode.PartUnMount);
        Bounds bounds = new Bounds(mountObjects[0].gameObject.transform.position, new Vector3(0.1f, 0.1f, 0.1f));
        for (int x = 1; x < mountObjects.Length; x++)
        {
            bounds.Encapsulate(mountObjects[x].gameObject.transform.position);
        }

        orbitCamera.ChangeTargetToVector(bounds);
    }

    private void FocusCameraOn(Transform tr)
    {
        // The sound plays only when the target changes.
        if (UnmountModeCameraTarget != tr)
        {
            SoundManager.Get().PlaySFX("Material");
        }
        UnmountModeCameraTarget = tr;
        orbitCamera.ChangeTarget(UnmountModeCameraTarget);
    }

    public void FocusOnPart(PartScript part)
    {
        if (part)
        {
            FocusCameraOn(part.transform);
        }
    }

    /// <summary>
    /// The part collection used here and in the preview helpers below is every PartScript under the
    /// hovered car's root. When no car is hovered it is every PartScript under the hovered object,
    /// and when nothing is hovered there is none.
    /// </summary>
    public void UpdateShaderParamsAll()
    {
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            chlidrenPS.UpdateShaderParams();
        }
    }

    public void CleanUnfinishedUnMount()
    {
        // Skipped in the Salon scene.
        if (CurrentSceneType == SceneType.Salon)
        {
            return;
        }
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader && IOMouseOverCarLoader.GetRoot())
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            // Every collected part is asked to undo an unmount in progress.
            chlidrenPS.UndoUnMounting();
        }
    }

    /// <summary>
    /// Undoes unfinished mounting on every collected part and on the parts that unmount with it.
    /// Then the group being mounted, if any, goes back to Inventory item by item; groups whose
    /// first item has SpecialGroup 7 or 8 are not returned. The current group id is reset to -1
    /// either way.
    /// </summary>
    public void CleanUnfinishedMount()
    {
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            chlidrenPS.UndoMounting();
            foreach (PartScript chlidrenPs2 in chlidrenPS.GetUnmountWith())
            {
                chlidrenPs2.UndoMounting();
            }
        }

        var groupId = GameManager.Get().CurrentMountedGroupUID;
        if (groupId != -1)
        {
            var group = GroupInventory.Get().GetGroup(groupId);
            if (group != null && group.ItemList != null && group.ItemList.Count > 0 && GameInventory.Get().GetItemProperty(group.ItemList[0].ID).SpecialGroup != 7 && GameInventory.Get().GetItemProperty(group.ItemList[0].ID).SpecialGroup != 8)
            {
                Debug.Log("Grupa wraca do inventory, itemow:" + group.ItemList.Count);
                foreach (var item in group.ItemList)
                {
                    Inventory.Get().Add(item);
                }

                GroupInventory.Get().Delete(group.UId);
            }

            if (GameManager.Get())
            {
                GameManager.Get().CurrentMountedGroupUID = -1;
            }
        }
    }

    /// <summary>
    /// Counts the unmounted parts on layers 26 and 16 whose mount animation has finished, and shows
    /// those allowed to be mounted. A part with no blocker lists is shown when its main object, if
    /// any, has none either. A part with blockers is shown only when every blocker is mounted and
    /// animated: with blocker A mounted it shows, and with A removed it stays hidden. Blockers
    /// listed by name that LookForPart can't find are ignored. The count includes the parts left
    /// hidden.
    /// </summary>
    public int PrepareItemsToMount()
    {
        var temp = 0;
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return 0;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return 0;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
            {
                if (chlidrenPS.IsUnmounted() && chlidrenPS.MountAnimationCompleted())
                {
                    temp++;
                    if (chlidrenPS.unblockOnUnmount.Length == 0 && chlidrenPS.unblockOnUnmountName.Length == 0)
                    {
                        if (chlidrenPS.GetUnmountWithMainObject())
                        {
                            if (chlidrenPS.GetUnmountWithMainObject().unblockOnUnmount.Length == 0 && chlidrenPS.GetUnmountWithMainObject().unblockOnUnmountName.Length == 0)
                            {
                                chlidrenPS.Show();
                            }
                        }
                        else
                        {
                            chlidrenPS.Show();
                        }
                    }

                    var shouldShow = true;
                    foreach (var go in chlidrenPS.unblockOnUnmount)
                    {
                        if (go.IsUnmounted() || !go.MountAnimationCompleted())
                        {
                            shouldShow = false;
                        }
                    }

                    foreach (var go in chlidrenPS.unblockOnUnmountName)
                    {
                        var psTemp = chlidrenPS.LookForPart(go);
                        if (psTemp != null)
                        {
                            if (psTemp.IsUnmounted() || !psTemp.MountAnimationCompleted())
                            {
                                shouldShow = false;
                            }
                        }
                    }

                    if (shouldShow)
                    {
                        if (chlidrenPS.GetUnmountWithMainObject())
                        {
                            if (chlidrenPS.GetUnmountWithMainObject().unblockOnUnmount.Length == 0 && chlidrenPS.GetUnmountWithMainObject().unblockOnUnmountName.Length == 0 && chlidrenPS.MountAnimationCompleted())
                            {
                                chlidrenPS.Show();
                            }
                        }
                        else
                        {
                            chlidrenPS.Show();
                        }
                    }
                }
            }
        }

        return temp;
    }

    public void PrepareItemToMount()
    {
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            // Applies the rules of PrepareItemsToMount to the selected part alone and stops after
            // it; its main object's lists are not checked.
            if (chlidrenPS == selectedPart)
            {
                if (chlidrenPS.unblockOnUnmount.Length == 0 && chlidrenPS.unblockOnUnmountName.Length == 0 && chlidrenPS.MountAnimationCompleted())
                    chlidrenPS.Show();

                var shouldShow = true;
                foreach (var go in chlidrenPS.unblockOnUnmount)
                {
                    if (go.IsUnmounted() || !go.MountAnimationCompleted())
                    {
                        shouldShow = false;
                    }
                }

                foreach (var go in chlidrenPS.unblockOnUnmountName)
                {
                    var psTemp = chlidrenPS.LookForPart(go);
                    if (psTemp != null)
                    {
                        if (psTemp.IsUnmounted() || !psTemp.MountAnimationCompleted())
                        {
                            shouldShow = false;
                        }
                    }
                }

                if (shouldShow)
                    chlidrenPS.Show();
                return;
            }
        }
    }

    /// <summary>
    /// Shows every unmounted part on layers 26 and 16 with no blocker checks and returns how many
    /// there were.
    /// </summary>
    private int PrepareAllItemsToMount()
    {
        var temp = 0;
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return 0;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return 0;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
            {
                if (chlidrenPS.IsUnmounted())
                {
                    temp++;
                    chlidrenPS.Show();
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// For each unmounted interactive object under the hovered car or object, shows group previews
    /// of its unmounted parts on layers 26 and 16.
    /// </summary>
    public void ShowAllUnMountedGroups()
    {
        Component[] chlidrensIO;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensIO = IOMouseOverGO.GetComponentsInChildren<InteractiveObject>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensIO = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<InteractiveObject>();
        }
        else
        {
            return;
        }

        foreach (InteractiveObject chlidrenIO in chlidrensIO)
        {
            if (!chlidrenIO.IsUnmounted())
            {
                continue;
            }

            Component[] chlidrensPS = chlidrenIO.gameObject.GetComponentsInChildren<PartScript>();
            foreach (PartScript chlidrenPS in chlidrensPS)
            {
                if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
                {
                    if (chlidrenPS.IsUnmounted())
                    {
                        chlidrenPS.ShowGroupPreview();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows a preview for each unmounted part on the two layers; skipped in the Salon scene.
    /// </summary>
    public void ShowAllUnMounted()
    {
        if (CurrentSceneType == SceneType.Salon)
        {
            return;
        }

        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return;
            }
        }
        else if (IOMouseOverCarLoader && IOMouseOverCarLoader.GetRoot())
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
            {
                if (chlidrenPS.IsUnmounted())
                {
                    chlidrenPS.ShowPreview();
                }
            }
        }
    }

    /// <summary>
    /// Shows group previews for all unmounted parts on the two layers and returns how many there
    /// were.
    /// </summary>
    private int ShowGroupsPreview()
    {
        var temp = 0;
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return 0;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return 0;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
            {
                if (chlidrenPS.IsUnmounted())
                {
                    temp++;
                    chlidrenPS.ShowGroupPreview();
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Hides the previews of unmounted parts on the two layers and returns how many there were.
    /// </summary>
    public int HideAllUnMounted()
    {
        var temp = 0;
        Component[] chlidrensPS;

        if (!IOMouseOverCarLoader)
        {
            if (IOMouseOverGO)
            {
                chlidrensPS = IOMouseOverGO.GetComponentsInChildren<PartScript>();
            }
            else
            {
                return 0;
            }
        }
        else if (IOMouseOverCarLoader)
        {
            chlidrensPS = IOMouseOverCarLoader.GetRoot().GetComponentsInChildren<PartScript>();
        }
        else
        {
            return 0;
        }

        foreach (PartScript chlidrenPS in chlidrensPS)
        {
            if (chlidrenPS.gameObject.layer == 26 || chlidrenPS.gameObject.layer == 16)
            {
                if (chlidrenPS.IsUnmounted())
                {
                    temp++;
                    chlidrenPS.HidePreview();
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Reinitialises the culler of the hovered car's root, or else of the hovered object's parent
    /// if it has one; with nothing hovered it does nothing.
    /// </summary>
    public void ReinitPartScriptCuller()
    {
        if (IOMouseOverCarLoader)
        {
            IOMouseOverCarLoader.GetRoot().GetComponent<PartScriptCuller>().Reinit();
        }
        else if (IOMouseOverGO && IOMouseOverGO.transform.parent && IOMouseOverGO.transform.parent.GetComponent<PartScriptCuller>())
        {
            IOMouseOverGO.transform.parent.GetComponent<PartScriptCuller>().Reinit();
        }
    }

    /// <summary>
    /// Sets the mount LOD on the same culler ReinitPartScriptCuller uses: 0 when part work begins,
    /// 1 in GarageOnFoot.
    /// </summary>
    public void SwitchLod(int lodLevel)
    {
        if (IOMouseOverCarLoader && IOMouseOverCarLoader.GetRoot())
        {
            IOMouseOverCarLoader.GetRoot().GetComponent<PartScriptCuller>().SetMountsLODLevel(lodLevel);
        }
        else if (IOMouseOverGO && IOMouseOverGO.transform.parent && IOMouseOverGO.transform.parent.GetComponent<PartScriptCuller>())
        {
            IOMouseOverGO.transform.parent.GetComponent<PartScriptCuller>().SetMountsLODLevel(lodLevel);
        }
    }
}
