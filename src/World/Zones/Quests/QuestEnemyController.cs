/*
 * Spawns, animates and returns pooled enemy views for one quest at a time. SetQuestModel takes a
 * pool reference for the quest's enemy type and works out how many enemies each level adds.
 * SpawnAll tops up the enemy list to the count for the current level. The idle, attack and kill
 * methods play animations on living enemies, and Clear returns every view and the pool reference.
 * A cleared flag makes every method a no-op until a model is set, and SetQuestModel throws unless
 * Clear ran first.
 */
using System;
using System.Collections.Generic;
using DIFramework;
using UnityEngine;
using World.Zones.Enemies;

namespace World.Zones.Quests
{
	public class QuestEnemyController
	{
		private EnemyZoneViewPoolCollection enemyZoneViewPoolCollection;
		private EnemyZoneViewPool enemyZoneViewPool;
		private float enemyDeltaPerLevel;

		private QuestModel questModel;
		private bool isAttacking;
		private Vector3 nodeWorldPosition;
		private List<EnemyZoneView> allEnemies = new List<EnemyZoneView>();
		private List<bool> allEnemiesAlive = new List<bool>();
		private bool cleared = true;

		public QuestEnemyController ()
		{
			enemyZoneViewPoolCollection = AppContext.Container.GetRegisteredInstance<EnemyZoneViewPoolCollection>();
		}

		public void SetQuestModel (QuestModel questModel, Vector3 nodeWorldPosition)
		{
			// A null model, like a model without an enemy model below, returns early and leaves
			// the controller cleared, so later calls do nothing.
			if(questModel == null)
			{
				return;
			}
			if(!cleared)
			{
				throw new System.Exception("Must clear before setting QuestModel.");
			}
			if(questModel.EnemyZoneModel == null)
			{
				return;
			}

			cleared = false;
			this.questModel = questModel;
			this.nodeWorldPosition = nodeWorldPosition;

			// (maxEnemies - minEnemies) / (maxLevel - 1)
			if(questModel.MaxLevel > 1f)
			{
				// The byte counts promote to int before the float division: with 1 and 5 enemies
				// and MaxLevel 200, each level adds 4 / 199, about 0.02 enemies.
				enemyDeltaPerLevel = (questModel.NumEnemiesAtMaxLevel - questModel.NumEnemiesAtMinLevel) / (questModel.MaxLevel - 1f);
			}
			else
			{
				enemyDeltaPerLevel = 0;
			}
			enemyZoneViewPool = enemyZoneViewPoolCollection.ReferencetPoolByEnemyID(questModel.EnemyZoneModel.EnemyID);
		}

		public void SpawnAll ()
		{
			if(cleared)
			{
				return;
			}
			isAttacking = false;
			// The count is truncated: at Level 100 it is 1 + (int)2.01 = 3. Only the shortfall
			// against existing views is spawned, surplus views are kept, and every view replays
			// its spawn animation.
			int numEnemiesToSpawnAtLevel = questModel.NumEnemiesAtMinLevel + (int)(questModel.Level * enemyDeltaPerLevel);
			int diffToSpawn = numEnemiesToSpawnAtLevel - allEnemies.Count;
			for(int i = 0; i < diffToSpawn; i++)
			{
				// Spawn Enemies
				EnemyZoneView enemyZoneView = enemyZoneViewPool.Get();
				enemyZoneView.transform.position = nodeWorldPosition + questModel.GetRandomEnemySpawnPoint(); 
				allEnemies.Add(enemyZoneView);
				allEnemiesAlive.Add(true);
			}
			for(int i = 0; i < allEnemies.Count; i++)
			{
				allEnemies[i].EnemyAnimator.PlaySpawn(); 
				allEnemiesAlive[i] = true;
			}
		}

		public void IdleAll ()
		{
			if(cleared)
			{
				return;
			}
			isAttacking = false;
			for (int i = 0; i < allEnemies.Count; i++)
			{
				if(allEnemiesAlive[i])
				{
					allEnemies[i].EnemyAnimator.PlayIdle(false);
				}
			}
		}

		public void AttackAll ()
		{
			if(cleared)
			{
				return;
			}
			// Repeat calls while already attacking replay nothing; SpawnAll and IdleAll reset the
			// flag.
			if(isAttacking)
			{
				return;
			}
			isAttacking = true;
			for (int i = 0; i < allEnemies.Count; i++)
			{
				if(allEnemiesAlive[i])
				{
					allEnemies[i].EnemyAnimator.PlayAttack();
				}
			}
		}

		/// <summary>
		/// Kill from last added to first 
		/// </summary>
		/// <param name="normalizedProgress">Normalized progress.</param>
		public void KillFromNormalizedProgress (float normalizedProgress)
		{
			if(cleared)
			{
				return;
			}
			// normalizedProgress is the remaining fraction, so with 5 enemies and 0.4 remaining, 3
			// die, at indices 4, 3 and 2.
			int numEnemiesToKill = (int)(allEnemies.Count * (1f - normalizedProgress));
			int lastIndex = allEnemies.Count - 1;
			for(int i = lastIndex; i > lastIndex - numEnemiesToKill; i--)
			{
				if(allEnemiesAlive[i])
				{
					allEnemies[i].EnemyAnimator.PlayDeath();
					allEnemiesAlive[i] = false;
				}
			}
		}

		public void Clear ()
		{
			if(cleared)
			{
				return;
			}

			for(int i = 0; i < allEnemies.Count; i++)
			{
				enemyZoneViewPool.Free(allEnemies[i]);
			}
			allEnemies.Clear();
			allEnemiesAlive.Clear();
			enemyZoneViewPoolCollection.ReleasePoolReference(enemyZoneViewPool);
			enemyZoneViewPool = null;
			questModel = null;
			cleared = true;
		}
	}
}
