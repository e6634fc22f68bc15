// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions): DOMove, DOLocalMove, DOScale, DORotate, DOLocalRotate, DOLookAt, DOJump, DOShakeRotation.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.To(target, duration, () => start = target.position, f => target.position = lerp(start, endValue, f));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.To(target, duration, () => start = target.localPosition, f => target.localPosition = lerp(start, endValue, f));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.To(target, duration, () => start = target.localScale, f => target.localScale = lerp(start, endValue, f));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return rotate(target, false, () => endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return rotate(target, true, () => endValue, duration, mode);
		}

		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
		{
			return rotate(target, false, () => Quaternion.LookRotation(towards - target.position).eulerAngles, duration, RotateMode.Fast);
		}

		// The sequence moves on a straight line to endValue and adds numJumps arcs of jumpPower height on top of it.
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector3 start = Vector3.zero;
			int jumps = Math.Max(numJumps, 1);
			var move = DOTween.To(target, duration, () => start = target.position, f =>
			{
				float p = f * jumps;
				p -= (float)Math.Floor(p);
				if (f >= 1f)
				{
					p = 0f;
				}
				var pos = lerp(start, endValue, f);
				target.position = new Vector3(pos.x, pos.y + jumpPower * 4f * p * (1f - p), pos.z);
			}).SetEase(Ease.Linear);
			var s = DOTween.Sequence().Append(move).SetEase(DOTween.defaultEaseType);
			s.target = target;
			return s;
		}

		// Shakes the local rotation vibrato times a second, each shake in a new direction and, over time, weaker; it ends where it started.
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f)
		{
			Quaternion start = Quaternion.identity;
			Vector3[] points = null;
			return DOTween.To(target, duration, () =>
			{
				start = target.localRotation;
				int n = Math.Max(2, (int)(vibrato * duration));
				points = new Vector3[n + 1];
				Vector3 dir = new Vector3(0f, 1f, 0f);
				float jitter = randomness / 90f;
				for (int i = 0; i < n; i++)
				{
					var r = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
					dir = Vector3.Normalize(-dir + r * jitter);
					points[i] = dir * (strength * (n - i) / n);
				}
				points[0] = Vector3.zero;
				points[n] = Vector3.zero;
			}, f =>
			{
				float seg = f * (points.Length - 1);
				int i = Math.Min((int)seg, points.Length - 2);
				target.localRotation = (start * Quaternion.Euler(lerp(points[i], points[i + 1], seg - i)));
			}).SetEase(Ease.Linear);
		}

		static Tweener rotate(Transform target, bool local, Func<Vector3> endValue, float duration, RotateMode mode)
		{
			Quaternion startRot = Quaternion.identity;
			Vector3 start = Vector3.zero, change = Vector3.zero;
			return DOTween.To(target, duration, () =>
			{
				startRot = local ? target.localRotation : target.rotation;
				start = startRot.eulerAngles;
				var end = endValue();
				change = mode == RotateMode.Fast ? new Vector3(shortest(end.x - start.x), shortest(end.y - start.y), shortest(end.z - start.z)) : end;
			}, f =>
			{
				var rot = mode == RotateMode.Fast ? Quaternion.Euler(start + change * f) : startRot * Quaternion.Euler(change * f);
				if (local)
				{
					target.localRotation = rot;
				}
				else
				{
					target.rotation = rot;
				}
			});
		}

		static float shortest(float angle)
		{
			angle %= 360f;
			if (angle > 180f) angle -= 360f;
			if (angle < -180f) angle += 360f;
			return angle;
		}

		static Vector3 lerp(Vector3 a, Vector3 b, float f)
		{
			return Vector3.LerpUnclamped(a, b, f);
		}
	}
}
