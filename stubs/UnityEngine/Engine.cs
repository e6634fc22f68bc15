// Stand-in for the Unity player loop (Unity engine): Engine (stand-in only: Step, Run, Post, Guard, Updating, Reset), Time, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameStep = 1f / 30f;

		public static event Action Updating;
		public static event Action Resetting;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Action> posted = new List<Action>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int assetMode;
		internal static int suspendMessages;
		private static bool inStep, endOfFrame;

		// Queues a callback for the start of the next frame.
		public static void Post(Action action) { lock (posted) posted.Add(action); }

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4); n > 0; n--) Step();
		}

		// One frame: posted callbacks, Start, Update, coroutines, Updating, LateUpdate, end-of-frame coroutines, Destroy.
		public static void Step()
		{
			Time.Advance();
			inStep = true;
			Action[] actions;
			lock (posted) { actions = posted.ToArray(); posted.Clear(); }
			foreach (Action a in actions) Guard(a);
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started || !b.live || b.destroyed) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
			}
			int count = behaviours.Count;
			for (int i = 0; i < count; i++) if (behaviours[i].started && behaviours[i].live) Call(behaviours[i], "Update");
			Resume(false);
			Guard(Updating);
			for (int i = 0; i < count; i++) if (behaviours[i].started && behaviours[i].live) Call(behaviours[i], "LateUpdate");
			endOfFrame = true;
			Resume(true);
			endOfFrame = false;
			Object[] doomed = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in doomed) DestroyNow(o);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
			inStep = false;
		}

		// Destroys every object and clears scenes, time, queues and caches; other stand-ins clear theirs on Resetting.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			lock (posted) posted.Clear();
			pendingDestroy.Clear();
			assetMode = suspendMessages = 0;
			SceneManager.Clear();
			Time.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			Application.QuitRequested = false;
			Resetting?.Invoke();
		}

		// Runs a handler of the game's; an exception is logged and the caller goes on, as in Unity.
		public static void Guard(Action a)
		{
			try { a?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Sends a message (Awake, Start, Update...) by reflection, private methods too; an exception is logged, as Unity does.
		internal static object Call(object target, string message)
		{
			Type type = target.GetType();
			MethodInfo m;
			lock (methods)
			{
				if (!methods.TryGetValue((type, message), out m))
				{
					for (Type t = type; t != null && m == null; t = t.BaseType)
						m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					methods[(type, message)] = m;
				}
			}
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		internal static bool FillsNew(GameObject go) { return go.isAsset || (SceneManager.building != null && go.sceneData == SceneManager.building); }

		// Brings the components of a GameObject tree in line with its active state: Awake, OnEnable, OnDisable.
		internal static void Sync(GameObject go, Component only = null)
		{
			if (suspendMessages > 0 || go.destroyed || FillsNew(go)) return;
			foreach (Component c in only != null ? new[] { only } : go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (!c.awoken && go.activeInHierarchy && !go.dying)
				{
					c.awoken = true;
					Call(c, "Awake");
				}
				bool on = go.activeInHierarchy && !go.dying && !c.dying && !c.destroyed && (!(c is Behaviour b) || b.enabled);
				if (on && !c.live) { c.live = true; Call(c, "OnEnable"); }
				else if (!on && c.live) { c.live = false; Call(c, "OnDisable"); }
				if (c is MonoBehaviour mb && (!go.activeInHierarchy || go.dying || c.dying)) StopCoroutines(mb, r => true);
			}
			if (only == null) foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
		}

		internal static void QueueDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				MarkDying(go);
				Sync(go);
				Finish(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				else go.sceneData?.roots.Remove(go);
			}
			else if (o is Component c && !(c is Transform))
			{
				c.dying = true;
				Sync(c.gameObject, c);
				if (c.awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else if (!(o is Component)) o.destroyed = true;
		}

		private static void MarkDying(GameObject go)
		{
			go.dying = true;
			foreach (Transform child in go.transform.children) MarkDying(child.gameObject);
		}

		private static void Finish(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children.ToArray()) Finish(child.gameObject);
		}

		internal static List<T> FindAll<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) list.Add(g);
				foreach (Component c in go.components) if (c is T t) list.Add(t);
			}
			return list;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (c.owner == owner && !c.done && match(c)) c.done = true;
		}

		// Runs a coroutine up to its next yield and notes what it waits for.
		private static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.readyFrame = Time.frameCount + (y is WaitForEndOfFrame && inStep && !endOfFrame ? 0 : 1);
				if (y is WaitForSeconds w) c.readyTime = Time.timeAsDouble + w.seconds;
				return;
			}
		}

		private static void Resume(bool atEndOfFrame)
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Time.frameCount < c.readyFrame || (c.wait is WaitForEndOfFrame) != atEndOfFrame) continue;
				if (c.wait is WaitForSeconds && Time.timeAsDouble < c.readyTime - 1e-6) continue;
				if (c.wait is AsyncOperation op && !op.isDone) continue;
				if (c.wait is Coroutine other && !other.done) continue;
				Advance(c);
			}
		}
	}

	public static class Time
	{
		private static double now, unscaledNow;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return Engine.FrameStep; } }
		public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
		public static float unscaledTime { get { return (float)unscaledNow; } }
		public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
		internal static int frameCount { get; private set; }
		internal static double timeAsDouble { get { return now; } }
		internal static double levelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			now += Engine.FrameStep;
			unscaledNow += Engine.FrameStep;
		}

		internal static void Clear() { now = unscaledNow = levelLoadTime = 0; frameCount = 0; }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int readyFrame;
		internal double readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			this.owner = owner;
			this.root = root;
			stack.Push(root);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }

		internal void Complete() { isDone = true; }
	}
}
