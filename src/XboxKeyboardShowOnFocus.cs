/*
 * Caches its InputField at Start. Update clears _ignoreNextActivation when Return is released
 * while the field is unfocused.
 */
using UnityEngine;
using UnityEngine.UI;

public class XboxKeyboardShowOnFocus : MonoBehaviour
{
	private void Start()
	{
		this._inputField = base.GetComponent<InputField>();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return) && !this._inputField.isFocused && this._ignoreNextActivation)
		{
			this._ignoreNextActivation = false;
		}
	}

	public void buttonPressed()
	{
		// A non-empty field is cleared, then selected and activated; an already empty one is left
		// unfocused.
		bool flag = this._inputField.text == string.Empty;
		this._inputField.text = string.Empty;
		if (!flag)
		{
			this._inputField.Select();
			this._inputField.ActivateInputField();
		}
	}

	protected InputField _inputField;

	public bool _ignoreNextActivation;
}
