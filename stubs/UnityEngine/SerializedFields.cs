// Stand-in for Unity's serialization rules (Unity engine): which fields are serialized, the filling of scene and prefab objects with placeholders, and the field copy of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Serialization
{
	public static class SerializedFields
	{
		private const int MaxDepth = 5;
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		private static readonly List<Type> filling = new List<Type>();

		// Unity's serialized fields of a type: public or [SerializeField], not static, const, readonly or
		// [NonSerialized], of a serializable type; base class fields first.
		public static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var list = new List<FieldInfo>();
				if (type.BaseType != null && type.BaseType != typeof(object) && !IsEngineBase(type.BaseType)) list.AddRange(Fields(type.BaseType));
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (IsSerializable(f.FieldType)) list.Add(f);
				}
				return fieldCache[type] = list.ToArray();
			}
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
			if (t.IsValueType) return !t.IsGenericType && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine");
			return IsPlainClass(t);
		}

		private static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }

		internal static bool IsPlainClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
		}

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// Fills the serialized fields left null the way Unity's serialized data does: strings "", arrays and lists empty,
		// [Serializable] classes new, component and GameObject fields a new child named after the field holding that
		// component (filled the same way), asset fields (Sprite, Material, a ScriptableObject...) a blank instance.
		public static void Fill(object target)
		{
			if (target == null || filling.Count >= MaxDepth) return;
			filling.Add(target.GetType());
			try
			{
				foreach (FieldInfo f in Fields(target.GetType()))
				{
					object v = f.GetValue(target);
					if (v is Object o ? (bool)o : v != null)
					{
						if (IsPlainClass(v.GetType())) Fill(v);
						continue;
					}
					object made = Make(f, target as Component);
					if (made != null) f.SetValue(target, made);
				}
			}
			finally { filling.RemoveAt(filling.Count - 1); }
		}

		private static object Make(FieldInfo f, Component owner)
		{
			Type t = f.FieldType;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (t.IsValueType || t.IsPrimitive) return null;
			if (!typeof(Object).IsAssignableFrom(t))
			{
				object plain = New(t);
				Fill(plain);
				return plain;
			}
			if (t.IsAbstract || f.IsDefined(typeof(HideInInspector), false)) return null;
			// The stand-ins' own references to other components stay unset, as after AddComponent from code.
			if (f.DeclaringType.Assembly == typeof(Object).Assembly && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))) return null;
			return NewObject(t, f.Name, owner, !filling.Contains(t));
		}

		// A new object for a serialized field or a JSON value: a child GameObject (with the component) under the owner, a ScriptableObject or a blank asset.
		internal static Object NewObject(Type t, string name, Component owner, bool fill)
		{
			if (t.IsAbstract) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				var go = new GameObject(name);
				if (owner != null) go.transform.SetParent(owner.transform, false);
				return t == typeof(GameObject) ? (Object)go : go.AddComponentInternal(t, fill, true);
			}
			var asset = (Object)New(t);
			asset.name = name;
			if (fill && asset is ScriptableObject) Fill(asset);
			return asset;
		}

		// Instantiate's copy of serialized fields: references to objects of the cloned tree point to the clones, other
		// objects are shared, arrays, lists and [Serializable] class values are copied. Other fields keep the clone's own values.
		internal static void Copy(Component source, Component clone, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(clone, CopyValue(f.GetValue(source), map, 0));
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (v is IList list)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth > 10) return null;
			object c = New(t);
			foreach (FieldInfo f in Fields(t)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
