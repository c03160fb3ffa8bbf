using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tire changer: puts the rim and tire of a group on the machine and fits them together (mount)
/// or takes them apart, spinning for workTime seconds (none when instant). The machine takes no
/// clicks while it works; GameScript keeps the group and the objects.
/// </summary>
public class TireChangerLogic : MonoBehaviour
{
	public float workTime = 6f;
	public float spinSpeed = 180f;

	public void SetGroupOnTireChanger(NewGroupItem groupItem, bool instant, bool mount)
	{
		GameScript.Get().SetGroupOnTireChangerIsMounting(mount);
		Transform machine = GameScript.Get().GetTireChanger();
		foreach (GameObject go in PutOn(groupItem, machine))
		{
			GameScript.Get().SetObjectsOnTireChanger(go);
		}
		StartCoroutine(Work(machine, instant ? 0f : workTime, spinSpeed));
	}

	/// <summary>
	/// Objects of the group's items on the machine, placed around the first one.
	/// </summary>
	public static List<GameObject> PutOn(NewGroupItem groupItem, Transform machine)
	{
		List<GameObject> objects = new List<GameObject>();
		string baseID = groupItem.ItemList[0].ID;
		for (int i = 0; i < groupItem.ItemList.Count; i++)
		{
			string id = i == 0 ? string.Empty : groupItem.ItemList[i].ID;
			GameObject go = GameInventory.Get().GetGO(groupItem.ItemList[i].ID);
			go.transform.SetParent(machine, false);
			go.transform.localPosition = CarHelper.GetPositionFor(id, baseID);
			go.transform.localEulerAngles = CarHelper.GetRotationFor(id, baseID);
			objects.Add(go);
		}
		return objects;
	}

	/// <summary>
	/// Spins the machine's load for the given time with the machine's clicks off.
	/// </summary>
	public static IEnumerator Work(Transform machine, float time, float speed)
	{
		InteractiveObject io = machine.parent ? machine.parent.GetComponent<InteractiveObject>() : null;
		if (io)
		{
			io.on = false;
		}
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			machine.Rotate(0f, speed * Time.deltaTime, 0f);
			yield return null;
		}
		if (io)
		{
			io.on = true;
		}
	}
}
