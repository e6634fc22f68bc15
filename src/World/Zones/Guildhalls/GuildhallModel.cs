/*
 * Holds a guildhall's serialized tuning and runtime state: the equipped guildian, the capacity
 * level and the spawn interval. Each setter clamps its value and raises an event. Capacity stays
 * between InitialCapacity and MaxCapacity, and spawn turns stay between MinSpawnTurns and
 * InitialSpawnTurns. Each change recomputes the next level's cost linearly. InitialSetup fills
 * both backing fields and both costs.
 */
using System;
using DIFramework;
using Inventory.Guildians;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace World.Zones.Guildhalls
{
	[Serializable]
	public class GuildhallModel
	{
		//Events

		public event Action<GuildianItemModel> GuildianEquipped;
		public event Action GuildianCleared;

		public event Action SpawnTimeUpdated;

		public event Action GuildhallCapacityUpdated;
		public event Action GuildhallMaxUpgraded;

		public const string RESOURCE_PATH = "Guildhalls/";
		public const string MESH_ASSET_PATH = "Assets/_/Resources/Guildhalls/fbx/";
		public const string MESH_RESOURCE_PATH = "Guildhalls/fbx/";
		public const string TEX_ASSET_PATH = "Assets/_/Resources/Guildhalls/tex/";
		public const string TEX_RESOURCE_PATH = "Guildhalls/tex/";
		public const string MAT_ASSET_PATH = "Assets/_/Resources/Guildhalls/mat/";
		public const string MAT_RESOURCE_PATH = "Guildhalls/mat/";

		public int InitialCapacity;
		[HideInInspector]
		public double nextCapacityLevelCost { get; private set; }
		public double CapacityInitialCost = 1;
		public double CapacityIncreaseCostPerLevel = 1;
		public int MaxCapacity = 100;
		private int currentCapacity;

		public int CurrentCapacity
		{
			get
			{
				return currentCapacity;
			}
			set
			{
				// The lower bound is checked first, so if InitialCapacity exceeds MaxCapacity, low
				// values still become InitialCapacity.
				if (value < InitialCapacity)
				{
					currentCapacity = InitialCapacity;
				}
				else if (value > MaxCapacity)
				{
					currentCapacity = MaxCapacity;
				}
				else
				{
					currentCapacity = value;
				}
				// The level is the capacity above its initial value. With InitialCapacity 2,
				// capacity 5, initial cost 1 and increase 1, the next level costs 1 + 3 × 1 = 4.
				nextCapacityLevelCost = GetNextLevelCost(CurrentCapacity - InitialCapacity, CapacityInitialCost, CapacityIncreaseCostPerLevel);
				if(GuildhallCapacityUpdated != null)
				{
					GuildhallCapacityUpdated();
				}

				// GuildhallMaxUpgraded fires on every set that leaves both values at their limits,
				// not only the first time.
				if(GuildhallMaxUpgraded != null && IsMaxUpgraded())
				{
					GuildhallMaxUpgraded();
				}
			}
		}

		[HideInInspector]
		public double nextSpawnLevelCost{ get; private set;	}
		public double SpawnTimeInitialCost = 1;
		public double SpawnTimeIncreaseCostPerLevel = 1;
		public int MinSpawnTurns = 1;
		public int InitialSpawnTurns;
		private int spawnTurns;

		public int SpawnTurns
		{
			get
			{
				return spawnTurns;
			}
			set
			{
				if(value > InitialSpawnTurns)
				{
					spawnTurns = InitialSpawnTurns;
				}
				else if(value < MinSpawnTurns)
				{
					spawnTurns = MinSpawnTurns;
				}
				else
				{
					spawnTurns = value;
				}
				// The level is InitialSpawnTurns + MinSpawnTurns - spawnTurns. With Initial 10,
				// Min 1 and costs of 1, spawnTurns 10 gives level 1 and cost 2, while spawnTurns 7
				// gives level 4 and cost 5.
				nextSpawnLevelCost = GetNextLevelCost(InitialSpawnTurns + MinSpawnTurns - spawnTurns, SpawnTimeInitialCost, SpawnTimeIncreaseCostPerLevel);
				if(SpawnTimeUpdated != null)
				{
					SpawnTimeUpdated();
				}

				if(GuildhallMaxUpgraded != null && IsMaxUpgraded())
				{
					GuildhallMaxUpgraded();
				}
			}
		}

		public int TotalSpawnTurns
		{
			get
			{
				// Falls back to MinSpawnTurns while SpawnTurns is below it, which covers the
				// backing field's 0 before InitialSetup runs.
				return SpawnTurns < MinSpawnTurns ? MinSpawnTurns : SpawnTurns;
			}
		}

		private GuildianItemModel guildianItemModel;
		public GuildianItemModel GuildianItemModel
		{
			get
			{
				return guildianItemModel;
			}
			set
			{
				// Reassigning the same instance raises nothing. A change to null raises
				// GuildianCleared, and a change to another item raises GuildianEquipped.
				if (!object.ReferenceEquals(value, guildianItemModel))
				{
					guildianItemModel = value;
					if (guildianItemModel == null && GuildianCleared != null)
					{
						GuildianCleared();
					}
					else if (guildianItemModel != null && GuildianEquipped != null)
					{
						GuildianEquipped(guildianItemModel);
					}
				}
			}
		}

		//Progression helper methods

		private double GetNextLevelCost(int level, double initialCost, double increasePerLevel)
		{
			return initialCost + (level * increasePerLevel);
		}

		public bool IsMaxUpgraded()
		{
			return currentCapacity == MaxCapacity && spawnTurns == MinSpawnTurns;
		}

		public void InitialSetup()
		{
			CurrentCapacity = InitialCapacity;
			SpawnTurns = InitialSpawnTurns;
		}
	}
}
