/*
 * Defines the explore quest kind, which has no effect on guildians and no recharge. Effect amount
 * and recharge turns are 0, ApplyEffectToGuildian always returns false, and the effect and
 * recharge parameters report None. Currency, next level cost, total progress and experience use
 * the same level curve as boss quests: base + level * rate / 100 + level^(level * infinityConstant
 * / 100) - 1. Progress from a guildian is its total explore value, reported as the Adventure
 * parameter.
 */
namespace World.Zones.Quests.QuestTypeData
{
    [System.Serializable]
    public class ExploreQuestTypeData : QuestTypeDataBase
    {
        private const float RANGE_SCALE = 0.01f;

        public override QuestType QuestType
        {
            get { return QuestType.Explore; }
        }
        
        public override double GetCurrencyOutput(int level, int baseCurrencyOutput, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseCurrencyOutput + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetEffectAmount(int level, int baseEffectAmount, double preInfinityGrowthRate, float infinityConstant)
        {
            // Always 0, which matches GetEffectParameterType returning None.
            return 0;
        }

        public override double GetNextLevelCost(int level, int baseNextLevelCost, double preInfinityGrowthRate, float infinityConstant)
        {
            // At level 1 the power term is 1, so the cost is base + rate / 100. For example, base
            // 20 and rate 300 give 23.
            return baseNextLevelCost + level * preInfinityGrowthRate * 0.01f
            + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }
      
        public override int GetRechargeTurns(int level, float decreaseRate, int questBaseRechargeTurns, int lowerLimit)
        {
            return 0;
        }

        public override double GetTotalProgress(int level, int baseTotalProgress, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseTotalProgress + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetExperienceGained(int level, int baseExperienceGained, double preInfinityGrowthRate, float infinityConstant)
        {
            return baseExperienceGained + level * preInfinityGrowthRate * 0.01f + System.Math.Pow(level, level * infinityConstant * RANGE_SCALE) - 1;
        }

        public override double GetProgressFromGuildian(Guildians.GuildianZoneModel guildianZoneModel, int playerLevel)
        {
            // Unlike boss quests there is no ability check; only the guildian's total explore
            // counts.
            return guildianZoneModel.GetTotalExplore();
        }

        public override bool ApplyEffectToGuildian(double totalEffectAmount, double guildianDefense, Guildians.GuildianZoneController guildianZoneController, int playerLevel)
        {
            return false;
        }

        public override QuestParameter GetProgressParameterType()
        {
            return QuestParameter.Adventure;
        }

        public override QuestParameter GetEffectParameterType()
        {
            return QuestParameter.None;
        }

        public override QuestParameter GetRechargeParameterType()
        {
            return QuestParameter.None;
        }
    }
}
