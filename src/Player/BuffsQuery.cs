/*
 * Collects buff conditions in the order they are added, plus an optional zone ID, for
 * BuffQueryController to evaluate as one batch. The controller walks the conditions with Count and
 * GetParameter and adds up the matching active buffs for each one. If two conditions both match
 * the same buff, that buff is counted once per condition.
 */
namespace Player {
	using System.Collections.Generic;
	using Inventory.Buffs;
	using Inventory.Guildians;
	using World.Zones.Quests;
	using Unlocks;

	/**
	 *	Wraps a query to search for some certain active buffs.
	 *	A lot of buff evaluation will result in '0' buffs applied.  This query may (and likely will) consist of multiple AddCondition calls.
	 *	@see BuffSpecificParameters
	 */
	public class BuffsQuery {
		/// <summary>
		/// Holds conditions in the order of the AddCondition calls, and GetParameter indexes into
		/// this order. Nothing is ever removed from it.
		/// </summary>
		private List<BuffSpecificParameters> buffSpecificsList;
		/// <summary>
		/// Left null by the parameterless constructor; BuffQueryController skips zone filtering
		/// when this is null or empty.
		/// </summary>
		public string TargetZoneID;

		public BuffsQuery () {
			buffSpecificsList = new List<BuffSpecificParameters>();
		}

		public BuffsQuery (string targetZonID) : this() {
			TargetZoneID = targetZonID;
		}

		/// <summary>
		/// Sets every field of the condition; the shorter overloads fill the ones they omit with
		/// GuildianType.All, QuestType.All or a null ConditionSubType.
		/// </summary>
		public void AddCondition (BuffTargetType buffTargetType, BuffEffectType buffEffectType, GuildianType buffGuildianType, QuestType buffQuestType, ConditionSubType conditionSubType) {
			AddCondition (new BuffSpecificParameters (buffTargetType, buffEffectType, buffGuildianType, buffQuestType, conditionSubType));
		}

		public void AddCondition (BuffTargetType buffTargetType, BuffEffectType buffEffectType) {
			AddCondition (new BuffSpecificParameters (buffTargetType, buffEffectType));
		}

		public void AddCondition (BuffTargetType buffTargetType, BuffEffectType buffEffectType, GuildianType buffGuildianType) {
			AddCondition (new BuffSpecificParameters (buffTargetType, buffEffectType, buffGuildianType));
		}

		public void AddCondition (BuffTargetType buffTargetType, BuffEffectType buffEffectType, QuestType buffQuestType) {
			AddCondition (new BuffSpecificParameters (buffTargetType, buffEffectType, buffQuestType));
		}

		public void AddCondition (BuffTargetType buffTargetType, BuffEffectType buffEffectType, ConditionSubType conditionSubType) {
			AddCondition (new BuffSpecificParameters (buffTargetType, buffEffectType, conditionSubType));
		}

		/// <summary>
		/// Kept private, so conditions can only be added through the typed overloads above.
		/// </summary>
		private void AddCondition (BuffSpecificParameters bsp) {
			buffSpecificsList.Add (bsp);
		}

		/// <summary>
		/// Valid indexes run from 0 to Count() minus 1; any other index throws
		/// ArgumentOutOfRangeException from the list indexer.
		/// </summary>
		public BuffSpecificParameters GetParameter (int i) {
			return buffSpecificsList[i];
		}

		public int Count () {
			return buffSpecificsList.Count;
		}
	}
}
