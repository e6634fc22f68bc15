using System;

namespace World.Zones.Quests
{
	[Serializable]
	public class QuestNodePrereqModel
	{
		public bool requirmentMet;
		public int QuestNodeZoneBasedIndex;
		public int ZeroBasedMinLevel;
	}
}
