/*
 * Removes scene objects according to GameSettings.gfx_detailLevel, using three Inspector lists
 * marked low, medium and high. Awake starts a coroutine that destroys the lists the level selects
 * and then drops all three references. The editor gizmos show each list's members as colored
 * spheres while the lists are still set.
 */
using System.Collections;
using OrbCreationExtensions;
using UnityEngine;

public class QualitySettingsSceneOptimizer : MonoBehaviour
{
	private void Awake()
	{
		base.StartCoroutine(this.Optimize());
	}

	private IEnumerator Optimize()
	{
		// Level 0 keeps everything, 1 destroys the high list, 2 destroys the low and medium lists,
		// and 3 destroys all three. Any other value destroys nothing but still reaches the
		// clearing step.
		switch (GameSettings.gfx_detailLevel)
		{
			case 0:
				// ALL
				break;

			case 1:
				// Destroy HIGH
				if (this.ObjectsToDestroyHigh != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyHigh.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyHigh[i]);
						// Waits a frame at indices 0, 10, 20 and so on to spread the destruction
						// over frames. A 25-item list waits three times, after items 0, 10 and 20.
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				break;

			case 2:
				// Destroy LOW, MEDIUM
				if (this.ObjectsToDestroyLow != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyLow.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyLow[i]);
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				if (this.ObjectsToDestroyMedium != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyMedium.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyMedium[i]);
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				break;

			case 3:
				// Destroy LOW, MEDIUM, HIGH
				if (this.ObjectsToDestroyLow != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyLow.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyLow[i]);
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				if (this.ObjectsToDestroyMedium != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyMedium.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyMedium[i]);
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				if (this.ObjectsToDestroyHigh != null)
				{
					for (int i = 0; i < this.ObjectsToDestroyHigh.Length; i++)
					{
						UnityEngine.Object.Destroy(this.ObjectsToDestroyHigh[i]);
						if (i % 10 == 0)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
				break;
		}

		// Clearing the references also stops OnDrawGizmosSelected from drawing these lists at
		// runtime.
		this.ObjectsToDestroyHigh = (this.ObjectsToDestroyMedium = (this.ObjectsToDestroyLow = null));
		yield break;
	}

	private void OnDrawGizmosSelected()
	{
		if (this.ShowGizmosLow && this.ObjectsToDestroyLow != null)
		{
			for (int i = 0; i < this.ObjectsToDestroyLow.Length; i++)
			{
				// Unity's == treats destroyed objects as null, so entries that are destroyed or
				// left empty are skipped instead of failing on GetWorldBounds.
				if (!(this.ObjectsToDestroyLow[i] == null))
				{
					// Each sphere has radius 0.1 and sits at the object's world-bounds center: red
					// for low, yellow for medium, green for high.
					Gizmos.color = Color.red;
					Gizmos.DrawSphere(this.ObjectsToDestroyLow[i].GetWorldBounds().center, 0.1f);
				}
			}
		}
		if (this.ShowGizmosMedium && this.ObjectsToDestroyMedium != null)
		{
			for (int j = 0; j < this.ObjectsToDestroyMedium.Length; j++)
			{
				if (!(this.ObjectsToDestroyMedium[j] == null))
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(this.ObjectsToDestroyMedium[j].GetWorldBounds().center, 0.1f);
				}
			}
		}
		if (this.ShowGizmosHigh && this.ObjectsToDestroyHigh != null)
		{
			for (int k = 0; k < this.ObjectsToDestroyHigh.Length; k++)
			{
				if (!(this.ObjectsToDestroyHigh[k] == null))
				{
					Gizmos.color = Color.green;
					Gizmos.DrawSphere(this.ObjectsToDestroyHigh[k].GetWorldBounds().center, 0.1f);
				}
			}
		}
	}

	[Header("Low")]
	[SerializeField]
	private bool ShowGizmosLow;

	[SerializeField]
	private GameObject[] ObjectsToDestroyLow;

	[Header("Medium")]
	[SerializeField]
	private bool ShowGizmosMedium;

	[SerializeField]
	private GameObject[] ObjectsToDestroyMedium;

	[Header("High")]
	[SerializeField]
	private bool ShowGizmosHigh;

	[SerializeField]
	private GameObject[] ObjectsToDestroyHigh;
}
