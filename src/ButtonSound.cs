/*
 * Holds a button's hover and click sound names. It plays the hover sound on pointer enter only
 * when the same object has an interactable ButtonAction, which reads the click name through
 * GetOnEnterSFXName.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerEnterHandler
{
	[SerializeField]
	private string OnHoverSFXName = "ButtonHover";

	[SerializeField]
	public string OnEnterSFXName = "ButtonClick";

	public string GetOnEnterSFXName()
	{
		return OnEnterSFXName;
	}

	public string GetOnHoverSFXName()
	{
		return OnHoverSFXName;
	}

	public void PlayHoverSound()
	{
		if (!string.IsNullOrEmpty(OnHoverSFXName) && (bool)SoundManager.Get())
		{
			SoundManager.Get().PlaySFX(OnHoverSFXName);
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (!(OnHoverSFXName == string.Empty) && (bool)GetComponent<ButtonAction>() && GetComponent<ButtonAction>().interactable)
		{
			SoundManager.Get().PlaySFX(OnHoverSFXName);
		}
	}
}
