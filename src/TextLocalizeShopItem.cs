using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a shop item's name in the Text beside it: the item's localized name from GameInventory,
/// or for a license plate the localized text itself ("^GUI_LicensePlate name").
/// </summary>
public class TextLocalizeShopItem : MonoBehaviour
{
	public bool IsLicensePlate;

	private string itemID;

	public void SetText(string id)
	{
		itemID = id;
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
		if (!string.IsNullOrEmpty(itemID))
		{
			GetComponent<Text>().text = IsLicensePlate ? Localization.Instance.Get(itemID) : GameInventory.Get().GetItemLocalizeName(itemID);
		}
	}
}
