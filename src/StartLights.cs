using UnityEngine;

/// <summary>
/// Drag-strip start tree: one light per StartLightType, indexed by its value. Lights stay on until
/// Reset.
/// </summary>
public class StartLights : MonoBehaviour
{
	[SerializeField]
	private GameObject[] lights;

	public void Show(StartLightType type)
	{
		lights[(int)type].SetActive(true);
	}

	public void Reset()
	{
		foreach (GameObject light in lights)
		{
			light.SetActive(false);
		}
	}
}
