/*
 * An asset holding a starting row and frame count for each of the idle, walk, attack and explore
 * animations, created from the editor's asset menu.
 */
using UnityEngine;

namespace World.Zones.Guildians
{
	[CreateAssetMenu(fileName = "_GUILDIAN_PREFIX_HERE_AnimSet", menuName = "GuildQuest/Guildian Animation", order = 1)]
	public class GuildianAnimationSet : ScriptableObject
	{
		[System.Serializable]
		public struct AnimSetData
		{
			public int StartRow;
			public int FrameCount;
		}

		public AnimSetData IdleAnimationData;
		public AnimSetData WalkAnimationData;
		public AnimSetData AttackAnimationData;
		public AnimSetData ExploreAnimationData;
	}
}
