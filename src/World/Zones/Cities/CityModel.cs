/*
 * Serializable data for one city: its ID, the guildhall and quest node models it contains, and
 * constant paths for its data, mesh, texture and material assets.
 */
using UnityEngine;
using World.Zones.Guildhalls;
using World.Zones.Quests;

namespace World.Zones.Cities
{
	[System.Serializable]
	public class CityModel 
	{
		public const string RESOURCE_PATH = "Cities/";

		/// <summary>
		/// ASSET paths are project paths under Assets, while RESOURCE paths are relative to the
		/// Resources folder so they can be used with Resources.Load.
		/// </summary>
		public const string DATA_ASSET_PATH = "Assets/_/Resources/Cities/data/";

		public const string MESH_ASSET_PATH = "Assets/_/Resources/Cities/fbx/";
		public const string MESH_RESOURCE_PATH = "Cities/fbx/";

		public const string TEX_ASSET_PATH = "Assets/_/Resources/Cities/tex/";
		public const string TEX_RESOURCE_PATH = "Cities/tex/";

		public const string MAT_ASSET_PATH = "Assets/_/Resources/Cities/mat/";
		public const string MAT_RESOURCE_PATH = "Cities/mat/";

		public string ID;
		public GuildhallModel[] GuildhallModels;
		public QuestNodeModel[] QuestNodeModels;

		/// <summary>
		/// Starts at -1.
		/// </summary>
		public int ZoneBasedIndex = -1;
	}
}
