/*
 * Builds before-and-after values for a quest's upgrade preview in six fixed slots: progress,
 * effect, recharge, currency, experience and loot drop, in that order. Each slot records the
 * parameter type reported by the quest's type data, and a None type leaves both values at 0.
 * Otherwise the current value is the model's stored figure. The upgraded value is recomputed by
 * the type data at Level plus levelDifference, using the model's own parameters. Upgrade rows are
 * matched to these slots by index.
 */
using World.Zones.Quests;


namespace UI.Quests {
    public struct QuestUIUpgradeDataStruct {
        public QuestParameter[] fieldIconParameters;
        public double[] currentValues;
        public double[] upgradedValues;

        public QuestUIUpgradeDataStruct(QuestModel questModel, int levelDifference) {
            // Always six entries, one per stat, whether or not a stat applies.
            fieldIconParameters = new QuestParameter[6];
            currentValues = new double[6];
            upgradedValues = new double[6];

            fieldIconParameters[0] = questModel.QuestTypeData.GetProgressParameterType();
            if (fieldIconParameters[0] == QuestParameter.None) {
                currentValues[0] = 0;
                upgradedValues[0] = 0;
            } else {
                double upgradedValue = questModel.QuestTypeData.GetTotalProgress(questModel.Level + levelDifference,
                questModel.TotalProgressParams.BaseValue,
                questModel.TotalProgressParams.GrowthRate,
                questModel.TotalProgressParams.LimitToInfinity);
                // The progress preview is floored at 1, so a computed 0.4 is shown as 1.
                if (upgradedValue < 1) {
                    upgradedValue = 1;
                }
                // Current progress is taken as stored, without the floor applied to the upgraded
                // value.
                currentValues[0] = questModel.TotalProgress;
                upgradedValues[0] = upgradedValue;
            }

            fieldIconParameters[1] = questModel.QuestTypeData.GetEffectParameterType();
            if (fieldIconParameters[1] == QuestParameter.None) {
                currentValues[1] = 0;
                upgradedValues[1] = 0;
            } else {
                double upgradedValue = questModel.QuestTypeData.GetEffectAmount(questModel.Level + levelDifference,
                    questModel.EffectAmountParams.BaseValue,
                    questModel.EffectAmountParams.GrowthRate,
                    questModel.EffectAmountParams.LimitToInfinity);
                currentValues[1] = questModel.EffectAmount;
                upgradedValues[1] = upgradedValue;
            }

            fieldIconParameters[2] = questModel.QuestTypeData.GetRechargeParameterType();
            if (fieldIconParameters[2] == QuestParameter.None) {
                currentValues[2] = 0;
                upgradedValues[2] = 0;
            } else {
                // Recharge takes its parameters as decrease rate, base turns and lower limit,
                // unlike the base, growth and limit triple of the other stats.
                double upgradedValue = questModel.QuestTypeData.GetRechargeTurns(questModel.Level + levelDifference,
                    questModel.RechargeTurnsParams.DecreaseRate,
                    questModel.RechargeTurnsParams.BaseTurns,
                    questModel.RechargeTurnsParams.LowerLimit);
                currentValues[2] = questModel.RechargeTurns;
                upgradedValues[2] = upgradedValue;
            }

            fieldIconParameters[3] = questModel.QuestTypeData.GetCurrencyParameterType();
            if (fieldIconParameters[3] == QuestParameter.None) {
                currentValues[3] = 0;
                upgradedValues[3] = 0;
            } else {
                double upgradedValue = questModel.QuestTypeData.GetCurrencyOutput(questModel.Level + levelDifference,
                    questModel.CurrencyOutputParams.BaseValue,
                    questModel.CurrencyOutputParams.GrowthRate,
                    questModel.CurrencyOutputParams.LimitToInfinity);
                currentValues[3] = questModel.CurrencyOutput;
                upgradedValues[3] = upgradedValue;
            }

            fieldIconParameters[4] = questModel.QuestTypeData.GetExperienceParameterType();
            if (fieldIconParameters[4] == QuestParameter.None) {
                currentValues[4] = 0;
                upgradedValues[4] = 0;
            } else {
                double upgradedValue = questModel.QuestTypeData.GetExperienceGained(questModel.Level + levelDifference,
                    questModel.ExperienceGainedParams.BaseValue,
                    questModel.ExperienceGainedParams.GrowthRate,
                    questModel.ExperienceGainedParams.LimitToInfinity);
                currentValues[4] = questModel.ExperienceGained;
                upgradedValues[4] = upgradedValue;
            }

            fieldIconParameters[5] = questModel.QuestTypeData.GetLootDropParameterType();
            if (fieldIconParameters[5] == QuestParameter.None) {
                currentValues[5] = 0;
                upgradedValues[5] = 0;
            } else {
                // Loot drop has three cases. A Y_Intersect of 0 sets both values to -1, and a
                // negative current percentage sets both to 0. Only otherwise is the upgraded
                // percentage computed from Y_Intersect and Slope.
                if (questModel.LootDropPercentageParams.Y_Intersect == 0) {
                    currentValues[5] = -1;
                    upgradedValues[5] = -1;
                } else if(questModel.LootDropPercentage < 0) {
                    currentValues[5] = 0;
                    upgradedValues[5] = 0;
                } else {
                    double upgradedValue = questModel.QuestTypeData.GetLootDropPercentage(questModel.Level + levelDifference,
                    questModel.LootDropPercentageParams.Y_Intersect,
                    questModel.LootDropPercentageParams.Slope);
                    currentValues[5] = questModel.LootDropPercentage;
                    upgradedValues[5] = upgradedValue;
                }
            }
        }
    }
}
