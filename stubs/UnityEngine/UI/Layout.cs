// Stand-in for UnityEngine.UI layout components (Unity engine): ScrollRect, CanvasScaler, LayoutGroup, GridLayoutGroup holding state only (no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		private Vector2 m_Velocity;
		private float m_VerticalNormalizedPosition = 1f;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		// 1 is the top of the content, 0 the bottom.
		public float verticalNormalizedPosition
		{
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = value; }
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
