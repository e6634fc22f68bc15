using System;

namespace World.Zones.Quests
{
	[Serializable]
	public class QuestTypeLinearDecayParams
	{
		public float DecreaseRate;
		public int BaseTurns;
		public int LowerLimit;
	}
}
