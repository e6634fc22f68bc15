// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON to and from serialized fields with Unity's rules (see SerializedFields).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			return (T)Read(Parse(json), typeof(T), null, null, typeof(T).Name, false);
		}

		private static JsonElement Parse(string json)
		{
			try { return JsonDocument.Parse(json, Options).RootElement; }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
		}

		// Applies the JSON object's keys to the serialized fields of target. With fill, new objects made on the way are filled first (Resources).
		internal static void Overwrite(JsonElement json, object target, bool fill)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			if (target is GameObject go) { ReadGameObject(json, go); return; }
			FieldInfo[] fields = SerializedFields.Fields(target.GetType());
			foreach (JsonProperty p in json.EnumerateObject())
			{
				FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
				if (f != null) f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target), target as Component ?? Owner, f.Name, fill));
				else if (p.Name == "name" && target is Object o && p.Value.ValueKind == JsonValueKind.String) o.name = p.Value.GetString();
			}
		}

		[ThreadStatic] private static Component Owner;

		private static object Read(JsonElement e, Type t, object existing, Component owner, string name, bool fill)
		{
			if (e.ValueKind == JsonValueKind.Null) return t == typeof(string) ? "" : t.IsValueType ? existing : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : existing;
			if (t.IsPrimitive)
			{
				if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
				if (e.ValueKind != JsonValueKind.Number) return existing;
				if (t == typeof(ulong) && e.TryGetUInt64(out ulong u)) return u;
				return e.TryGetInt64(out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType(e.GetDouble(), t);
			}
			if (t.IsArray || SerializedFields.IsList(t))
			{
				if (e.ValueKind != JsonValueKind.Array) return existing;
				Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList items = t.IsArray ? Array.CreateInstance(elem, e.GetArrayLength()) : (IList)Activator.CreateInstance(t);
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
				{
					object v = Read(item, elem, null, owner, name, fill);
					if (t.IsArray) items[i++] = v; else items.Add(v);
				}
				return items;
			}
			if (e.ValueKind == JsonValueKind.String && PrefabRoot != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				Transform found = PrefabRoot.transform;
				foreach (string part in e.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
				{
					Transform next = null;
					for (int c = 0; found != null && c < found.childCount && next == null; c++) if (found.GetChild(c).name == part) next = found.GetChild(c);
					found = next;
				}
				return found == null ? null : t == typeof(GameObject) ? (object)found.gameObject : found.gameObject.GetComponent(t);
			}
			if (e.ValueKind != JsonValueKind.Object) return existing;
			object target = existing is Object o && !o ? null : existing;
			if (target == null)
			{
				if (typeof(Object).IsAssignableFrom(t)) target = SerializedFields.NewObject(t, name, owner, fill);
				else
				{
					target = SerializedFields.New(t);
					if (fill) SerializedFields.Fill(target);
				}
			}
			if (target == null) return null;
			Component outer = Owner;
			Owner = owner;
			try { Overwrite(e, target, fill); }
			finally { Owner = outer; }
			return target;
		}

		// A GameObject in the prefab format of Resources.cs: name, active, layer, components, children.
		// A component field given as a string is the path (names joined by '/') of an object under the prefab's root; children
		// are built before component fields are applied, so such paths resolve. A child named like one the components'
		// placeholders already made (a field's name) is that placeholder.
		internal static void ReadGameObject(JsonElement json, GameObject go)
		{
			bool root = PrefabRoot == null;
			if (root) PrefabRoot = go;
			try
			{
				if (json.TryGetProperty("name", out JsonElement n)) go.name = n.GetString();
				if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
				var added = new System.Collections.Generic.List<Component>();
				if (json.TryGetProperty("components", out JsonElement comps))
					foreach (JsonElement c in comps.EnumerateArray())
					{
						string typeName = c.GetProperty("$type").GetString();
						Type type = FindType(typeName) ?? throw new ArgumentException("Unknown component type " + typeName);
						added.Add(go.AddComponentInternal(type, Engine.FillsNew(go), true));
					}
				if (json.TryGetProperty("children", out JsonElement children))
					foreach (JsonElement c in children.EnumerateArray())
					{
						GameObject child = null;
						for (int i = 0; c.TryGetProperty("name", out JsonElement cn) && i < go.transform.childCount && child == null; i++)
							if (go.transform.GetChild(i).name == cn.GetString()) child = go.transform.GetChild(i).gameObject;
						if (child == null)
						{
							child = new GameObject("GameObject");
							child.transform.SetParent(go.transform, false);
						}
						ReadGameObject(c, child);
					}
				if (added.Count > 0)
				{
					int i = 0;
					foreach (JsonElement c in comps.EnumerateArray()) Overwrite(c, added[i++], true);
				}
				if (json.TryGetProperty("active", out JsonElement active)) go.SetActive(active.GetBoolean());
			}
			finally { if (root) PrefabRoot = null; }
		}

		[ThreadStatic] private static GameObject PrefabRoot;

		private static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}
	}
}
