/*
 * Defines the boss quest kind. Every level-scaled number uses one curve: a linear term plus a
 * power of the level. Damage to guildians is varied by a table of random ratios that the
 * constructor fills once. Each ApplyEffectToGuildian call takes the next ratio in a fixed cycle,
 * so the instance keeps state between calls. Progress is counted in hitpoints. It comes from a
 * guildian's boss-attack ability when the guildian has one, and from its total attack otherwise.
 */
using Inventory.Guildians;

namespace World.Zones.Quests.QuestTypeData
{
    [System.Serializable]
    public class BossQuestTypeData : QuestTypeDataBase
    {
        public override QuestType QuestType
        {
            get { return QuestType.Boss; }
        }

        /// <summary>
        /// The curve is base + level * rate / 100 + level^(level * infinityConstant / 100) - 1. At
        /// level 0 the power term is 0^0 = 1, so the result equals the base. With level 10, rate 50
        /// and infinityConstant 2 it gives base + 5 + 10^0.2 - 1, about base + 5.58.
        /// </summary>
        public override double GetCurrencyOutput(int level, int baseCurrencyOutput, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseCurrencyOutput + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetEffectAmount(int level, int baseEffectAmount, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseEffectAmount + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetNextLevelCost(int level, int baseNextLevelCost, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseNextLevelCost + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        /// <summary>
        /// Each level removes decreaseRate turns, the cast truncates, and the result is held at
        /// lowerLimit. For example, base 10, level 3 and rate 1.5 give 10 - 4.5 = 5.5, which
        /// truncates to 5.
        /// </summary>
        public override int GetRechargeTurns(int level, float decreaseRate, int questBaseRechargeTurns, int	lowerLimit)
        {
            var baseTurns = questBaseRechargeTurns;
            var decreaseAmount = level * decreaseRate;
            var newRecharge = (int)(baseTurns - decreaseAmount);
            return newRecharge < lowerLimit ? lowerLimit : newRecharge;
        }

        public override double GetTotalProgress(int level, int baseTotalProgress,
            double preInfinityGrowthRate, float infinityConstant)
        {
            return baseTotalProgress + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetExperienceGained(int level, int baseExperienceGained, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseExperienceGained + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        private const int NUM_RANGES = 500;
        private const float RANGE_SCALE = 0.01f;
        
        /// <summary>
        /// Filled once in the constructor and read in a cycle of NUM_RANGES by
        /// NextRandomRangeRatio.
        /// </summary>
        private float[] randomRangeRatios = new float[NUM_RANGES];
        private int randomRangeIndex;

        public BossQuestTypeData(float damageRangeRatio)
        {
            for (var i = 0; i < randomRangeRatios.Length; i++)
            {
                // This is the float overload of UnityEngine.Random.Range, so each ratio lies
                // between -damageRangeRatio and damageRangeRatio.
                randomRangeRatios[i] = UnityEngine.Random.Range(-damageRangeRatio, damageRangeRatio);
            }
        }
 
        public override double GetProgressFromGuildian(Guildians.GuildianZoneModel guildianZoneModel, int playerLevel)
        {
            var guildianAbility = guildianZoneModel.GuildianItemModel.GuildianAbility;
            // A guildian whose ability is a boss attack uses that ability's buffed and leveled
            // amount instead of its total attack.
            if (!(guildianAbility is null) && guildianAbility.GuildianAbilityType == GuildianAbilityType.BossAttack)
            {
                return guildianAbility.BuffedAndLeveledAmount;
            }

            return guildianZoneModel.GetTotalAttack();
        }

        public override bool ApplyEffectToGuildian(double totalEffectAmount, double guildianDefense,
            Guildians.GuildianZoneController guildianZoneController, int playerLevel)
        {
            // The ratio scales damage around the effect amount, then defense is subtracted, with
            // damage never going below 0. For example, effect 100, ratio 0.1 and defense 30 give
            // 110 - 30 = 80.
            var preDefenseDamage = totalEffectAmount * (1.0f + NextRandomRangeRatio());
            var totalDamage = guildianDefense > preDefenseDamage ? 0 : preDefenseDamage - guildianDefense;

            return guildianZoneController.ApplyDamage(totalDamage, playerLevel);
        }

        private float NextRandomRangeRatio()
        {
            // The index advances before the read, so the first call returns slot 1 and slot 0 is
            // reached only after wrapping. The sequence repeats every 500 calls.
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
