// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour, EventSystem (current = first enabled one) and the input module components.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void OnDisable() { }

		public virtual bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}

	public class EventSystem : UIBehaviour
	{
		// Enabled event systems in the order they were enabled; the first one is current.
		private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

		static EventSystem()
		{
			Engine.Resetting += () => m_EventSystems.Clear();
		}

		public static EventSystem current
		{
			get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			m_EventSystems.Remove(this);
			base.OnDisable();
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
	}

	public class StandaloneInputModule : BaseInputModule
	{
	}
}
