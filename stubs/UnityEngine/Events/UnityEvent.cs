// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners called in the order added,
// after the persistent (inspector-wired) calls of serialized data: {"m_PersistentCalls": [{"m_Target": "path", "m_MethodName": "Name"}]},
// the method without parameters of the first component of the target GameObject that has it.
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
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				if (call.m_Target != null)
					foreach (Component c in call.m_Target.GetComponents<Component>())
						if (c.GetType().GetMethod(call.m_MethodName, Type.EmptyTypes) is System.Reflection.MethodInfo m)
						{
							m.Invoke(c, null);
							break;
						}
		}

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
	public class PersistentCall
	{
		public GameObject m_Target;
		public string m_MethodName;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in CallsToInvoke<UnityAction>())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in CallsToInvoke<UnityAction<T0>>())
				call(arg0);
		}
	}
}
