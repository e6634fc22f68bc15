using System;

namespace World.Zones.Quests
{
	[Serializable]
	public class QuestNodePrerequisite
	{
		public QuestNodeZoneView QuestNodeZoneView;
		public int ZeroBasedMinLevel;
	}
}
