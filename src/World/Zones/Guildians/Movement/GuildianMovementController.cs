/*
 * Drives movement tweens for guildian controllers each frame. TweenGuildian puts a controller in a
 * free slot of a fixed 1024-slot array. When the tweening count goes from zero to one, it also
 * hooks onUpdated to the shared update dispatcher. onUpdated advances each occupied slot's view
 * tween by the frame delta. It clears the slot once the view is gone or the tween reports
 * completion, and unhooks from the dispatcher when the count falls back to zero. The despawn and
 * turn-completed handlers only detach event handlers; the slot itself is freed only by onUpdated.
 */
using System;
using DIFramework;
using UnityEngine;

namespace World.Zones.Guildians.Movement
{
	public class GuildianMovementController
	{
		private const int MAX_TWEENS = 1024;

		private GuildianZoneController[] guildianZoneControllers = new GuildianZoneController[MAX_TWEENS];
		/// <summary>
		/// Slot where the next free-slot search starts. It is not reset when slots are cleared, so
		/// searches continue round-robin from the last slot handed out.
		/// </summary>
		private int currentIndex; 

		private UpdateDispatch.UpdateDispatcher updateDispatcher;
		/// <summary>
		/// Count of occupied slots; the dispatcher subscription exists only while it is above zero.
		/// </summary>
		private int numGuildiansTweening;

		public GuildianMovementController ()
		{
			updateDispatcher = AppContext.Container.GetRegisteredInstance<UpdateDispatch.UpdateDispatcher>();
		}

		public void TweenGuildian (GuildianZoneController guildianZoneController)
		{
			if (guildianZoneController.GuildianZoneView == null)
			{
				throw new System.Exception("Can only tween guildians that have a view.");
			}

			guildianZoneControllers[getFreeIndex()] = guildianZoneController;

			// Removing each handler before adding it keeps a controller that is tweened again from
			// holding two copies of the handler.
			guildianZoneController.Despawned -= onGuildianDespawned;
			guildianZoneController.Despawned += onGuildianDespawned;
			guildianZoneController.TurnActionCompleted -= onGuildianTurnCompleted;
			guildianZoneController.TurnActionCompleted += onGuildianTurnCompleted;

			// Initialize
			if(numGuildiansTweening == 0)
			{
				updateDispatcher.Updated += onUpdated;
			}
			numGuildiansTweening++;
		}

		/// <summary>
		/// Returns a free index.
		/// </summary>
		/// <returns>The free index.</returns>
		private int getFreeIndex () 
		{
			if(guildianZoneControllers[currentIndex] == null)
			{
				return currentIndex;
			}
			// Steps forward at most 1024 times, wrapping to 0, so every slot including the
			// starting one is checked once before throwing.
			for(int i = 0; i < MAX_TWEENS; i++)
			{
				currentIndex++;
				if(currentIndex >= MAX_TWEENS)
				{
					currentIndex = 0;
				}
				if(guildianZoneControllers[currentIndex] == null)
				{
					return currentIndex;
				}
			}
			throw new System.Exception("GuildianMovementController Reached max tweens.");
		}

		private void onUpdated ()
		{
			for(int i = 0; i < guildianZoneControllers.Length; i++)
			{
				GuildianZoneController guildian = guildianZoneControllers[i];
				if(guildian != null)
				{
					bool guildianDeleted = guildian.GuildianZoneView == null;
					bool guildianTweenCompleted = false;


					if(!guildianDeleted)
					{
						guildianTweenCompleted = guildian.GuildianZoneView.MovementTween.Update(Time.deltaTime);
					}
						

					if(guildianDeleted || guildianTweenCompleted)
					{
						guildian.Despawned -= onGuildianDespawned;
						guildian.TurnActionCompleted -= onGuildianTurnCompleted;

						guildianZoneControllers[i] = null;
						numGuildiansTweening--;
						// Terminate 
						if(numGuildiansTweening == 0)
						{
							updateDispatcher.Updated -= onUpdated;
						}
					}
				}
			}
		}

		private void onGuildianTurnCompleted (GuildianZoneController guildianZoneController, TurnBased.TurnBasedAction turnBasedAction)
		{
			guildianZoneController.Despawned -= onGuildianDespawned;
			guildianZoneController.TurnActionCompleted -= onGuildianTurnCompleted;
		}

		private void onGuildianDespawned (GuildianZoneController guildianZoneController)
		{
			guildianZoneController.Despawned -= onGuildianDespawned;
			guildianZoneController.TurnActionCompleted -= onGuildianTurnCompleted;
		}
	}
}
