using UnityEngine;

/// <summary>
/// The oil dipstick, turned with the mouse about its length to read the level.
/// </summary>
public class RotateOilBayonet : RotateObjectByMouse
{
	public RotateOilBayonet()
	{
		axis = Vector3.forward;
	}
}
