/*
 * Holds up to 1024 guildian controllers in insertion order and tracks how many were added and how
 * many were killed. Killing nulls the slot but keeps the registered count, so loops over the first
 * NumGuildiansRegistered entries must skip nulls. The collection also sends a per-quest-type
 * animation to every guildian. It sums the ability amounts of living guildians for heal, defend,
 * gold and XP bonuses.
 */
using Inventory.Cards.Guildians.Abilities;
using Inventory.Guildians;
using UnityEngine;
using World.Zones.Guildians;

namespace World.Zones.Quests
{
	public class GuildianCollection
	{ 
		public int NumGuildiansRegistered;
		public int NumGuildiansDead;
		public GuildianZoneController[] GuildianZoneControllers;

		public GuildianCollection ()
		{
			GuildianZoneControllers = new GuildianZoneController[1024];
		}

		public bool AllGuildiansDead 
		{
			// Also true for an empty collection, since both counts are then zero.
			get { return NumGuildiansDead == NumGuildiansRegistered; }
		}
			
		public void Add (GuildianZoneController guildianZoneController)
		{
			// Indexes by the registered count, so adding a 1025th entry throws an
			// index-out-of-range exception.
			GuildianZoneControllers[NumGuildiansRegistered] = guildianZoneController;
			NumGuildiansRegistered++;
		}

		public GuildianZoneController Get (int index)
		{
			return GuildianZoneControllers[index];
		}

		public void KillAtIndex (int index)
		{
			// Delete the guildian
			GuildianZoneControllers[index] = null;
			NumGuildiansDead++;
		}

		public void RemoveAll ()
		{
			for(int i = 0; i < NumGuildiansRegistered; i++)
			{
				GuildianZoneControllers[i] = null;
			}
			NumGuildiansRegistered = 0;
			NumGuildiansDead = 0;
		}
			
		public void PlayGuildianProgressAnimation (GuildianZoneController guildianZoneController, Vector3 targetWorldPosition, QuestType questType)
		{
			if(guildianZoneController == null || guildianZoneController.GuildianZoneView == null)
			{
				return;
			}

			// Battle, Boss and MiniBoss share the attack animation, Heal plays idle toward the
			// target, and All falls through to the warning.
			switch (questType)
			{
				case QuestType.Battle:
				case QuestType.Boss:
				case QuestType.MiniBoss:
					guildianZoneController.Attack(targetWorldPosition);
					break;
				case QuestType.Explore:
					guildianZoneController.Explore(targetWorldPosition);
					break;
				case QuestType.Heal:
					guildianZoneController.Idle(targetWorldPosition);
					break;
				default:
					Debug.LogWarning("Unhandled QuestType in playGuildianAnimationFromQuestType");
					break;
			}
		}

		public void PlayGuildianProgressAnimOnAll (Vector3 targetWorldPosition, QuestType questType)
		{
			for(int i = 0; i < NumGuildiansRegistered; i++)
			{
				PlayGuildianProgressAnimation(GuildianZoneControllers[i], targetWorldPosition, questType);
			}
		}
			
		public double GetTotalHealAll ()
		{
			return getTotalAbilityAmount(GuildianAbilityType.HealAll);
		}

		public double GetTotalDefendAll ()
		{
			return getTotalAbilityAmount(GuildianAbilityType.DefendAll);
		}

		public double GetTotalBonusGold (double baseGoldAmount)
		{
			double percentBoost = getTotalAbilityAmount(GuildianAbilityType.NodeGoldReward);
			// Returns only the bonus: two gold-boost guildians at 0.1 each give 0.2, so a base of
			// 100 yields 20.
			return baseGoldAmount * percentBoost;
		}

		public double GetTotalBonusXP (double baseXpAmount)
		{
			double percentBoost = getTotalAbilityAmount(GuildianAbilityType.XpBoost);
			return baseXpAmount * percentBoost;
		}
			
		private double getTotalAbilityAmount (GuildianAbilityType guildianAbilityType)
		{
			double totalAbilityAmount = 0; 
			for(int i = 0; i < NumGuildiansRegistered; i++)
			{
				GuildianZoneController guildianZoneController = GuildianZoneControllers[i];
				// Killed slots are null and despawned guildians are skipped, so only live
				// guildians contribute to the sum.
				if(guildianZoneController == null || guildianZoneController.IsDespawned)
				{
					continue;
				}

				GuildianAbilityBase guildianAbility = guildianZoneController.GuildianZoneModel.GuildianItemModel.GuildianAbility;
				if(guildianAbility != null &&  guildianAbility.GuildianAbilityType == guildianAbilityType)
				{					
					totalAbilityAmount += guildianAbility.BuffedAndLeveledAmount;
				}
			}
			return totalAbilityAmount;
		}
	}
}
