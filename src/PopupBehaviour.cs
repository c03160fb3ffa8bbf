using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On popup elements: the game-mode popup stays up, changing its text, until it is deleted.
/// </summary>
public class PopupBehaviour : MonoBehaviour
{
	public void UpdateText(string text)
	{
		transform.Find("Content/Text").GetComponent<Text>().text = text;
	}

	public void DeleteThis()
	{
		Destroy(gameObject);
	}
}
