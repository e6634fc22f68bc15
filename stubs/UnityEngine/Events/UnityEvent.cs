// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
				m_Calls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			m_Calls.RemoveAll(c => c.Equals(call));
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		// A copy is taken first: listeners added while invoking run from the next Invoke on.
		// Listeners whose target is a destroyed Unity object are skipped, as in Unity.
		protected IEnumerable<T> CallsToInvoke<T>() where T : Delegate
		{
			foreach (Delegate call in m_Calls.ToArray())
			{
				Object target = call.Target as Object;
				if (!ReferenceEquals(target, null) && target == null)
					continue;
				yield return (T)call;
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (UnityAction call in CallsToInvoke<UnityAction>())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in CallsToInvoke<UnityAction<T0>>())
				call(arg0);
		}
	}
}
