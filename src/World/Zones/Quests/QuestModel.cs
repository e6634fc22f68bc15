/*
 * Holds a quest's designer-set parameters as a Unity asset, together with its runtime level,
 * progress and recharge state. SetLevel derives every per-level value from the curve parameters
 * through a per-type calculator built lazily by the QuestTypeData property. It then caches the
 * reciprocals used by the normalized getters and raises LevelChanged. Progress accumulates through
 * ApplyProgress up to TotalProgress, and recharge turns count up to RechargeTurns, which resets
 * both. Spawn and drop points are generated once per loaded instance from the zone arrays and
 * handed out in a repeating cycle.
 */
using System;
using DIFramework;
using Rarity;
using UnityEngine;
using World.Zones.Enemies;
using World.Zones.Quests.QuestTypeData;
using Random = UnityEngine.Random;

namespace World.Zones.Quests
{
	[Serializable]
	[CreateAssetMenu(fileName = "QuestName_QuestModel", menuName = "GuildQuest/QuestModel", order = 1)]
	public class QuestModel: ScriptableObject
	{
		public const string RESOURCE_PATH = "Quests/";

		public const string MESH_ASSET_PATH = "Assets/_/Resources/Quests/fbx/";
		public const string MESH_RESOURCE_PATH = "Quests/fbx/";

		public const string TEX_ASSET_PATH = "Assets/_/Resources/Quests/tex/";
		public const string TEX_RESOURCE_PATH = "Quests/tex/";

		public const string MAT_ASSET_PATH = "Assets/_/Resources/Quests/mat/";
		public const string MAT_RESOURCE_PATH = "Quests/mat/";

		public const string ICON_ASSET_PATH = "Assets/_/Resources/Quests/icons/";
		public const string ICON_RESOURCE_PATH = "Quests/icons/";

		#region Scriptable Variables
		[HideInInspector]
		public int ID = -1;

		[Header("Base Parameters")]
		public string Name;
		public bool SkipOnRecharge = true;

		public QuestType QuestType;
		/// <summary>
		/// Passed to the Battle and Boss calculators when they are created.
		/// </summary>
		[Range(0f,.5f)]
		public float DamageRangeRatio;

		public int InitialCost = 10;
		public int MaxLevel = 200;

		[Header("Curve Parameters")]
		public QuestTypeCurveParams CurrencyOutputParams;
		public QuestTypeCurveParams EffectAmountParams;
		public QuestTypeCurveParams NextLevelCostParams;
		public QuestTypeLinearDecayParams RechargeTurnsParams;
		public QuestTypeCurveParams TotalProgressParams;
		public QuestTypeCurveParams ExperienceGainedParams;
		public QuestTypeLinearGrowthParams LootDropPercentageParams;

		[Header("Loot")]
		public RarityType LootRarity;

		/// <summary>
		/// Each zone's x, y and z give its centre, and w is the half-width of the square around it
		/// in which points are drawn.
		/// </summary>
		public Vector4[] ChestDropZonesLocal = new Vector4[]
		{
			new Vector4(9, 0, -5, 4)
		};

		[Header("Guildian Spawning")]
		public Vector4[] GuildianZonesLocal = new Vector4[]
		{
			new Vector4(0, 0, -9, 4) // each vertex holds the x (world pos), z (world pos), and b (radius) for each spawn zone.
		};

		[Header("Enemies")]
		public EnemyZoneModel EnemyZoneModel;
		[Range(1, 20)]
		public byte NumEnemiesAtMinLevel = 1;
		[Range(1, 20)]
		public byte NumEnemiesAtMaxLevel = 5;
		public Vector4[] EnemySpawnZonesLocal = new Vector4[]
		{
			new Vector4(0, 0, -9, 4) // each vertex holds the x (world pos), z (world pos), and b (radius) for each spawn zone.
		};

		[HideInInspector]
		public string IconName;

		[HideInInspector]
		public string[] MeshRendererNames = new string[0];

		#endregion

		#region Properties
		public double CurrencyOutput { get; private set; }

		public double EffectAmount { get; private set; }

		public double NextLevelCost { get; private set; }

		public int RechargeTurns { get; private set; }

		public double TotalProgress { get; private set; }

		public double ExperienceGained { get; private set; }

		public float LootDropPercentage { get; private set; }

		public int Level { get; private set; }

		public QuestTypeDataBase QuestTypeData 
		{ 
			get 
			{ 
				// Rebuilt only when QuestType differs from the cached calculator's type; changing
				// DamageRangeRatio alone keeps the old calculator.
				if(questTypeData == null || questTypeData.QuestType != QuestType)
				{
					questTypeData = getDataFromType(QuestType);
				}
				return questTypeData; 
			} 
		}
		#endregion

		[HideInInspector]
		public bool IsRecharging;
		/// <summary>
		/// Runtime counters and point caches are marked NonSerialized, so a reloaded asset starts
		/// them at defaults and regenerates its points.
		/// </summary>
		[NonSerialized]
		private int appliedRechargeTurns;
		[NonSerialized]
		private float rechargeTurnsRecip;
		[NonSerialized]
		private double appliedProgress;
		[NonSerialized]
		private double totalProgressRecip;

		[NonSerialized]
		private Vector3[] randomGuildianDestinations;
		[NonSerialized]
		private Vector3[] randomChestDestinations;
		[NonSerialized]
		private Vector3[] randomEnemySpawnPoints;
		[NonSerialized]
		private int randomDestinationIndex;
		[NonSerialized]
		private int randomChestDropIndex;
		[NonSerialized]
		private int randomEnemySpawnIndex;
		/// <summary>
		/// Points are generated on the first request for any of the three kinds, not at load.
		/// </summary>
		[NonSerialized]
		private bool pointsGenerated;

		private QuestTypeData.QuestTypeDataBase questTypeData;

		public event Action<int> LevelChanged;

		private const int MAX_GUILDIAN_DESTINATIONS = 50;
		private const int MAX_CHEST_DROP_DESTINATIONS = 2;
		private const int MAX_ENEMY_SPAWN_POINTS = 20;

		#region Public Methods
		private void generatePoints ()
		{
			randomGuildianDestinations = generateRandomPoints(GuildianZonesLocal, MAX_GUILDIAN_DESTINATIONS);
			randomChestDestinations = generateRandomPoints(ChestDropZonesLocal, MAX_CHEST_DROP_DESTINATIONS);
			randomEnemySpawnPoints = generateRandomPoints(EnemySpawnZonesLocal, MAX_ENEMY_SPAWN_POINTS);

			pointsGenerated = true;
		}

		private Vector3[] generateRandomPoints (Vector4[] referencePoints, int max)
		{
			// Make sure we always have at least one vector
			Vector3[] generatedPoints = null; 
			// Null or empty zones yield one zero vector, so getRandomPoint always has an element
			// to return.
			if(referencePoints == null || referencePoints.Length == 0)
			{
				generatedPoints = new Vector3[]{new Vector3()};
				return generatedPoints;
			}
			else
			{
				generatedPoints = new Vector3[max];
			} 

			int totalPoints = 0;
			// Fills the array round-robin across zones: two zones and max 5 give points from zones
			// 0, 1, 0, 1, 0, each offset randomly in x and z within that zone's w.
			while (totalPoints < generatedPoints.Length)
			{
				for(int i = 0; i < referencePoints.Length && totalPoints < generatedPoints.Length; i++)
				{	
					Vector3 refPoint = (Vector3)referencePoints[i];
					float refPointRadius = referencePoints[i].w;

					float randX = Random.Range(-refPointRadius, refPointRadius);
					float randZ = Random.Range(-refPointRadius, refPointRadius);

					Vector3 localPoint = refPoint + new Vector3(randX, 0, randZ);

					generatedPoints[totalPoints] = localPoint;
					totalPoints++;
				}
			}
			return generatedPoints;
		}

		public Vector3 GetRandomGuildianDestinationLocal ()
		{
			if(!pointsGenerated)
			{
				generatePoints();
			}
			return getRandomPoint(ref randomDestinationIndex, randomGuildianDestinations);
		}

		public Vector3 GetRandomChestDropPointLocal ()
		{
			if(!pointsGenerated)
			{
				generatePoints();
			}
			return getRandomPoint(ref randomChestDropIndex, randomChestDestinations);
		}

		public Vector3 GetRandomEnemySpawnPoint ()
		{
			if(!pointsGenerated)
			{
				generatePoints();
			}
			return getRandomPoint(ref randomEnemySpawnIndex, randomEnemySpawnPoints);
		}

		/// <summary>
		/// Returns points in stored order and wraps to the start after the last one, so the
		/// randomness comes only from generation; each caller keeps its own index.
		/// </summary>
		private Vector3 getRandomPoint (ref int indexRef, Vector3[] randomPoints)
		{
			if(indexRef == randomPoints.Length)
			{
				indexRef = 0;
			}
			Vector3 randomPoint = randomPoints[indexRef];
			indexRef++;
			return randomPoint;
		}

		public void Reset ()
		{
			// Zeroes Level without recomputing the derived values or raising LevelChanged;
			// SetLevel refreshes them.
			Level = 0;
			appliedRechargeTurns = 0;
			appliedProgress = 0;
			IsRecharging = false;
		}

		public void SetLevel (int newLevel)
		{
			Level = newLevel;
			// Each value passes the current level and the matching curve's parameters to the
			// per-type calculator.
			CurrencyOutput = QuestTypeData.GetCurrencyOutput(Level, CurrencyOutputParams.BaseValue, CurrencyOutputParams.GrowthRate, CurrencyOutputParams.LimitToInfinity);
			EffectAmount = QuestTypeData.GetEffectAmount(Level, EffectAmountParams.BaseValue, EffectAmountParams.GrowthRate, EffectAmountParams.LimitToInfinity);
			NextLevelCost = QuestTypeData.GetNextLevelCost(Level, NextLevelCostParams.BaseValue, NextLevelCostParams.GrowthRate, NextLevelCostParams.LimitToInfinity);
			RechargeTurns = QuestTypeData.GetRechargeTurns(Level, RechargeTurnsParams.DecreaseRate, RechargeTurnsParams.BaseTurns, RechargeTurnsParams.LowerLimit);
			TotalProgress = QuestTypeData.GetTotalProgress(Level, TotalProgressParams.BaseValue, TotalProgressParams.GrowthRate, TotalProgressParams.LimitToInfinity);
			ExperienceGained = QuestTypeData.GetExperienceGained(Level, ExperienceGainedParams.BaseValue, ExperienceGainedParams.GrowthRate, ExperienceGainedParams.LimitToInfinity);
			LootDropPercentage = QuestTypeData.GetLootDropPercentage(Level, LootDropPercentageParams.Y_Intersect, LootDropPercentageParams.Slope);

			// Clamping to 1 keeps totalProgressRecip finite and normalized progress defined.
			if (TotalProgress < 1)
			{
				TotalProgress = 1;
			}
			// Zero recharge turns give a reciprocal of 0, so normalized recharge then reads 0.
			rechargeTurnsRecip = RechargeTurns == 0 ? 0 : 1f / RechargeTurns;
			totalProgressRecip = 1d / TotalProgress;

			if(LevelChanged != null)
			{
				// Listeners receive the new level only after all derived values and reciprocals
				// are updated.
				LevelChanged(Level);
			}
		}

		public bool IncrementRechargeTurn ()
		{
			appliedRechargeTurns++;
			// With RechargeTurns 3, the third call resets the counter and progress and ends
			// recharging. The return value is also true whenever the quest was not recharging.
			if (appliedRechargeTurns >= RechargeTurns)
			{
				appliedRechargeTurns = 0;
				appliedProgress = 0;
				IsRecharging = false;
			}
			return !IsRecharging;
		}

		public void IncrementRechargeTurns (int numTurns)
		{
			appliedRechargeTurns += numTurns;
			// Turns beyond those needed are discarded, since the counter resets to zero.
			if(appliedRechargeTurns >= RechargeTurns)
			{
				appliedRechargeTurns = 0;
				appliedProgress = 0;
				IsRecharging = false;
			}
		}

		public void SetRechargeTurnsElapsed (int elapsedRechargeTurns)
		{
			// Clamped to RechargeTurns, so normalized recharge stays at most 1 when RechargeTurns
			// is positive.
			appliedRechargeTurns = elapsedRechargeTurns <= RechargeTurns ? elapsedRechargeTurns : RechargeTurns;
		}

		public int GetRechargeTurnsElapsed ()
		{
			return appliedRechargeTurns;
		}

		public int GetRemainingRechargeTurns ()
		{
			return RechargeTurns - appliedRechargeTurns;
		}

		//returns if complete
		public bool ApplyProgress(double progress)
		{
			// Progress is capped at TotalProgress, and the result stays true on every call after
			// completion.
			if (appliedProgress + progress > TotalProgress)
			{
				appliedProgress = TotalProgress;
			}
			else
			{
				appliedProgress += progress;
			}
			return appliedProgress >= TotalProgress;
		}
		public float GetNormalizedProgress ()
		{
			// Returns the remaining fraction: TotalProgress 10 with 4 applied gives 0.6, which
			// SetNormalizedProgress turns back into 4 applied.
			return (float)((TotalProgress - appliedProgress) * totalProgressRecip);
		}

		public void SetNormalizedProgress (float normalizedProgress)
		{
			appliedProgress = TotalProgress * (1 - normalizedProgress);
		}

		public float GetCurrentNormalizedRecharge ()
		{
			return appliedRechargeTurns * rechargeTurnsRecip;
		}

		public double GetCurrencyToUpgradeLevels(int levelsToBuy)
		{
			double currencyToUpgrade = 0;
			// Sums costs from the current level upward: buying 3 at Level 5 adds the costs
			// computed for levels 5, 6 and 7, and 0 levels cost 0.
			for (int i = 0; i < levelsToBuy; i++)
			{
				currencyToUpgrade += QuestTypeData.GetNextLevelCost(Level + i, NextLevelCostParams.BaseValue, NextLevelCostParams.GrowthRate, NextLevelCostParams.LimitToInfinity);
			}
			return currencyToUpgrade;
		}

		#endregion

		#region Private Methods

		private QuestTypeData.QuestTypeDataBase getDataFromType(QuestType questType)
		{
			// Heal, MiniBoss and All get no calculator here. They log an error and return null, so
			// the property getter calls this again on each access.
			switch (questType)
			{
				case QuestType.Boss:
					return new BossQuestTypeData(DamageRangeRatio);
				case QuestType.Battle:
					return new BattleQuestTypeData(DamageRangeRatio);
				case QuestType.Explore:
					return new ExploreQuestTypeData();
			}
			Debug.LogError("IQuestTypeData for QuestType " + questType.ToString() + " undefined.");
			return null;
		}
		#endregion
	}

	public enum QuestType
	{
		All,
		Battle,
		Boss,
		Explore,
		Heal,
		MiniBoss
	}
}
