using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A car part that is taken off and put on with its bolts (MountObjects). An unmounted part stays
/// in place but hidden; it is only shown as a preview while the player picks what to mount.
/// The part is found under its car by its path from the car root (the top of its hierarchy).
/// </summary>
public class PartScript : MonoBehaviour
{
	// Item ID of the part; an empty ID is read from the object name.
	public string id;
	public MountObject[] MountObjects = new MountObject[0];
	// Parts that come off and go on together with this one, as one group.
	public PartScript[] unmountWith = new PartScript[0];
	// Parts that are freed when this one is off: they cannot be taken off before it, and it
	// cannot go on before them. Names are searched under the car (see LookForPart).
	public PartScript[] unblockOnUnmount = new PartScript[0];
	public string[] unblockOnUnmountName = new string[0];
	public direction unmountDirection;
	public int ForcePartGroup = -1;
	public bool markImportantPart;
	[HideInInspector]
	public bool IsPainted;
	[HideInInspector]
	public PaintType CurrentPaintType;

	// The oil filler cap and the dipstick are taken by their tool, which puts them back.
	private static readonly Dictionary<string, ExamineType> oilTools = new Dictionary<string, ExamineType> { { "korek_wlewu_1", ExamineType.OilRefill }, { "bagnet_1", ExamineType.OilBayonet } };

	private string tunedID = string.Empty;
	private float condition = 1f;
	private int quality;
	private Color color = Color.white;
	private bool examined;
	private bool unmounted;
	private bool mounting;
	private bool unmounting;
	private bool animating;
	private bool forInventory;
	private bool solidColor;
	private float examineTime;
	private PartScript mainObject;
	private List<PartScript> blockedBy = new List<PartScript>();
	private NewInventoryItem mountedItem;
	private NewGroupItem mountedGroup;

	private void Awake()
	{
		// Parts live on layer 26, the layer the mount previews and the car save scan.
		if (gameObject.layer == 0)
		{
			gameObject.layer = 26;
		}
	}

	private void Start()
	{
		foreach (PartScript part in unmountWith)
		{
			if (part)
			{
				part.mainObject = this;
			}
		}
		foreach (PartScript part in unblockOnUnmount)
		{
			if (part)
			{
				part.AddToBlockedBy(this);
			}
		}
		foreach (string partName in unblockOnUnmountName)
		{
			PartScript part = LookForPart(partName);
			if (part)
			{
				part.AddToBlockedBy(this);
			}
		}
	}

	private void Update()
	{
		if (mounting && MountObjectsFinished())
		{
			FinishMount();
		}
		if (unmounting && MountObjectsFinished())
		{
			StartCoroutine(Unmount(true, true));
		}
		GameScript gameScript = GameScript.Get();
		if (forInventory || !gameScript || gameScript.GetPartMouseOver() != this || !Singleton<InputManager>.Instance)
		{
			return;
		}
		InputManager input = Singleton<InputManager>.Instance;
		// Examining takes one second of holding, shortened by the fast_examine upgrade.
		if (GameMode.Get().CompareWithCurrentMode(gameMode.ExamineCondition) && !unmounted && !examined && input.GameplayMechanicActionButton())
		{
			examineTime += Time.deltaTime * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fast_examine");
			if (examineTime >= 1f)
			{
				examineTime = 0f;
				Examine(true);
			}
		}
		if (!input.GameplayMechanicActionButtonDown())
		{
			return;
		}
		if (!unmounted && !unmounting && GameMode.Get().CompareWithCurrentMode(gameMode.PartSelect))
		{
			StartUnmount();
		}
		else if (unmounted && !mounting && GameMode.Get().CompareWithCurrentMode(gameMode.PartSelectMount))
		{
			gameScript.ShowSelectPartMount(GetID());
		}
	}

	public string GetID()
	{
		if (string.IsNullOrEmpty(id))
		{
			id = GameInventory.Get() ? GameInventory.Get().WhatIsMyID(gameObject.name) : gameObject.name;
		}
		return id;
	}

	public void SetID(string newID)
	{
		id = newID;
	}

	public string GetTunedID()
	{
		return tunedID;
	}

	public string GetIDWithTuned()
	{
		return IsTuned() ? tunedID : GetID();
	}

	public bool IsTuned()
	{
		return !string.IsNullOrEmpty(tunedID);
	}

	/// <summary>
	/// Puts the part with this ID in place: the part's own ID (or object name) makes it stock
	/// again, any other ID an aftermarket part. Returns whether the part is now aftermarket.
	/// </summary>
	public bool TunePart(string newID)
	{
		tunedID = (string.IsNullOrEmpty(newID) || newID == GetID() || newID == gameObject.name) ? string.Empty : newID;
		return IsTuned();
	}

	public float GetCondition()
	{
		return condition;
	}

	public void SetCondition(float newCondition)
	{
		SetConditionNormal(newCondition);
		UpdateShaderParams();
	}

	/// <summary>
	/// Sets the condition without refreshing the materials.
	/// </summary>
	public void SetConditionNormal(float newCondition)
	{
		condition = Mathf.Clamp01(newCondition);
	}

	public bool IsRepaired(float minCondition)
	{
		return !unmounted && condition >= minCondition;
	}

	public int GetQuality()
	{
		return quality;
	}

	public void SetQuality(int newQuality)
	{
		quality = newQuality;
	}

	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color newColor)
	{
		color = newColor;
		UpdateShaderParams();
	}

	public bool IsExamined()
	{
		return examined;
	}

	/// <summary>
	/// With notifyCarLoader, a car that is showing its conditions shows this part's at once.
	/// </summary>
	public void SetIsExamined(bool isExamined = true, bool notifyCarLoader = false)
	{
		examined = isExamined;
		if (notifyCarLoader)
		{
			CarLoader carLoader = Car();
			if (carLoader && carLoader.ShowConditions)
			{
				SwitchSolidColor(true);
			}
		}
	}

	public void Examine(bool isExamined)
	{
		SetIsExamined(isExamined, true);
	}

	public bool IsUnmounted()
	{
		return unmounted;
	}

	public bool MountAnimationCompleted()
	{
		return !animating;
	}

	public PartScript[] GetUnmountWith()
	{
		return unmountWith;
	}

	/// <summary>
	/// The part this one comes off with, or null.
	/// </summary>
	public PartScript GetUnmountWithMainObject()
	{
		return mainObject;
	}

	public void AddToUnmountWith(PartScript part)
	{
		if (!unmountWith.Contains(part))
		{
			unmountWith = unmountWith.Concat(new PartScript[] { part }).ToArray();
		}
		part.mainObject = this;
	}

	public void AddToBlockedBy(PartScript part)
	{
		if (part != this && !blockedBy.Contains(part))
		{
			blockedBy.Add(part);
		}
	}

	/// <summary>
	/// Finds a part under the same car by object name. "group,name" looks only under an object
	/// called group (an engine, for one).
	/// </summary>
	public PartScript LookForPart(string partName)
	{
		string[] names = partName.Split(',');
		string last = names[names.Length - 1].Trim();
		foreach (PartScript part in transform.root.GetComponentsInChildren<PartScript>(true))
		{
			for (Transform t = part.transform; t && part.name == last; t = t.parent)
			{
				if (names.Length == 1 || t.name == names[0].Trim())
				{
					return part;
				}
			}
		}
		return null;
	}

	public string GetGameObjectPathWithoutRoot()
	{
		string path = name;
		for (Transform t = transform.parent; t != null && t.parent != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	public void SetLayerRecursively(int layer)
	{
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// A part shown outside a car (inventory preview, paintshop) is always whole and visible.
	/// </summary>
	public void SetForInventory(bool b)
	{
		forInventory = b;
		if (b)
		{
			unmounted = false;
			SetVisible(true, true);
		}
	}

	/// <summary>
	/// Lets the mounted part be pointed at (its colliders) while its object is being worked on.
	/// </summary>
	public void SwitchActive(bool b)
	{
		if (!unmounted)
		{
			SetVisible(true, b);
		}
	}

	public void SwitchSolidColor(bool b)
	{
		solidColor = b;
		UpdateShaderParams();
	}

	/// <summary>
	/// Rust follows the condition (1 - condition, as on body panels). In solid-colour mode an
	/// examined part shows its condition colour and an unexamined one grey; otherwise a painted part
	/// shows its paint.
	/// </summary>
	public void UpdateShaderParams()
	{
		foreach (Renderer r in OwnComponents<Renderer>())
		{
			foreach (Material m in r.materials)
			{
				if (m.HasProperty("_RustWeight"))
				{
					m.SetFloat("_RustWeight", 1f - condition);
				}
				if (solidColor)
				{
					m.color = examined ? Helper.ConditionToColor(condition) : Color.grey;
				}
				else if (IsPainted)
				{
					m.color = color;
				}
			}
		}
	}

	public void EnableGamepadMountObject(bool b)
	{
		GamepadMountObject gamepad = GetComponent<GamepadMountObject>();
		if (!gamepad && b && MountObjects.Length > 0)
		{
			gamepad = gameObject.AddComponent<GamepadMountObject>();
		}
		if (gamepad)
		{
			gamepad.enabled = b;
		}
	}

	// Mount previews: an unmounted part is drawn in place; Show also lets it be pointed at.
	public void Show()
	{
		if (unmounted)
		{
			SetVisible(true, true);
		}
	}

	public void ShowPreview()
	{
		if (unmounted)
		{
			SetVisible(true, false);
		}
	}

	public void ShowGroupPreview()
	{
		ShowPreview();
	}

	public void HidePreview()
	{
		if (unmounted && !mounting)
		{
			SetVisible(false, false);
		}
	}

	/// <summary>
	/// Takes the part off as a saved car had it: no animation and no item. With isHidden the parts
	/// that come off with it go too.
	/// </summary>
	public void HideBySavegame(bool isHidden)
	{
		SetMounted(false);
		if (isHidden)
		{
			foreach (PartScript part in unmountWith)
			{
				if (part)
				{
					part.HideBySavegame(true);
				}
			}
		}
	}

	/// <summary>
	/// Takes the part off as part of a group; the caller keeps the items. A normal unmount moves the
	/// part away first, otherwise it goes at once.
	/// </summary>
	public IEnumerator UnMountByGroup(bool normalMount)
	{
		if (unmounted)
		{
			yield break;
		}
		yield return StartCoroutine(Unmount(false, normalMount));
	}

	public void MountByGroup(bool normalMount)
	{
		SetMounted(true);
		if (normalMount)
		{
			StartCoroutine(Move(false));
		}
	}

	/// <summary>
	/// Puts the item picked in the chooser (GameScript's selection, from the inventory or from the
	/// group being mounted) on this unmounted part; its bolts then have to be tightened.
	/// </summary>
	public IEnumerator DoMount()
	{
		if (!unmounted || mounting || !GameManager.CanMount)
		{
			yield break;
		}
		GameScript gameScript = GameScript.Get();
		TunePart(gameScript.GetSelectedPartToMount());
		SetConditionNormal(gameScript.GetSelectedPartConditionToMount());
		SetQuality(gameScript.GetSelectedPartQualityToMount());
		mountedGroup = GroupInventory.Get().GetGroup(GameManager.Get().CurrentMountedGroupUID);
		mountedItem = mountedGroup != null ? mountedGroup.ItemList[0] : GameManager.Get().SelectedItemToMount;
		if (mountedItem != null)
		{
			ApplyItem(mountedItem, false);
			if (mountedGroup == null)
			{
				Inventory.Get().Delete(mountedItem);
			}
			else
			{
				// The other items of the group are the parts that come off with this one, in order.
				for (int i = 0; i < unmountWith.Length && i + 1 < mountedGroup.ItemList.Count; i++)
				{
					unmountWith[i].ApplyItem(mountedGroup.ItemList[i + 1], true);
				}
			}
		}
		RestartMountObjects();
		mounting = true;
		SetVisible(true, true);
		yield return StartCoroutine(Move(false));
		if (MountObjects.Length == 0)
		{
			FinishMount();
			yield break;
		}
		gameScript.SelectToMount(this, MountObjects);
		EnableGamepadMountObject(true);
	}

	/// <summary>
	/// Drops an unfinished mount: the part stays off and a single item goes back to the inventory
	/// (an unfinished group is given back by GameScript).
	/// </summary>
	public void UndoMounting()
	{
		if (!mounting)
		{
			return;
		}
		if (mountedGroup == null && mountedItem != null)
		{
			Inventory.Get().Add(mountedItem);
		}
		mounting = false;
		mountedItem = null;
		mountedGroup = null;
		EnableGamepadMountObject(false);
		SetVisible(false, false);
	}

	/// <summary>
	/// Drops an unfinished unmount: the loosened bolts count as tight again.
	/// </summary>
	public void UndoUnMounting()
	{
		if (!unmounting)
		{
			return;
		}
		unmounting = false;
		RestartMountObjects();
		EnableGamepadMountObject(false);
	}

	/// <summary>
	/// Turns every bolt by itself and takes the part off, or puts it back on, in place. No item
	/// changes hands (an oil cap or dipstick taken for a check and put back).
	/// </summary>
	public IEnumerator ActionAutomatic()
	{
		bool mount = unmounted;
		RestartMountObjects();
		foreach (MountObject mountObject in MountObjects)
		{
			mountObject.SetCanAction(true);
			while (!mountObject.ActionFinish())
			{
				mountObject.Action();
				yield return null;
			}
			mountObject.SetCanAction(false);
		}
		if (mount)
		{
			MountByGroup(true);
		}
		else
		{
			yield return StartCoroutine(Unmount(false, true));
		}
	}

	private void StartUnmount()
	{
		GameScript gameScript = GameScript.Get();
		bool accessible = gameScript.IsPartAccessible(GetID()) || (ForcePartGroup != -1 && gameScript.IsPartAccessible(ForcePartGroup));
		// Parts that block this one have to be off first.
		if (!GameManager.CanUnmount || !accessible || blockedBy.Any(p => p && !p.unmounted))
		{
			return;
		}
		ExamineType oilTool;
		if (oilTools.TryGetValue(GetID(), out oilTool))
		{
			ToolsManager.Get().itemWorkOn = gameObject;
			StartCoroutine(ActionAutomatic());
			ToolsManager.Get().ShowAndUse(oilTool);
			GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
			return;
		}
		unmounting = true;
		if (MountObjects.Length == 0)
		{
			return;
		}
		RestartMountObjects();
		gameScript.SelectToUnMount(this, MountObjects);
		EnableGamepadMountObject(true);
	}

	private void FinishMount()
	{
		SetMounted(true);
		foreach (PartScript part in unmountWith)
		{
			if (part)
			{
				part.SetMounted(true);
			}
		}
		if (mountedGroup != null)
		{
			GroupInventory.Get().Delete(mountedGroup.UId);
			GameManager.Get().CurrentMountedGroupUID = -1;
		}
		mountedItem = null;
		mountedGroup = null;
		if (GameMode.Get() && GameMode.Get().CompareWithCurrentMode(gameMode.PartMount))
		{
			GameMode.Get().SetCurrentMode(gameMode.PartSelectMount);
		}
	}

	/// <summary>
	/// Takes the part and those that come off with it off; with toInventory the part goes to the
	/// inventory, or, with companions, all of them as one group.
	/// </summary>
	private IEnumerator Unmount(bool toInventory, bool animate)
	{
		unmounting = false;
		if (toInventory)
		{
			NewInventoryItem item = ToItem();
			if (unmountWith.Length == 0)
			{
				Inventory.Get().AddWithNotification(item);
			}
			else
			{
				NewGroupItem group = new NewGroupItem();
				group.GroupName = item.ID;
				group.IsNormalGroup = false;
				group.ItemList.Add(item);
				group.ItemList.AddRange(unmountWith.Where(p => p).Select(p => p.ToItem()));
				GroupInventory.Get().Add(group);
			}
			if (GameMode.Get() && GameMode.Get().CompareWithCurrentMode(gameMode.PartUnMount))
			{
				GameMode.Get().SetCurrentMode(gameMode.PartSelect);
			}
		}
		unmounted = true;
		foreach (PartScript part in unmountWith)
		{
			if (part && !part.unmounted)
			{
				part.StartCoroutine(part.Unmount(false, animate));
			}
		}
		if (animate)
		{
			yield return StartCoroutine(Move(true));
		}
		SetMounted(false);
	}

	private NewInventoryItem ToItem()
	{
		NewInventoryItem item = new NewInventoryItem(GetIDWithTuned(), condition, examined);
		item.extraParameters.Add("Quality", quality);
		// A tire or rim carries the size of its wheel; a rim also its ET.
		int group = GameInventory.Get().GetItemProperty(GetID()).SpecialGroup;
		CarLoader car = Car();
		if ((group == 6 || group == 7) && car && Corner() != -1)
		{
			Vector3 size = car.GetWheelSize((WheelType)Corner());
			item.extraParameters.Add("Width", (int)size.x);
			item.extraParameters.Add("Size", (int)size.y);
			item.extraParameters.Add("Profile", (int)size.z);
			if (group == 7)
			{
				item.extraParameters.Add("ET", car.GetET((WheelType)Corner()));
			}
		}
		if (IsPainted)
		{
			item.ItemColor = Inventory.SetColor(color);
			item.extraParameters.Add("IsPainted", true);
			item.extraParameters.Add("PaintType", CurrentPaintType);
		}
		return item;
	}

	private void ApplyItem(NewInventoryItem item, bool withID)
	{
		if (withID)
		{
			TunePart(item.GetNormalID());
			SetConditionNormal(item.Condition);
			SetQuality(item.GetItemQuality());
		}
		examined = item.IsExamined;
		IsPainted = item.IsPainted();
		CurrentPaintType = item.GetPaintType();
		if (IsPainted)
		{
			color = item.GetItemColor();
		}
		// A wheel put on gives the car its size.
		CarLoader car = Car();
		if (car && Corner() != -1 && item.extraParameters.ContainsKey("Size") && item.extraParameters.ContainsKey("Profile"))
		{
			if (item.extraParameters.ContainsKey("ET"))
			{
				car.SetET((WheelType)Corner(), Convert.ToInt32(item.extraParameters.GetFromKey("ET")));
			}
			car.SetWheelSize(Convert.ToInt32(item.extraParameters.GetFromKey("Width")), Convert.ToInt32(item.extraParameters.GetFromKey("Size")), Convert.ToInt32(item.extraParameters.GetFromKey("Profile")), (WheelType)Corner());
		}
	}

	private CarLoader Car()
	{
		return FindObjectsOfType<CarLoader>().FirstOrDefault(c => c.GetRoot() == transform.root.gameObject);
	}

	// The wheel corner (WheelType) the part sits in, under FLSusp, FRSusp, RLSusp or RRSusp; -1
	// for none.
	private int Corner()
	{
		string[] corners = { "FLSusp", "FRSusp", "RLSusp", "RRSusp" };
		for (Transform t = transform.parent; t; t = t.parent)
		{
			if (Array.IndexOf(corners, t.name) != -1)
			{
				return Array.IndexOf(corners, t.name);
			}
		}
		return -1;
	}

	private void SetMounted(bool mounted)
	{
		unmounted = !mounted;
		mounting = false;
		unmounting = false;
		EnableGamepadMountObject(false);
		SetVisible(mounted, mounted);
		UpdateShaderParams();
	}

	// Slides the part 0.3 along its unmountDirection (off) or back into place (on) in half a
	// second; the part always ends in its mounted place.
	private IEnumerator Move(bool off)
	{
		animating = true;
		Vector3[] directions = { Vector3.forward, Vector3.up, Vector3.right, -Vector3.right, -Vector3.forward, -Vector3.up, Vector3.zero };
		Vector3 place = transform.localPosition;
		Vector3 away = place + transform.localRotation * directions[(int)unmountDirection] * 0.3f;
		for (float t = 0f; t < 1f; t += Time.deltaTime * 2f)
		{
			transform.localPosition = off ? Vector3.Lerp(place, away, t) : Vector3.Lerp(away, place, t);
			yield return null;
		}
		transform.localPosition = place;
		animating = false;
	}

	private bool MountObjectsFinished()
	{
		return MountObjects.All(m => !m || m.ActionFinish());
	}

	private void RestartMountObjects()
	{
		foreach (MountObject mountObject in MountObjects)
		{
			mountObject.Restart();
		}
	}

	private void SetVisible(bool rendered, bool pointable)
	{
		foreach (Renderer r in OwnComponents<Renderer>())
		{
			r.enabled = rendered;
		}
		foreach (Collider c in OwnComponents<Collider>())
		{
			c.enabled = pointable;
		}
	}

	// Components of this part, not of the parts nested under it.
	private IEnumerable<T> OwnComponents<T>() where T : Component
	{
		return GetComponentsInChildren<T>(true).Where(c => c.GetComponentInParent<PartScript>() == this);
	}
}
