namespace Player {
	using Inventory.Buffs;
	using Inventory.Guildians;
	using Unlocks;
	using World.Zones.Quests;

	/**
	 *	Calculates bonus amounts from the player's active buffs.
	 */
	public class BuffQueryController {
		PlayerModel playerModel;

		public BuffQueryController (PlayerModel playerModel) {
			this.playerModel = playerModel;
		}

		/**
		 *	Calculates an updated base amount from the active buffs matching the BuffsQuery
		 */
		public BuffQueryResult GetBonusAmountFromAllBuffs (double baseAmmount, BuffsQuery buffsQuery) {
			double buffsTotalMultiplier = 1; // product of all multiplier buffs -> is xY
			double buffsTotalAdditive = 0; // aggregate of all additive buffs -> is +X

			// loop over, handling any buffs that apply
			for (int i = 0; i < buffsQuery.Count(); i++) {
				BuffSpecificParameters buffSpecificParameters = buffsQuery.GetParameter(i);
				this.getBuffApplicationAmounts (buffSpecificParameters, buffsQuery.TargetZoneID, ref buffsTotalMultiplier, ref buffsTotalAdditive);
			}

			BuffQueryResult buffQueryResult = new BuffQueryResult();
			{
				buffQueryResult.BaseAmount = baseAmmount;
				buffQueryResult.Additive = buffsTotalAdditive;
				buffQueryResult.Multiplier = buffsTotalMultiplier;

				// combine them, to get the results
				buffQueryResult.BaseAndBuffsTotal = baseAmmount + buffsTotalAdditive;
				if (buffsTotalMultiplier > 1) {
					buffQueryResult.BaseAndBuffsTotal *= buffsTotalMultiplier;
				}
			}

			return buffQueryResult;
		}

		void getBuffApplicationAmounts (BuffSpecificParameters buffSpecificParameters, string targetZoneID, ref double buffsTotalMultiplier, ref double buffsTotalAdditive) {
			System.Collections.Generic.List<BuffModel> buffModelsByEffectType = playerModel.ActiveItemBuffsCollection.GetBuffModelsByTargetThenEffect (buffSpecificParameters.BuffTargetType, buffSpecificParameters.BuffEffectType);

			for (int i = 0; i < buffModelsByEffectType.Count; i++) {
				BuffModel currBuffModel = buffModelsByEffectType[i];
				if (isBuffValid (buffSpecificParameters, targetZoneID, currBuffModel)) {
					if (currBuffModel.BuffApplicationType == BuffApplicationType.Multiplicative) { // BuffApplicationType is additive or multiplier
						buffsTotalMultiplier *= currBuffModel.BuffAmount;
					} else if (currBuffModel.BuffApplicationType == BuffApplicationType.Additive) {
						buffsTotalAdditive += currBuffModel.BuffAmount;
					}
				}
			}
		}


		bool isBuffValid (BuffSpecificParameters buffSpecificParameters, string targetZoneID, BuffModel buffModel) {
			// checks if BuffModel is valid for the target zone
			if (!string.IsNullOrEmpty (targetZoneID) && buffModel.TargetZoneIDs != null && buffModel.TargetZoneIDs.Length > 0 && System.Array.IndexOf (buffModel.TargetZoneIDs, targetZoneID) == -1) {
				return false;
			}

			BuffTargetType btt = buffSpecificParameters.BuffTargetType;
			BuffEffectType bet = buffSpecificParameters.BuffEffectType;

			if (btt == BuffTargetType.GuildianType) { // guildian data checking
				GuildianType gt = buffSpecificParameters.BuffGuildianType;
				return (buffModel.BuffTargetType == BuffTargetType.GuildianType && buffModel.BuffTargetSubType.GetSubTypeValue<GuildianType>() == gt && buffModel.BuffEffectType == bet); // BuffTargetType.GuildianType matches what's in BuffModel
			} else if (btt == BuffTargetType.QuestType) {
				QuestType qt = buffSpecificParameters.BuffQuestType;
				return (buffModel.BuffTargetType == BuffTargetType.QuestType && buffModel.BuffTargetSubType.GetSubTypeValue<QuestType>() == qt);
			} else if (btt == BuffTargetType.Node) {
				ConditionSubType conditionSubType = buffSpecificParameters.ConditionSubType;
				return (buffModel.BuffTargetType == BuffTargetType.Node && int.Parse(buffModel.BuffTargetSubType.RawVal) == int.Parse(conditionSubType.RawVal)); // BuffTargetType.Node matches what's in BuffModel
			}

			return true;
		}
	}
}
