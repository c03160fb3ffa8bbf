// Stand-in for the Unity engine (UnityEngine.UI): controls that hold their values and raise their events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor;

		public Color highlightedColor;

	}

	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		public bool interactable = true;

		public Transition transition = Transition.ColorTint;

		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f) };

		public virtual void Select()
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		/// <summary>
		/// The transition does nothing here: Unity tints or swaps the target graphic on enter,
		/// exit, select and deselect.
		/// </summary>
		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Unity's check also asks every parent CanvasGroup for interactable; here only the
		/// button's own flag counts.
		/// </summary>
		private void Press()
		{
			if (IsActive() && interactable)
			{
				onClick.Invoke();
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				Press();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue;

		public float maxValue = 1f;

		public SliderEvent onValueChanged = new SliderEvent();

		private float m_Value;

		// Clamped to minValue..maxValue; a change raises onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == v)
				{
					return;
				}
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		private float m_Value;

		private float m_Size = 0.2f;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp01(value); }
		}

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public string text = string.Empty;

		private bool m_Focused;

		public bool isFocused
		{
			get { return m_Focused; }
		}

		public void ActivateInputField()
		{
			m_Focused = true;
		}

		public void DeactivateInputField()
		{
			m_Focused = false;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		public class DropdownEvent : UnityEvent<int>
		{
		}

		public List<OptionData> options = new List<OptionData>();

		public DropdownEvent onValueChanged = new DropdownEvent();

		private int m_Value;

		// Kept within the options (ignored while there are none); a change raises onValueChanged.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || options.Count == 0)
				{
					return;
				}
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				onValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<OptionData> newOptions)
		{
			options.AddRange(newOptions);
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
		}
	}

	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		public Scrollbar verticalScrollbar;

		// Moves the vertical bar by the wheel; the content itself is not laid out.
		public virtual void OnScroll(PointerEventData data)
		{
			if (IsActive() && verticalScrollbar != null)
			{
				verticalScrollbar.value += data.scrollDelta.y * verticalScrollbar.size;
			}
		}
	}
}
