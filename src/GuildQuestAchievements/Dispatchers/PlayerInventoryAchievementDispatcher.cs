/*
 * Completes inventory achievements from two sources. The constructor hooks the inventory's
 * ItemAdded event to count rare items, and starts a coroutine that checks gold every five seconds
 * against HaveGold thresholds. Both paths send updates through dispatchUpdate and mark models
 * completed. The coroutine stops once every loaded model, of any type, is completed.
 */
using DIFramework;
using Inventory;
using Player;
using System.Collections;
using UnityEngine;

namespace GuildQuestAchievements.Dispatchers
{
	public class PlayerInventoryAchievementDispatcher : GuildQuestAchievementDispatcherBase
	{
		InventoryModel playerInventoryModel;

		const int TIME_BETWEEN_GOLD_CHECKS = 5;

		public PlayerInventoryAchievementDispatcher()
		{
			playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
			playerInventoryModel.ItemAdded += PlayerGainedItem;

			AppContext.Container.GetRegisteredInstance<CoRoutine.CoRoutineRunner>()
				.StartCoroutine(WatchPlayersGold());
		}

		public override string DataResourceSubFolder
		{
			get
			{
				return "Inventory/";
			}
		}

		private IEnumerator WatchPlayersGold()
		{
			while (true)
			{
				yield return new WaitForSeconds(TIME_BETWEEN_GOLD_CHECKS);
				// allComplete is read before this pass marks anything, so the loop exits on the
				// pass after the last completion.
				bool allComplete = true;
				int i = 0;
				while (i < AchievementModels.Count)
				{
					allComplete &= AchievementModels[i].completed;
					if (!AchievementModels[i].completed && AchievementModels[i].AchievementActionType == AchievementActionType.HaveGold)
					{
						// Completes when gold is at least the requirement: 500 gold against a
						// requirement of 500 gives 0, which passes.
						if (playerInventoryModel.GoldCurrencyAmount - AchievementModels[i].Requrement >= 0)
						{
							// Listeners see indicateValue at maxValue before completed is set.
							AchievementModels[i].indicateValue = AchievementModels[i].maxValue;
							this.dispatchUpdate(AchievementModels[i]);
							AchievementModels[i].completed = true;
						}
					}
					++i;
				}
				if (allComplete)
				{
					break;
				}
			}
		}

		private void PlayerGainedItem(ItemModel itemModel)
		{
			// Only a rare buff card triggers a recount, but the count includes rare items of every
			// type.
			if (itemModel is Inventory.BuffCards.BuffCardItemModel && itemModel.RarityType == Rarity.RarityType.Rare)
			{
				int rares = 0;
				for (int i = 0; i < this.playerInventoryModel.AllItems.Count; i++)
				{
					if (this.playerInventoryModel.AllItems[i].RarityType == Rarity.RarityType.Rare)
					{
						rares++;
					}
				}
				for (int i = 0; i < this.AchievementModels.Count; ++i)
				{
					if (!AchievementModels[i].completed && AchievementModels[i].AchievementActionType == AchievementActionType.GotItemRare)
					{
						// A matching nonzero indicateValue only reports progress, and reaching
						// maxValue completes the model; for example, maxValue 3 with three rare
						// items sets indicateValue to 3 and completes it.
						if (AchievementModels[i].indicateValue != 0 && AchievementModels[i].indicateValue == rares)
						{
							this.dispatchUpdate(AchievementModels[i]);
						}
						else if (AchievementModels[i].maxValue <= rares)
						{
							AchievementModels[i].indicateValue = (uint)rares;
							this.dispatchUpdate(AchievementModels[i]);
							AchievementModels[i].completed = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing, so inventory achievements are checked only by the event and the gold
		/// coroutine.
		/// </summary>
		public override void ForceCheckAchievements()
		{
		}
	}
}
