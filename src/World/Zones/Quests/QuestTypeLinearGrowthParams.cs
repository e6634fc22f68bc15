using System;

namespace World.Zones.Quests
{
	[Serializable]
	public class QuestTypeLinearGrowthParams
	{
		public float Y_Intersect;
		public float Slope;
	}
}
