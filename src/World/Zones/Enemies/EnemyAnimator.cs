/*
 * Plays an enemy's spawn, idle, attack and death animations on the AnimatedTexAtlasView on the
 * same object. SetAnimations must run before any Play method, or that method throws. Spawn plays
 * for a timed window. Idle, attack or death requests made during that window are only stored in
 * postSpawnAnimation. An update-dispatcher callback starts the stored animation once the window
 * ends.
 */
using UnityEngine;
using System;
using AnimatedTexAtlas;
using UpdateDispatch;

namespace World.Zones.Enemies
{
	[RequireComponent(typeof(AnimatedTexAtlasView))]
	public class EnemyAnimator : MonoBehaviour 
	{
		/// <summary>
		/// The spawn window is cut to 80% of the clip's full frame time, so the follow-up animation
		/// starts before the spawn frames finish.
		/// </summary>
		public const float ANIMATION_TIME_RATIO = 0.8f;

		private AnimatedTexAtlasView animatedTexAtlasView;
		public AnimatedTexAtlasView AnimatedTexAtlasView
		{
			get
			{
				if (animatedTexAtlasView == null)
				{
					animatedTexAtlasView = GetComponent<AnimatedTexAtlasView>();
				}

				return animatedTexAtlasView;
			}
		}

		private UpdateDispatcher updateDispatcher;

		private AtlasAnimationData spawnAnimation;
		private float spawnAnimTimeSec;
		private AtlasAnimationData idleAnimation;
		private AtlasAnimationData attackAnimation;
		private AtlasAnimationData deathAnimation;

		private bool animationSetupCompleted;

		private float spawnAnimCompleteTimeSec;
		private bool isSpawning;
		private bool isDying;
		private AtlasAnimationData postSpawnAnimation;

		private void Awake() 
		{
			updateDispatcher = DIFramework.AppContext.Container.GetRegisteredInstance<UpdateDispatcher>();
		}

		private void OnDisable()
		{
			// Disabling mid-spawn cancels the timer and clears isSpawning; the stored follow-up
			// animation is then never started.
			updateDispatcher.Updated -= updateSpawnAnimation;
			isSpawning = false;
		}

		public void SetAnimations(AtlasAnimationData spawnAnimation, AtlasAnimationData idleAnimation, 
			AtlasAnimationData attackAnimation, AtlasAnimationData deathAnimation)
		{
			this.spawnAnimation = spawnAnimation;
			// The frame count includes both ends. For example, frames 0–7 at 12 fps give 8 / 12 ≈
			// 0.667 s, and after the 0.8 ratio ≈ 0.533 s.
			spawnAnimTimeSec = ((spawnAnimation.EndFrameIndex - spawnAnimation.StartFrameIndex) + 1f) / AnimatedTexAtlasView.Fps;
			spawnAnimTimeSec *= ANIMATION_TIME_RATIO;
			AnimatedTexAtlasView.AddAnimation(spawnAnimation);

			this.idleAnimation = idleAnimation;
			AnimatedTexAtlasView.AddAnimation(idleAnimation);

			this.attackAnimation = attackAnimation;
			AnimatedTexAtlasView.AddAnimation(attackAnimation);

			this.deathAnimation = deathAnimation;
			AnimatedTexAtlasView.AddAnimation(deathAnimation);

			animationSetupCompleted = true;
		}

		private void checkSetupCompleted()
		{
			if (!animationSetupCompleted)
			{
				throw new Exception("Must call SetAnimations before playing.");
			}
		}

		public void PlaySpawn()
		{
			checkSetupCompleted();

			// A repeat PlaySpawn during spawning is ignored, so the timer is not reset and the
			// update handler is not added twice.
			if (isSpawning)
			{
				return;
			}

			isDying = false;

			isSpawning = true;
			// Idle plays after the spawn unless a later Play call replaces it.
			postSpawnAnimation = idleAnimation;

			AnimatedTexAtlasView.PlayAnimationByName(spawnAnimation.Name, false);

			spawnAnimCompleteTimeSec = Time.time + spawnAnimTimeSec;

			updateDispatcher.Updated += updateSpawnAnimation;
		}

		public void PlayIdle(bool forceFromBeginning = false)
		{
			checkSetupCompleted();

			if (isSpawning)
			{
				postSpawnAnimation = idleAnimation;
				return;
			}

			isDying = false;

			AnimatedTexAtlasView.PlayAnimationByName(idleAnimation.Name, forceFromBeginning);
		}

		public void PlayAttack()
		{
			checkSetupCompleted();

			if (isSpawning)
			{
				postSpawnAnimation = attackAnimation;
				return;
			}

			isDying = false;

			AnimatedTexAtlasView.PlayAnimationByName(attackAnimation.Name, false);
		}

		public void PlayDeath()
		{
			checkSetupCompleted();

			if (isSpawning)
			{
				postSpawnAnimation = deathAnimation;
				return;
			}

			// Repeated death calls do not restart the death clip; idle, attack and spawn clear
			// isDying.
			if (isDying)
			{
				return;
			}

			isDying = true;

			AnimatedTexAtlasView.PlayAnimationByName(deathAnimation.Name, false);
		}

		private void updateSpawnAnimation()
		{
			if (Time.time >= spawnAnimCompleteTimeSec)
			{
				updateDispatcher.Updated -= updateSpawnAnimation;

				isSpawning = false;

				AnimatedTexAtlasView.PlayAnimationByName(postSpawnAnimation.Name, false);
				// Cleared once the stored animation has been started.
				postSpawnAnimation = null;
			}
		}
	}
}
