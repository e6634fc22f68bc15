// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity engine): assets read from the Resources folder next to the assembly.
//
// Rules: Load(path) looks for Resources/path.json or Resources/path.txt.
// - TextAsset: the file's text; no file gives null.
// - ScriptableObject type: path.json read with JsonUtility into a new, filled instance; no file gives null.
// - Component type (a prefab): a new asset GameObject named after the path, holding that component with its
//   serialized fields filled (placeholders), then path.json (if any) applied with JsonUtility.FromJsonOverwrite.
//   A path.json in the GameObject format below is that prefab GameObject, and Load gives its component of that type.
//   A field of a component/GameObject type given as {...} is applied to the placeholder child it already holds.
// - GameObject: path.json in this format, nested the same way for children:
//     {"name": "Root", "active": true, "layer": 0,
//      "components": [{"$type": "Full.Type.Name", "someField": 1, ...}],
//      "children": [{"name": "Child", "components": [...]}]}
//   Components are added (filled) in order, their other keys applied as fields. No file gives a blank GameObject.
//   There a component or GameObject field may be given as a path string ("Child/GrandChild") naming an object of the
//   prefab, and a child whose name is a field's placeholder child (the field's name) describes that placeholder.
// - Other asset types (Texture2D, Sprite, Material, Mesh...): a blank placeholder named after the path, with path.json applied if present.
// In any JSON read here, the key "name" on a UnityEngine.Object without a field of that name sets its name.
// A loaded asset is cached per path and type (the same instance each Load); it is in no scene and runs no messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			string key = path + "|" + type.FullName;
			if (cache.TryGetValue(key, out Object cached) && cached) return cached;
			Object asset = Make(path, type);
			if (asset != null) cache[key] = asset;
			return asset;
		}

		// Every asset of that type in the folder and its subfolders.
		public static T[] LoadAll<T>(string folder) where T : Object
		{
			var list = new List<T>();
			string dir = Path.Combine(Root, folder.Trim('/'));
			if (!Directory.Exists(dir)) return list.ToArray();
			var paths = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string file in Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories))
			{
				string ext = Path.GetExtension(file);
				string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
				if (ext == ".json" || ext == ".txt") paths.Add(rel.Substring(0, rel.Length - ext.Length));
			}
			foreach (string p in paths) if (Load(p, typeof(T)) is T t) list.Add(t);
			return list.ToArray();
		}

		// Nothing is held beyond the loaded-asset cache, which keeps assets alive as Unity's references do.
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		internal static void Clear() { cache.Clear(); }

		private static string ReadFile(string path, params string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return File.ReadAllText(file);
			}
			return null;
		}

		private static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string text = ReadFile(path, ".txt", ".json");
				return text != null ? new TextAsset(text) { name = name } : null;
			}
			string json = ReadFile(path, ".json");
			if (typeof(ScriptableObject).IsAssignableFrom(type) && json == null) return null;
			if (type.IsAbstract) return null;
			Engine.assetMode++;
			try
			{
				if (type == typeof(GameObject))
				{
					var go = new GameObject(name);
					if (json != null) JsonUtility.ReadGameObject(Parse(json, path), go);
					return go;
				}
				if (json != null && typeof(Component).IsAssignableFrom(type) && Parse(json, path).TryGetProperty("components", out _))
				{
					var prefab = new GameObject(name);
					JsonUtility.ReadGameObject(Parse(json, path), prefab);
					return prefab.GetComponent(type);
				}
				Object asset = SerializedFields.NewObject(type, name, null, true);
				if (json != null) JsonUtility.Overwrite(Parse(json, path), asset, true);
				return asset;
			}
			finally { Engine.assetMode--; }
		}

		private static JsonElement Parse(string json, string path)
		{
			try { return JsonDocument.Parse(json, JsonUtility.Options).RootElement; }
			catch (JsonException e) { throw new ArgumentException("Resources/" + path + ".json: " + e.Message); }
		}
	}

	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
	}

	public class ScriptableObject : Object
	{
	}
}
