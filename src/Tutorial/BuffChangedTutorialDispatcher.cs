/*
 * Subscribes to the player's active buff collection at construction. On each applied buff, it
 * dispatches every loaded tutorial action whose step isn't complete, whichever buff was applied.
 */
using UnityEngine;
using Player;
using System;
using Inventory.Buffs;

namespace Tutorial
{
	public class BuffChangedTutorialDispatcher : TutorialDispatcherBase
	{
		public BuffChangedTutorialDispatcher()
		{
			var playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>();
			playerModel.ActiveItemBuffsCollection.BuffApplied += OnBuffApplied;

		}
		
		public override string DataResourceSubFolder {
			get {
				return "BuffChanged/";
			}
		}
		
		private void OnBuffApplied(BuffModel buffModel)
		{
			if (hasListeners())
			{
				for (int i = 0; i < TutorialActionModels.Count; i++)
				{
					if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep)) //if the tutorial step is not currently completed
					{
						dispatchTutorialBlock(TutorialActionModels[i]); // then dispatch a block message.
					}
				}
			}
		}
	}
}
