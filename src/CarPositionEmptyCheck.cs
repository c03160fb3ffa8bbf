using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger zone on a car place that counts what stands in it; zero means the place is empty.
/// </summary>
public class CarPositionEmptyCheck : MonoBehaviour
{
	public int objectsInside;

	private readonly HashSet<Collider> collidersInside = new HashSet<Collider>();

	private void FixedUpdate()
	{
		objectsInside -= collidersInside.RemoveWhere(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (collidersInside.Add(other))
		{
			objectsInside++;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (collidersInside.Remove(other))
		{
			objectsInside--;
		}
	}
}
