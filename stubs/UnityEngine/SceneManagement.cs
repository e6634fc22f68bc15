// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes as sets of root objects made by builders the host registers (SceneManager.Register, stand-in only).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	internal sealed class SceneData
	{
		internal readonly string name;
		internal readonly List<GameObject> roots = new List<GameObject>();

		internal SceneData(string name) { this.name = name; }
	}

	public struct Scene
	{
		private readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
	}

	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static readonly List<SceneData> loaded = new List<SceneData>();
		private static SceneData active;
		internal static SceneData dontDestroyOnLoad = new SceneData("DontDestroyOnLoad");
		internal static SceneData building;

		// Stand-in: the host registers the builder that makes a scene's root objects. While it runs, new
		// GameObjects go into that scene and AddComponent fills serialized fields; Awake/OnEnable follow it.
		public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

		// The first scene loaded (the one LoadScene made), like Unity's active scene.
		public static Scene GetActiveScene() { return new Scene(active); }

		// The scene new GameObjects go into.
		internal static SceneData Current
		{
			get
			{
				if (building != null) return building;
				if (active == null) { active = new SceneData(""); loaded.Add(active); }
				return active;
			}
		}

		// Like Unity, the load completes at the start of the next frame.
		public static void LoadScene(string sceneName) { if (Check(sceneName)) Engine.Post(() => Load(sceneName, LoadSceneMode.Single)); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Check(sceneName)) return null;
			var op = new AsyncOperation();
			Engine.Post(() => { Load(sceneName, mode); op.Complete(); });
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			SceneData s = loaded.Find(d => d.name == sceneName);
			if (s == null) { Debug.LogError("Scene '" + sceneName + "' is not loaded and cannot be unloaded."); return false; }
			Unload(s);
			return true;
		}

		private static bool Check(string sceneName)
		{
			if (builders.ContainsKey(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in loaded.ToArray()) Unload(old);
				Time.levelLoadTime = Time.timeAsDouble;
			}
			var scene = new SceneData(sceneName);
			loaded.Add(scene);
			if (active == null || mode == LoadSceneMode.Single) active = scene;
			SceneData outer = building;
			building = scene;
			try { builders[sceneName](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = outer; }
			foreach (GameObject root in scene.roots.ToArray()) Engine.Sync(root);
		}

		private static void Unload(SceneData scene)
		{
			foreach (GameObject root in scene.roots.ToArray()) Engine.DestroyNow(root);
			loaded.Remove(scene);
			if (active == scene) active = loaded.Count > 0 ? loaded[0] : null;
		}

		internal static void Clear()
		{
			loaded.Clear();
			active = building = null;
			dontDestroyOnLoad = new SceneData("DontDestroyOnLoad");
		}
	}
}
