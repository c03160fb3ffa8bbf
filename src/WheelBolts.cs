using System.Linq;
using UnityEngine;

/// <summary>
/// Sits on a wheel handle and gives its rim part the wheel nuts as mount objects, under a child
/// "bolts" placed at the rim's depth.
/// </summary>
public class WheelBolts : MonoBehaviour
{
	public int boltsAmount = 4;
	public float boltsRadius = 0.05f;

	private GameObject bolts;

	public GameObject GetBolts()
	{
		return bolts;
	}

	public void AddBolts()
	{
		ClearBolts();
		bolts = new GameObject("bolts");
		bolts.transform.SetParent(transform, false);
		MountObject[] nuts = new MountObject[boltsAmount];
		for (int i = 0; i < boltsAmount; i++)
		{
			GameObject nut = new GameObject("bolt" + i);
			nut.transform.SetParent(bolts.transform, false);
			float angle = i * Mathf.PI * 2f / boltsAmount;
			nut.transform.localPosition = new Vector3(0f, Mathf.Sin(angle) * boltsRadius, Mathf.Cos(angle) * boltsRadius);
			nuts[i] = nut.AddComponent<MountObject>();
			nuts[i].Restart();
		}
		PartScript rim = GetComponent<PartScript>();
		if (rim)
		{
			rim.MountObjects = nuts;
		}
		RepositionDepth();
	}

	public void ClearBolts()
	{
		PartScript rim = GetComponent<PartScript>();
		if (rim && bolts)
		{
			rim.MountObjects = rim.MountObjects.Where(m => m && !m.transform.IsChildOf(bolts.transform)).ToArray();
		}
		if (bolts)
		{
			bolts.transform.SetParent(null);
			Destroy(bolts);
		}
		bolts = null;
	}

	/// <summary>
	/// Moves the nuts to the depth of the rim (the wheel's first other child), which follows the ET.
	/// </summary>
	public void RepositionDepth()
	{
		Transform rim = transform.Cast<Transform>().FirstOrDefault(t => bolts == null || t != bolts.transform);
		if (bolts && rim)
		{
			bolts.transform.localPosition = bolts.transform.localPosition.SetX(rim.localPosition.x);
		}
	}
}
