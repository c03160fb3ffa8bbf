// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, event data and the handler calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system is ignored here; Unity's event data keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}

		public virtual void Reset()
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		public enum FramePressState
		{
			Pressed,
			Released,
			PressedAndReleased,
			NotChanged
		}

		public Vector2 position;

		public Vector2 delta;

		public Vector2 scrollDelta;

		public InputButton button;

		public RaycastResult pointerCurrentRaycast;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

		public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);

		public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);

		public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

		// Calls the handler on each enabled component of an active target that implements T.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			List<T> handlers = new List<T>();
			foreach (Component component in target.GetComponents<Component>())
			{
				if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
				{
					handlers.Add(handler);
				}
			}
			foreach (T handler in handlers)
			{
				functor(handler, eventData);
			}
			return handlers.Count > 0;
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;

		private GameObject m_CurrentSelected;

		// Set by the EventSystem that wakes; made on demand when the scene has none.
		public static EventSystem current
		{
			// Unity gives null here instead of making an event system.
			get
			{
				if (s_Current == null)
				{
					s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				}
				return s_Current;
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		protected virtual void Awake()
		{
			s_Current = this;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>
		/// Unity refuses, with an error, a selection made from inside a select or deselect handler;
		/// this has no such guard, so a handler that selects again recurses into this method.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == m_CurrentSelected)
			{
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
		}

		// Nothing is drawn, so a ray meets nothing.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class EventTrigger : MonoBehaviour, IPointerClickHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;

			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>
		/// Only click is handled: unlike Unity's EventTrigger, which answers every pointer and
		/// selection event, entries with any other eventID are never invoked.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == EventTriggerType.PointerClick)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}
	}

	public enum EventTriggerType
	{
		PointerEnter,
		PointerExit,
		PointerDown,
		PointerUp,
		PointerClick
	}
}
