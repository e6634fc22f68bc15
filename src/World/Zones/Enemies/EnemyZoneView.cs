/*
 * Marks a GameObject as an enemy with a given ID and caches its transform and its required
 * EnemyAnimator on first access.
 */
using UnityEngine;
using TurnBased;

namespace World.Zones.Enemies 
{
	[RequireComponent(typeof(EnemyAnimator))]
	public class EnemyZoneView : MonoBehaviour 
	{
		/// <summary>
		/// EnemyZoneViewFactory compares this ID to decide whether to ignore or repurpose an
		/// existing view.
		/// </summary>
		public string EnemyID;

		private Transform _transformRef;
		public Transform TransformRef 
		{
			get
			{
				if (_transformRef == null)
				{
					_transformRef = transform;
				}

				return _transformRef;
			}
		}
	
		private EnemyAnimator enemyAnimator;
		public EnemyAnimator EnemyAnimator
		{
			get
			{
				if (enemyAnimator == null)
				{
					enemyAnimator = GetComponent<EnemyAnimator>();
				}

				return enemyAnimator;
			}
		}
	}
}
