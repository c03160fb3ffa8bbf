using UnityEngine;

/// <summary>
/// A trigger zone on a car place that counts what stands in it; zero means the place is empty.
/// </summary>
public class CarPositionEmptyCheck : MonoBehaviour
{
	public int objectsInside;

	private void OnTriggerEnter(Collider other)
	{
		objectsInside++;
	}

	private void OnTriggerExit(Collider other)
	{
		objectsInside--;
	}
}
