/*
 * Declares what every quest kind supplies. This covers level-scaled values for currency, effect,
 * cost, recharge, progress and experience. It also covers how a guildian adds progress and
 * receives an effect, and which QuestParameter labels each value. The currency, loot drop and
 * experience labels and the loot drop formula are fixed here and shared by all kinds.
 */
namespace World.Zones.Quests.QuestTypeData
{
    public abstract class QuestTypeDataBase
    {
        public abstract QuestType QuestType { get; }
        public abstract double GetCurrencyOutput(int level, int baseCurrencyOutput, double preInfinityGrowthRate, float infinityConstant);
        public abstract double GetEffectAmount(int level, int baseEffectAmount, double preInfinityGrowthRate, float infinityConstant);
        public abstract double GetNextLevelCost(int level, int baseNextLevelCost, double preInfinityGrowthRate, float infinityConstant);
        public abstract int GetRechargeTurns(int level, float decreaseRate, int questBaseRechargeTurns, int	lowerLimit);
        public abstract double GetTotalProgress(int level, int baseTotalProgress, double preInfinityGrowthRate, float infinityConstant);
        public abstract double GetExperienceGained(int level, int baseExperienceGained, double preInfinityGrowthRate, float infinityConstant);
        
        /// <summary>
        /// Each kind chooses which guildian stat counts toward quest progress.
        /// </summary>
        public abstract double GetProgressFromGuildian(Guildians.GuildianZoneModel guildianZoneModel, int playerLevel);
        public abstract bool ApplyEffectToGuildian(double totalEffectAmount, double guildianDefense,
            Guildians.GuildianZoneController guildianZoneController, int playerLevel);

        public QuestParameter GetCurrencyParameterType()
        {
            return QuestParameter.CurrencyOutput;
        }

        public QuestParameter GetLootDropParameterType()
        {
            return QuestParameter.LootDrop;
        }

        public QuestParameter GetExperienceParameterType()
        {
            return QuestParameter.Experience;
        }

        /// <summary>
        /// A straight line in level with no clamping. For example, level 5, slope 0.5 and
        /// yIntersect 2 give 4.5, and a negative slope can go below 0 at high levels.
        /// </summary>
        public float GetLootDropPercentage(int level, float yIntersect, float slope)
        {
            return level * slope + yIntersect;
        }

        public abstract QuestParameter GetProgressParameterType();
        public abstract QuestParameter GetEffectParameterType();
        public abstract QuestParameter GetRechargeParameterType();
    }
}
