namespace Player {
	using Inventory.Buffs;
	using Inventory.Guildians;
	using Unlocks;
	using World.Zones.Quests;

	/**
	 *	Determines the types of buffs to search for.
	 *	Determines what type of buff is wanted.  Using the BuffsQuery class, multiple of these queries can be created to do a 'batch' query against the applied buffs.
	 */
	public class BuffSpecificParameters {
		public BuffTargetType BuffTargetType;
		public BuffEffectType BuffEffectType;
		public GuildianType BuffGuildianType;
		public QuestType BuffQuestType;
		public ConditionSubType ConditionSubType;

		public BuffSpecificParameters (BuffTargetType btt, BuffEffectType bet, GuildianType gt, QuestType qt, ConditionSubType cst) {
			BuffTargetType = btt;
			BuffEffectType = bet;
			BuffGuildianType = gt;
			BuffQuestType = qt;
			ConditionSubType = cst;
		}

		public BuffSpecificParameters (BuffTargetType btt, BuffEffectType bet, GuildianType gt) {
			BuffTargetType = btt;
			BuffEffectType = bet;
			BuffGuildianType = gt;
			BuffQuestType = QuestType.All;
			ConditionSubType = null;
		}

		public BuffSpecificParameters (BuffTargetType btt, BuffEffectType bet, QuestType qt) {
			BuffTargetType = btt;
			BuffEffectType = bet;
			BuffQuestType = qt;
			BuffGuildianType = GuildianType.All;
			ConditionSubType = null;
		}

		public BuffSpecificParameters (BuffTargetType btt, BuffEffectType bet, ConditionSubType cst) {
			BuffTargetType = btt;
			BuffEffectType = bet;
			ConditionSubType = cst;
			BuffGuildianType = GuildianType.All;
			BuffQuestType = QuestType.All;
		}

		public BuffSpecificParameters (BuffTargetType btt, BuffEffectType bet) {
			BuffTargetType = btt;
			BuffEffectType = bet;
			ConditionSubType = null;
			BuffGuildianType = GuildianType.All;
			BuffQuestType = QuestType.All;
		}
	}
}
