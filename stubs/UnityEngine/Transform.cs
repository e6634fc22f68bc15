// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent/children hierarchy, local and world position, rotation and scale, UI anchors and size.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] private Vector3 m_LocalScale = Vector3.one;
		private Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		protected internal Transform()
		{
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			GameObject go = gameObject;
			if (m_Parent != null) m_Parent.children.Remove(this);
			else go.sceneData?.roots.Remove(go);
			m_Parent = p;
			if (p != null)
			{
				p.children.Add(this);
				if (p.gameObject.sceneData != null) go.MoveToScene(p.gameObject.sceneData);
			}
			else go.sceneData?.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Sync(go);
		}

		// Takes this transform's place (AddComponent<RectTransform> on a GameObject that has a plain Transform).
		internal void ReplaceWith(Transform other)
		{
			other.m_LocalPosition = m_LocalPosition;
			other.m_LocalRotation = m_LocalRotation;
			other.m_LocalScale = m_LocalScale;
			other.m_Parent = m_Parent;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = other;
			other.children.AddRange(children);
			foreach (Transform child in children) child.m_Parent = other;
			children.Clear();
			destroyed = true;
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		internal Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(v) : v;
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((m_Parent != null ? m_Parent.InverseTransformPoint(point) : point) - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int GetSiblingIndex() { return m_Parent != null ? m_Parent.children.IndexOf(this) : gameObject.sceneData?.roots.IndexOf(gameObject) ?? 0; }

		private void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			m_Parent.children.Remove(this);
			m_Parent.children.Insert(Mathf.Clamp(index, 0, m_Parent.children.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		internal string Path() { return m_Parent != null ? m_Parent.Path() + "/" + name : name; }
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

		private RectTransform()
		{
		}

		// The pivot's position relative to the anchors, kept as the local position.
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}
}
