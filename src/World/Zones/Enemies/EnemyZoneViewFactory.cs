/*
 * Keeps one EnemyComponentInitializer per enemy ID, created on first use, and uses it to set up
 * enemy GameObjects. Initialize builds fresh components on a bare object. If the object already
 * has an EnemyZoneView with a different ID, it unregisters the view from the old type's
 * initializer and rebinds it to the new one; the same ID is logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using DIFramework;

namespace World.Zones.Enemies
{
	public class EnemyZoneViewFactory
	{
		private Dictionary<string, EnemyComponentInitializer> enemyIDToInitializer
			= new Dictionary<string, EnemyComponentInitializer>();

		private EnemyComponentInitializer getInitializer(string enemyID)
		{
			if (enemyIDToInitializer.ContainsKey(enemyID))
			{
				return enemyIDToInitializer[enemyID];
			}
			
			EnemyComponentInitializer newEnemyComponentInitializer = new EnemyComponentInitializer(enemyID);
			enemyIDToInitializer.Add(enemyID, newEnemyComponentInitializer);

			return newEnemyComponentInitializer;
		}

		public void Initialize(GameObject gameObject, string enemyID)
		{
			EnemyZoneView existingEnemyViewComponent = gameObject.GetComponent<EnemyZoneView>();

			if (existingEnemyViewComponent != null)
			{
				if (existingEnemyViewComponent.EnemyID == enemyID)
				{
					Debug.LogWarning("Attempted to repurpose GuildianAnimator of same type. Ignoring.");
					return;
				}

				enemyIDToInitializer[existingEnemyViewComponent.EnemyID].Unregister(existingEnemyViewComponent);
				// The ID is updated before rebinding, so a later Unregister on the new initializer
				// passes its ID check.
				existingEnemyViewComponent.EnemyID = enemyID;
				getInitializer(enemyID).RepurposeComponents(existingEnemyViewComponent);
				return;
			}

			getInitializer(enemyID).InitializeComponents(gameObject);
		}

		/// <summary>
		/// Destroy and Remove go together, so the next request for this ID builds a new initializer
		/// with the next render queue value.
		/// </summary>
		public void DestroyAllWithID(string enemyID)
		{
			if (enemyIDToInitializer.ContainsKey(enemyID))
			{
				enemyIDToInitializer[enemyID].Destroy();
				enemyIDToInitializer.Remove(enemyID);
			}
		}
	}
}
