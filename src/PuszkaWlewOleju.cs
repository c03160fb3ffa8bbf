using UnityEngine;

/// <summary>
/// The oil can at the oil filler: while the action button is held it tips and pours fresh oil into
/// carLoader's engine, pourRate of the sump a second.
/// </summary>
public class PuszkaWlewOleju : MonoBehaviour
{
	[HideInInspector]
	public CarLoader carLoader;
	public float pourRate = 0.2f;
	public float pourAngle = 60f;

	private void Update()
	{
		bool pouring = carLoader && Singleton<InputManager>.Instance.GameplayMechanicActionButton();
		transform.localEulerAngles = transform.localEulerAngles.SetZ(pouring ? pourAngle : 0f);
		if (pouring && carLoader.GetOilLevel() < 1f)
		{
			carLoader.AddOil(pourRate * Time.deltaTime, pourRate * Time.deltaTime);
		}
	}
}
