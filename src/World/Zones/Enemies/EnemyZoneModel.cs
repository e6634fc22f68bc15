/*
 * Enemy type asset created from the editor menu. It holds frame ranges and flags for each
 * animation, the atlas texture name and render settings, all read by EnemyComponentInitializer.
 */
using UnityEngine;

namespace World.Zones.Enemies 
{
	[System.Serializable]
	public class AnimData
	{
		/// <summary>
		/// Byte indices limit frame ranges to 0–255.
		/// </summary>
		public byte StartFrameIndex;
		public byte EndFrameIndex;
		public bool PlayFromBeginning; // Ignored for Attacks
		public bool HideOnComplete;
	}

	[CreateAssetMenu(fileName = "_ENEMY_NAME_HERE_AnimSet", menuName = "GuildQuest/Enemy Model", order = 1)]
	public class EnemyZoneModel : ScriptableObject
	{
		public string EnemyID;

		public AnimData SpawnAnimData;

		public AnimData IdeAnimData;

		public AnimData AttackAnimData;

		public AnimData DeathAnimData;

		public string AtlasTextureName;

		public int AnimationFPS = 12;
		public int FrameSize = 64;
		public float MeshScale = 8f;
	}
}
