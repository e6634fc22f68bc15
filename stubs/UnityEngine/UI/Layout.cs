// Stand-in for UnityEngine.UI layout components (Unity engine): ScrollRect, CanvasScaler, LayoutGroup, GridLayoutGroup holding state only (no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		private float m_VerticalNormalizedPosition = 1f;

		// 1 is the top of the content, 0 the bottom.
		public float verticalNormalizedPosition
		{
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = value; }
		}

		public virtual void StopMovement()
		{
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
