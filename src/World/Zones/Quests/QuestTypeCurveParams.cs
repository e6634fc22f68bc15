using System;

namespace World.Zones.Quests
{
	[Serializable]
	public class QuestTypeCurveParams
	{
		public int BaseValue;
		public double GrowthRate;
		public float LimitToInfinity;
	}
}
