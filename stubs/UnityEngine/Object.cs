// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour (Unity engine): the object hierarchy, components, messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool destroyed;
		internal bool dying;

		public string name
		{
			get { return this is Component c ? (c.gameObject != null ? c.gameObject.name : null) : m_Name; }
			set { if (this is Component c) c.gameObject.name = value; else m_Name = value; }
		}

		// Like Unity, a destroyed object compares equal to null.
		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return Clone(original, parent, instantiateInWorldSpace); }

		// Removed at the end of the frame, like Unity.
		public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			Transform root = go.transform;
			while (root.parent != null) root = root.parent;
			root.gameObject.MoveToScene(SceneManager.dontDestroyOnLoad);
		}

		// Objects of active GameObjects, in creation order.
		public static T FindObjectOfType<T>() where T : Object { var all = Engine.FindAll<T>(); return all.Count > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>().ToArray(); }

		// Instantiate: clones the GameObject tree and its components' serialized fields, references into the tree point to the clones.
		private static T Clone<T>(T original, Transform parent, bool worldSpace) where T : Object
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			Engine.suspendMessages++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map, pairs);
				foreach (var p in pairs) SerializedFields.Copy(p.Key, p.Value, map);
				Transform st = source.transform, ct = clone.transform;
				ct.SetParent(parent, false);
				if (parent == null || worldSpace) { ct.position = st.position; ct.rotation = st.rotation; }
				clone.name = source.name + "(Clone)";
			}
			finally { Engine.suspendMessages--; }
			Engine.Sync(clone);
			return original is GameObject ? (T)(Object)clone : (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			go.layer = source.layer;
			go.SetActiveRaw(source.activeSelf);
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component cc = go.AddComponentInternal(c.GetType(), false, false);
				if (c is Behaviour b) ((Behaviour)cc).SetEnabledRaw(b.enabled);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal SceneData sceneData;
		internal readonly bool isAsset;
		private bool m_Active = true;

		public int layer { get; set; }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.assetMode > 0;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (isAsset) return;
			sceneData = SceneManager.Current;
			sceneData.roots.Add(this);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.Sync(this);
		}

		internal void SetActiveRaw(bool value) { m_Active = value; }

		// Awake runs at once when the object is active (after the builder when a scene builder makes it).
		public T AddComponent<T>() where T : Component { return (T)AddComponentInternal(typeof(T), Engine.FillsNew(this), true); }

		internal Component AddComponentInternal(Type type, bool fill, bool sync)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(m_Transform)) return m_Transform;
				var rt = (Transform)Activator.CreateInstance(type, true);
				m_Transform.ReplaceWith(rt);
				rt.m_GameObject = this;
				components[0] = m_Transform = rt;
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponentInternal(req.m_Type0, fill, false);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && !isAsset) Engine.behaviours.Add(mb);
			if (fill) SerializedFields.Fill(c);
			if (sync) Engine.Sync(this);
			return c;
		}

		private void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
		}

		internal void MoveToScene(SceneData target)
		{
			if (transform.parent == null && sceneData != null) { sceneData.roots.Remove(this); target.roots.Add(this); }
			sceneData = target;
			foreach (Transform child in transform.children) child.gameObject.MoveToScene(target);
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }
		internal Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var list = new List<T>(); foreach (Component c in components) if (c is T t) list.Add(t); return list.ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		// The object itself is always searched, as in Unity; its children only when active or includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children) Collect(child.gameObject, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// An active GameObject by name, or by a path of names ("Parent/Child") matched at the end of its path.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (!name.Contains('/')) { if (go.name == name) return go; continue; }
				string path = go.transform.Path();
				if (name.StartsWith("/") ? path == name.Substring(1) : path == name || path.EndsWith("/" + name)) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool awoken;
		internal bool live;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.transform; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		// Enabling or disabling sends OnEnable / OnDisable when the GameObject is active.
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Engine.Sync(m_GameObject, this); }
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }

		internal void SetEnabledRaw(bool value) { m_Enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
	}
}
