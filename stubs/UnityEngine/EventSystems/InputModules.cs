// Stand-in for the Unity engine (UnityEngine.EventSystems): the input modules that turn the pointer into events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

		protected EventSystem eventSystem
		{
			get { return EventSystem.current; }
		}

		protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
		{
			foreach (RaycastResult candidate in candidates)
			{
				if (candidate.gameObject != null)
				{
					return candidate;
				}
			}
			return default(RaycastResult);
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		public const int kMouseLeftId = -1;

		public const int kMouseRightId = -2;

		public const int kMouseMiddleId = -3;

		private readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

		private readonly MouseState m_MouseState = new MouseState();

		// True when the data was made by this call.
		protected bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			if (!m_PointerData.TryGetValue(id, out data) && create)
			{
				data = new PointerEventData(eventSystem);
				m_PointerData.Add(id, data);
				return true;
			}
			return false;
		}

		protected void CopyFromTo(PointerEventData from, PointerEventData to)
		{
			to.position = from.position;
			to.delta = from.delta;
			to.scrollDelta = from.scrollDelta;
			to.pointerCurrentRaycast = from.pointerCurrentRaycast;
		}

		protected PointerEventData.FramePressState StateForMouseButton(int buttonId)
		{
			bool pressed = Input.GetMouseButtonDown(buttonId);
			bool released = Input.GetMouseButtonUp(buttonId);
			if (pressed && released)
			{
				return PointerEventData.FramePressState.PressedAndReleased;
			}
			if (pressed)
			{
				return PointerEventData.FramePressState.Pressed;
			}
			return released ? PointerEventData.FramePressState.Released : PointerEventData.FramePressState.NotChanged;
		}

		/// <summary>
		/// The id is ignored and only the left button is filled in; unlike Unity, position and
		/// delta are never set, no raycast is made, right and middle are skipped, and the button
		/// state handed to MouseState is dropped.
		/// </summary>
		protected virtual MouseState GetMousePointerEventData(int id)
		{
			PointerEventData left;
			GetPointerData(kMouseLeftId, out left, true);
			left.Reset();
			left.scrollDelta = Input.mouseScrollDelta;
			left.button = PointerEventData.InputButton.Left;
			m_MouseState.SetButtonState(PointerEventData.InputButton.Left, StateForMouseButton(0), left);
			return m_MouseState;
		}

		protected class MouseState
		{
			public void SetButtonState(PointerEventData.InputButton button, PointerEventData.FramePressState stateForMouseButton, PointerEventData data)
			{
			}
		}
	}

	public class StandaloneInputModule : PointerInputModule
	{
	}
}
