using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the translation of key in the Text beside it, once Localization has loaded a language.
/// </summary>
public class TextLocalize : MonoBehaviour
{
	public string key;

	private void Start()
	{
		StartCoroutine(WaitAndLocalize());
	}

	/// <summary>
	/// Translates at once when a language is loaded; otherwise an active text waits for it and an
	/// inactive one is translated by its Start.
	/// </summary>
	public void SetText(string newKey)
	{
		key = newKey;
		if (Localization.Instance.IsReady)
		{
			Localize();
		}
		else if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitAndLocalize());
		}
	}

	public IEnumerator WaitAndLocalize()
	{
		while (!Localization.Instance.IsReady)
		{
			yield return null;
		}
		Localize();
	}

	private void Localize()
	{
		if (!string.IsNullOrEmpty(key))
		{
			GetComponent<Text>().text = Localization.Instance.Get(key);
		}
	}
}
