using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On an InputField: Enter pressed while it has focus raises EnterSubmit with the field's text.
/// </summary>
public class InputFieldEnterSubmit : MonoBehaviour
{
	public InputField.SubmitEvent EnterSubmit = new InputField.SubmitEvent();

	private void Update()
	{
		InputField inputField = GetComponent<InputField>();
		if (inputField.isFocused && Singleton<InputManager>.Instance.UIEnterButtonDown())
		{
			EnterSubmit.Invoke(inputField.text);
		}
	}
}
