// Stand-in for the Unity engine (UnityEngine.Events): events that keep their listeners and call them on Invoke.
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// A delegate, not a list: a copied event (Instantiate) then never shares later listeners with its original.
		protected Delegate m_Calls;

		public void RemoveAllListeners()
		{
			m_Calls = null;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_Calls = Delegate.Combine(m_Calls, call); }

		public void Invoke() { ((UnityAction)m_Calls)?.Invoke(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Calls = Delegate.Combine(m_Calls, call); }

		public void Invoke(T0 arg0) { ((UnityAction<T0>)m_Calls)?.Invoke(arg0); }
	}
}
