using UnityEngine;

/// <summary>
/// What the player points at, as GameScript holds it. prevTransform is the object last reported
/// as pointed at; clearing it makes the object count as newly pointed at.
/// </summary>
public class Raycast : MonoBehaviour
{
	[HideInInspector]
	public Transform prevTransform;

	/// <summary>
	/// The item ID of the part or car panel pointed at (for the shopping list), or an empty string.
	/// </summary>
	public string GetRaycastOnItemName()
	{
		GameScript gameScript = GameScript.Get();
		if (!gameScript)
		{
			return string.Empty;
		}
		if (gameScript.GetPartMouseOver())
		{
			return gameScript.GetPartMouseOver().GetIDWithTuned();
		}
		carPart part = gameScript.GetIOMouseOverCarLoader();
		if (part != null && part.handle)
		{
			return gameScript.GetIOMouseOverCarLoader2().carToLoad + "-" + part.GetIDWithTuned();
		}
		return string.Empty;
	}
}
