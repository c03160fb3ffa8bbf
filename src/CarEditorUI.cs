using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car editor's panels: the property panel is emptied and the inspector retitled on Escape.
/// </summary>
public class CarEditorUI : MonoBehaviour
{
	[SerializeField]
	private Text inspectorName;

	/// <summary>
	/// Removes every child of the element at path under this object.
	/// </summary>
	public void CleanUIElement(string path)
	{
		foreach (Transform child in transform.Find(path))
		{
			Destroy(child.gameObject);
		}
	}

	public void ChangeInspectorName(string name)
	{
		inspectorName.text = name;
	}
}
