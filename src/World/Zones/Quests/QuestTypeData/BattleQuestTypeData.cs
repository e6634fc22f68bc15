/*
 * Battle quest rules: every level-based stat uses the same growth formula, recharge turns fall
 * linearly with level down to a floor, progress comes from guildian attack, and the quest hits
 * guildians with randomly varied damage reduced by defence. The random variation comes from a
 * table of 500 ratios filled once in the constructor and read in a cycle.
 */
namespace World.Zones.Quests.QuestTypeData
{
	using System;
	using UnityEngine;
	using World.Zones.Guildians;
	using Inventory.Cards.Guildians.Abilities;
	using Inventory.Guildians;

	[Serializable]
	public class BattleQuestTypeData : QuestTypeDataBase
	{
		#region Constants

		private const int NUM_RANGES = 500;
		private const float RANGE_SCALE = 0.01f;

		#endregion

		public BattleQuestTypeData(float damageRangeRatio)
		{
			for (int i = 0; i < randomRangeRatios.Length; ++i)
			{
				// Each ratio lies between -damageRangeRatio and +damageRangeRatio, so with 0.2 the
				// damage varies by up to 20 percent either way.
				randomRangeRatios[i] = UnityEngine.Random.Range(-damageRangeRatio, damageRangeRatio);
			}
		}

		private int randomRangeIndex = 0;
		private float[] randomRangeRatios = new float[NUM_RANGES];

		public override World.Zones.Quests.QuestType QuestType
		{
			get { return World.Zones.Quests.QuestType.Battle; }
		}

		public override double GetCurrencyOutput(int level, int baseCurrencyOutput, double preInfinityGrowthRate, float infinityConstant)
		{
			// The base grows linearly with level, plus level raised to level * infinityConstant *
			// 0.01, minus 1. Example: base 100, level 2, growth 50, constant 1 gives 100 + 1 +
			// 2^0.02 - 1 ≈ 101.01. At level 0 Math.Pow(0, 0) is 1, so the result is the base.
			return (baseCurrencyOutput + (level * preInfinityGrowthRate * 0.01f)) + Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
		}

		public override double GetEffectAmount(int level, int baseEffectAmount, double preInfinityGrowthRate, float infinityConstant)
		{
			return (baseEffectAmount + (level * preInfinityGrowthRate * 0.01f)) + Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
		}

		public override double GetNextLevelCost(int level, int baseNextLevelCost, double preInfinityGrowthRate, float infinityConstant)
		{
			return (baseNextLevelCost + (level * preInfinityGrowthRate * 0.01f)) + Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
		}

		public override int GetRechargeTurns(int level, float decreaseRate, int questBaseRechargeTurns, int lowerLimit)
		{
			int ret = questBaseRechargeTurns;
			// Example: base 60, level 10, rate 1.5 gives 45. At level 40 the result is 0, so the
			// lower limit is returned instead.
			ret = (int)(ret - (level * decreaseRate));

			return (ret < lowerLimit) ? lowerLimit : ret;
		}

		public override double GetTotalProgress(int level, int baseTotalProgress, double preInfinityGrowthRate, float infinityConstant)
		{
			return (baseTotalProgress + (level * preInfinityGrowthRate * 0.01f)) + Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
		}

		public override double GetExperienceGained(int level, int baseExperienceGained, double preInfinityGrowthRate, float infinityConstant)
		{
			return (baseExperienceGained + (level * preInfinityGrowthRate * 0.01f)) + Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
		}

		public override double GetProgressFromGuildian(GuildianZoneModel guildianZoneModel, int playerLevel)
		{
			GuildianAbilityBase guildianAbility = guildianZoneModel.GuildianItemModel.GuildianAbility;

			// A guildian with the NonBossAttack ability contributes that ability's buffed amount
			// instead of its total attack.
			if (guildianAbility != null && guildianAbility.GuildianAbilityType == GuildianAbilityType.NonBossAttack)
			{
				return guildianAbility.BuffedAndLeveledAmount;
			}
			return guildianZoneModel.GetTotalAttack();
		}

		public override bool ApplyEffectToGuildian(double totalEffectAmount, double guildianDefense, GuildianZoneController guildianZoneController, int playerLevel)
		{
			double preDefenseDamage = totalEffectAmount * (1f + NextRandomRangeRatio());
			// Example: effect 100 with a ratio of -0.2 gives 80, and defence 30 leaves 50. A
			// defence above the damage gives 0, never a negative value. The returned value is
			// ApplyDamage's result, which QuestNodeController treats as a kill.
			double postDefenseDamage = guildianDefense > preDefenseDamage ? 0 : preDefenseDamage - guildianDefense;

			return guildianZoneController.ApplyDamage(postDefenseDamage, playerLevel);
		}

		private float NextRandomRangeRatio()
		{
			// The index is advanced before the read and wraps to 0 after the last entry, so the
			// cycle starts at entry 1.
			randomRangeIndex++;

			if (randomRangeIndex == randomRangeRatios.Length)
			{
				randomRangeIndex = 0;
			}

			return randomRangeRatios[randomRangeIndex];
		}

		public override QuestParameter GetProgressParameterType()
		{
			return QuestParameter.Hitpoints;
		}

		public override QuestParameter GetEffectParameterType()
		{
			return QuestParameter.Attack;
		}

		public override QuestParameter GetRechargeParameterType()
		{
			return QuestParameter.Recharge;
		}
	}
}
