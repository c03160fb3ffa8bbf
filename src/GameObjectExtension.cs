using UnityEngine;

public static class GameObjectExtension
{
	/// <summary>
	/// Puts the object and all its children on the named layer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject gameObject, string layerName)
	{
		gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in gameObject.transform)
		{
			child.gameObject.SetLayerRecursively(layerName);
		}
	}
}
