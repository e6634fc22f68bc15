/*
 * Object pool of EnemyZoneViews for one enemy ID, grouped under a child GameObject named after
 * that ID. New instances are named ID_n using the count of existing instances and are set up by
 * the factory. Getting an instance activates it, and freeing one deactivates it. Destroy tears
 * down the ID's shared initializer and then the pool root, which takes its child objects with it.
 */
using Utils;
using UnityEngine;
using DIFramework;

namespace World.Zones.Enemies
{
	public class EnemyZoneViewPool : ObjectPool<EnemyZoneView>
	{
		public string EnemyID												{ get; private set; }

		private Transform poolRootTransform;
		private EnemyZoneViewFactory enemyZoneViewFactory;

		public EnemyZoneViewPool(string enemyID, Transform poolCollectionRootTrans)
		{
			EnemyID = enemyID;

			enemyZoneViewFactory = AppContext.Container.GetRegisteredInstance<EnemyZoneViewFactory>();

			GameObject poolRootGO = new GameObject(enemyID);
			poolRootTransform = poolRootGO.transform;
			poolRootTransform.SetParent(poolCollectionRootTrans, false);
		}

		protected override void onGet(EnemyZoneView instance)
		{
			instance.gameObject.SetActive(true);
		}

		protected override EnemyZoneView instantiate()
		{
			GameObject newEnemyGameObject = new GameObject(EnemyID + "_" + instances.Count);
			// The factory adds the EnemyZoneView that the next line looks up.
			enemyZoneViewFactory.Initialize(newEnemyGameObject, EnemyID);
			
			EnemyZoneView newEnemyZoneView = newEnemyGameObject.GetComponent<EnemyZoneView>();
			newEnemyZoneView.transform.SetParent(poolRootTransform, false);

			return newEnemyZoneView;
		}

		protected override void onFreed(EnemyZoneView instance)
		{
			instance.gameObject.SetActive(false);
		}

		public void Destroy()
		{
			// Runs before the GameObjects are destroyed, so the shared controller stops updating
			// first.
			enemyZoneViewFactory.DestroyAllWithID(EnemyID);

			Object.Destroy(poolRootTransform.gameObject);
		}
	}
}
