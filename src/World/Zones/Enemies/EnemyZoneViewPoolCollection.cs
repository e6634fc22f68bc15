/*
 * Shares one EnemyZoneViewPool per enemy ID under a single root GameObject and counts how many
 * callers hold each pool. Callers take a pool with ReferencetPoolByEnemyID and return it with
 * ReleasePoolReference. When a pool's count returns to zero, it is removed and destroyed, so each
 * take needs exactly one matching release.
 */
using DIFramework;
using System.Collections.Generic;
using UnityEngine;

namespace World.Zones.Enemies
{
	public class EnemyZoneViewPoolCollection
	{
		private Transform poolCollectionRootTrans;

		private Dictionary<string, PoolReference> enemyIDToPoolReference = new Dictionary<string, PoolReference>();

		private class PoolReference
		{
			public int ReferenceCount;

			public EnemyZoneViewPool EnemeyZoneViewPool;
		}

		public EnemyZoneViewPoolCollection(Transform parentTransform)
		{
			GameObject gameObject = new GameObject("EnemyZoneViewPoolCollection");
			poolCollectionRootTrans = gameObject.transform;
			poolCollectionRootTrans.SetParent(parentTransform, false);
		}

		public EnemyZoneViewPool ReferencetPoolByEnemyID(string enemyID)
		{
			PoolReference poolReference = null;
			if (!enemyIDToPoolReference.ContainsKey(enemyID))
			{
				poolReference = new PoolReference();
				poolReference.EnemeyZoneViewPool = new EnemyZoneViewPool(enemyID, poolCollectionRootTrans);
				enemyIDToPoolReference.Add(enemyID, poolReference);
			}
			else
			{
				poolReference = enemyIDToPoolReference[enemyID];
			}
			// The first caller is counted as well, so a newly created pool starts with one
			// reference.
			poolReference.ReferenceCount++;
			return poolReference.EnemeyZoneViewPool;
		}

		public void ReleasePoolReference(EnemyZoneViewPool enemyZoneViewPool)
		{
			// The indexer throws if the enemy ID has no entry, so a pool can only be released
			// after it was referenced and before its count reached zero.
			PoolReference poolReference = enemyIDToPoolReference[enemyZoneViewPool.EnemyID];
			poolReference.ReferenceCount--;
			if (poolReference.ReferenceCount == 0)
			{
				enemyIDToPoolReference.Remove(enemyZoneViewPool.EnemyID);
				poolReference.EnemeyZoneViewPool.Destroy();
			}
		}
	}
}
