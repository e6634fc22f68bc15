// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and the DOTween manager, driven once a frame by UnityEngine.Engine.Updating with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic, InOutCubic, OutExpo, OutBack, OutBounce }

	public enum RotateMode { Fast, LocalAxisAdd }

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;

		static readonly List<Tween> active = new List<Tween>();

		static DOTween()
		{
			Engine.Resetting += reset;
		}

		public static Sequence Sequence()
		{
			var s = new Sequence();
			s.ease = Ease.Linear;
			add(s);
			return s;
		}

		internal static Tweener To(object target, float duration, Action startup, Action<float> apply)
		{
			var t = new Tweener(startup, apply);
			t.target = target;
			t.duration = duration;
			t.ease = defaultEaseType;
			add(t);
			return t;
		}

		internal static void add(Tween t)
		{
			active.Add(t);
			Engine.Updating -= update;
			Engine.Updating += update;
		}

		internal static void remove(Tween t)
		{
			active.Remove(t);
		}

		static void update()
		{
			float dt = Time.deltaTime;
			foreach (var t in active.ToArray())
			{
				if (!t.active || t.parent != null)
				{
					continue;
				}
				if (t.TargetDestroyed())
				{
					t.Kill();
					continue;
				}
				t.position += dt;
				t.Goto(t.position);
				if (t.completed && t.autoKill)
				{
					t.Kill();
				}
			}
		}

		static void reset()
		{
			foreach (var t in active.ToArray())
			{
				t.active = false;
			}
			active.Clear();
			defaultEaseType = Ease.OutQuad;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.InOutCubic:
					t *= 2f;
					if (t < 1f) return 0.5f * t * t * t;
					t -= 2f;
					return 0.5f * (t * t * t + 2f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
				case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.OutBounce:
					if (t < 1f / 2.75f) return 7.5625f * t * t;
					if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f;
					return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}
	}

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal Ease ease;
		internal bool autoKill = true;
		internal bool active = true;
		internal bool started;
		internal bool completed;
		internal float position;
		internal Sequence parent;
		internal TweenCallback onComplete;

		// Time from the start to the end of the last loop, delay included; infinite with endless loops.
		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : delay + duration * Math.Max(loops, 1); }
		}

		internal virtual bool TargetDestroyed()
		{
			var o = target as UnityEngine.Object;
			return target != null && o == null;
		}

		protected abstract void Startup();

		protected abstract void Render(float easedPosition);

		// Puts the tween at a time since its start (delay included) and renders it there.
		internal void Goto(float pos)
		{
			if (pos < delay)
			{
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			float p = pos - delay;
			bool end = pos >= FullDuration;
			float f = duration <= 0f || end ? 1f : (p % duration) / duration;
			Render(DOTween.Evaluate(ease, f));
			if (end && !completed)
			{
				completed = true;
				if (onComplete != null)
				{
					try
					{
						onComplete();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			else if (!end)
			{
				completed = false;
			}
		}

		internal void KillTween()
		{
			if (!active)
			{
				return;
			}
			active = false;
			DOTween.remove(this);
			Killed();
		}

		internal virtual void Killed()
		{
		}

		internal void CompleteTween()
		{
			if (!active || loops < 0)
			{
				return;
			}
			position = FullDuration;
			Goto(position);
			if (autoKill && parent == null)
			{
				KillTween();
			}
		}
	}

	// DOTween's control methods are extensions, so a null tween is passed over instead of throwing.
	public static class TweenExtensions
	{
		public static void Kill(this Tween t)
		{
			if (t != null)
			{
				t.KillTween();
			}
		}

		public static void Complete(this Tween t)
		{
			if (t != null)
			{
				t.CompleteTween();
			}
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}
	}

	public class Tweener : Tween
	{
		readonly Action startup;
		readonly Action<float> apply;

		internal Tweener(Action startup, Action<float> apply)
		{
			this.startup = startup;
			this.apply = apply;
		}

		protected override void Startup()
		{
			startup();
		}

		protected override void Render(float easedPosition)
		{
			apply(easedPosition);
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> children = new List<Tween>();
		readonly List<float> starts = new List<float>();

		internal Sequence()
		{
		}

		public Sequence Append(Tween t)
		{
			DOTween.remove(t);
			t.parent = this;
			t.autoKill = false;
			children.Add(t);
			starts.Add(duration);
			duration += t.FullDuration;
			return this;
		}

		protected override void Startup()
		{
		}

		internal override bool TargetDestroyed()
		{
			return base.TargetDestroyed() || children.Exists(c => c.TargetDestroyed());
		}

		internal override void Killed()
		{
			foreach (var c in children)
			{
				c.active = false;
			}
		}

		protected override void Render(float easedPosition)
		{
			float time = easedPosition * duration;
			for (int i = children.Count - 1; i >= 0; i--)
			{
				if (starts[i] > time && children[i].started)
				{
					children[i].position = 0f;
					children[i].Goto(children[i].delay);
				}
			}
			for (int i = 0; i < children.Count; i++)
			{
				if (starts[i] <= time)
				{
					var c = children[i];
					c.position = Math.Min(time - starts[i], c.FullDuration);
					c.Goto(c.position);
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
