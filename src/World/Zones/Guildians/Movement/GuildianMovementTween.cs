/*
 * Moves a transform in a straight line from a start point to an end point. It runs over 95% of the
 * given duration, advanced by Update with the frame delta and snapped to the end by
 * ForceCompletion.
 */
using UnityEngine;

namespace World.Zones.Guildians.Movement
{
	public class GuildianMovementTween 
	{
		private const float MOVEMENT_DURATION_RATIO = 0.95f;

		private Vector3 start;
		private Vector3 end;
		private Vector3 delta;

		private float durationSec;
		private Transform transform;

		private float timeElapsedSec;
		private float durationRecip;

		public GuildianMovementTween (Transform guildianTransform)
		{
			transform = guildianTransform;
			Completed = true;
		}

		public bool Completed { get; private set; }
			
		public void Set (Vector3 start, Vector3 end, float durationSec, float elapsedRatio)
		{
			delta = end - start;
			this.end = end;

			// Resumes part-way: with start 0, end 10 and elapsedRatio 0.3, the tween runs from 3
			// across the remaining 7 units, still over the full scaled duration.
			this.start = start + delta * elapsedRatio;
			delta *= 1f - elapsedRatio;
			this.durationSec = durationSec * MOVEMENT_DURATION_RATIO;

			timeElapsedSec = 0f;
			durationRecip = 1f / this.durationSec;

			// Start tween
			Completed = false;
		}

		public bool Update (float deltaTime)
		{
			if(!Completed)
			{
				timeElapsedSec += deltaTime;
				// A zero duration gives an infinite reciprocal, but the >= test maps it straight
				// to 1, so the tween completes on its first Update.
				float normalizedTimeElapsed = timeElapsedSec >= durationSec ? 1f : timeElapsedSec * durationRecip;
				if(normalizedTimeElapsed == 1f)
				{
					Completed = true;
				}
				transform.position = start + delta * normalizedTimeElapsed;
			}
			return Completed;
		}

		public void ForceCompletion ()
		{
			if(!Completed)
			{
				Completed = true;
				transform.position = end;
			}
		}
	} 
}
