/*
 * In console mode only, scrolls a child Scrollbar with the right stick each frame unless the Ask
 * or InfoWindow UI is active, and resets the Scrollbar when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class XboxContentScroll : MonoBehaviour
{
	private void Awake()
	{
		if (!GameSettings.ConsoleMode)
			return;

		this._scrollbar = base.GetComponentInChildren<Scrollbar>();
	}

	private void OnEnable()
	{
		if (!GameSettings.ConsoleMode)
		{
			return;
		}
		this._scrollbar.value = this.ValueToResetScrollbar;
	}

	private void Update()
	{
		if (!GameSettings.ConsoleMode)
		{
			return;
		}
		if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("InfoWindow"))
		{
			return;
		}
		// For example, a stick value of 0.5 times Sensitivity 0.1 adds 0.05 per frame.
		float num = Singleton<InputManager>.Instance.GameplayMechanicRightStickY() * Sensitivity;
		this._scrollbar.value += num;
	}

	private Scrollbar _scrollbar;

	[SerializeField]
	private float Sensitivity = 0.1f;

	[SerializeField]
	private float ValueToResetScrollbar = 1f;
}
