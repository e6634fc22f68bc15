/*
 * Holds setup shared by every view of one enemy type. The constructor loads the EnemyZoneModel and
 * its atlas texture from Resources, builds one AnimatedTexAtlasController, and turns the model's
 * four AnimData entries into named AtlasAnimationData. It drives the controller's Update from the
 * update dispatcher until Destroy is called. InitializeComponents equips a fresh GameObject,
 * RepurposeComponents rebinds a view that belonged to another type, and Unregister detaches a view
 * of this type.
 */
using System;
using UnityEngine;
using DIFramework;
using UpdateDispatch;
using AnimatedTexAtlas;

namespace World.Zones.Enemies
{
	public class EnemyComponentInitializer
	{
		public string EnemyID													{ get; private set; }

		/// <summary>
		/// A static counter shared by all initializers. Each new controller gets render queue 100 +
		/// n in creation order (100, 101, …), and Destroy never lowers it.
		/// </summary>
		private static int renderQueueIndex = 0;

		private int lookupTextureDimension;
		private UpdateDispatcher updateDispatcher;
		private AnimatedTexAtlasController animatedTexAtlasController;

		private EnemyZoneModel enemyZoneModel;
		private AtlasAnimationData spawnAtlasAnim;
		private AtlasAnimationData idleAtlasAnim;
		private AtlasAnimationData attackAtlasAnim;
		private AtlasAnimationData deathAtlasAnim;
	
		public EnemyComponentInitializer(string enemyID, int lookupTextureDimension = 32)
		{
			this.EnemyID = enemyID;
			this.lookupTextureDimension = lookupTextureDimension;

			updateDispatcher = AppContext.Instance.DependencyContainer.GetRegisteredInstance<UpdateDispatcher>();

			setupAnimatedAtlasController();
			setupAnimationData();

			// Subscribes only after both setup steps succeed; if loading throws, no update handler
			// is left behind.
			updateDispatcher.Updated += onUpdated;
		}

		public void Destroy()
		{
			// After Destroy, the controller and animation data are null, so this initializer must
			// not be used again.
			updateDispatcher.Updated -= onUpdated;
			updateDispatcher = null;

			animatedTexAtlasController.Destroy();
			animatedTexAtlasController = null;

			enemyZoneModel = null;
			spawnAtlasAnim = null;
			idleAtlasAnim = null;
			attackAtlasAnim = null;
			deathAtlasAnim = null;
		}

		private void onUpdated()
		{
			animatedTexAtlasController.Update();
		}

		private void setupAnimatedAtlasController()
		{
			// The model asset is loaded from the Enemies/ Resources folder under the enemy ID.
			string enemyResPath = EnemyConstants.ENEMY_RESOURCE_PATH + EnemyID;

			enemyZoneModel = Resources.Load<EnemyZoneModel>(enemyResPath);

			if (enemyZoneModel == null)
			{
				throw new Exception("EnemyComponentInitializer couldn't load EnemyModel at path: " + enemyResPath);
			}

			string atTexResPath = EnemyConstants.ENEMY_RESOURCE_PATH + enemyZoneModel.AtlasTextureName;
			Texture2D atTex = Resources.Load<Texture2D>(atTexResPath);

			if (atTex == null)
			{
				throw new Exception("EnemyComponentInitializer couldn't load Enemy Atlas Texture at path: " + atTexResPath);
			}

			// Frame size, mesh scale and FPS come from the model, and the render queue is offset
			// by this initializer's creation order.
			animatedTexAtlasController = new AnimatedTexAtlasController(atTex, lookupTextureDimension, enemyZoneModel.FrameSize, enemyZoneModel.MeshScale,
				enemyZoneModel.AnimationFPS, EnemyConstants.ENEMY_SHADER_NAME, EnemyConstants.ENEMY_RENDER_QUEUE_OFFSET_START + renderQueueIndex);
			renderQueueIndex++;
		}

		private void setupAnimationData()
		{
			// Each clip is named after its EnemyAnimation value, which is the name EnemyAnimator
			// later passes to PlayAnimationByName.
			spawnAtlasAnim = new AtlasAnimationData(EnemyAnimation.Spawn.ToString(), 
				enemyZoneModel.SpawnAnimData.StartFrameIndex, enemyZoneModel.SpawnAnimData.EndFrameIndex, 
				enemyZoneModel.SpawnAnimData.PlayFromBeginning, enemyZoneModel.SpawnAnimData.HideOnComplete);

			idleAtlasAnim = new AtlasAnimationData(EnemyAnimation.Idle.ToString(), 
				enemyZoneModel.IdeAnimData.StartFrameIndex, enemyZoneModel.IdeAnimData.EndFrameIndex,
				enemyZoneModel.IdeAnimData.PlayFromBeginning, enemyZoneModel.IdeAnimData.HideOnComplete);

			attackAtlasAnim = new AtlasAnimationData(EnemyAnimation.Attack.ToString(), 
				enemyZoneModel.AttackAnimData.StartFrameIndex, enemyZoneModel.AttackAnimData.EndFrameIndex,
				enemyZoneModel.AttackAnimData.PlayFromBeginning, enemyZoneModel.AttackAnimData.HideOnComplete);

			deathAtlasAnim = new AtlasAnimationData(EnemyAnimation.Death.ToString(), 
				enemyZoneModel.DeathAnimData.StartFrameIndex, enemyZoneModel.DeathAnimData.EndFrameIndex,
				enemyZoneModel.DeathAnimData.PlayFromBeginning, enemyZoneModel.DeathAnimData.HideOnComplete);
		}

		public void InitializeComponents(GameObject gameObject)
		{
			// Throws if the object already has the enemy components, so a view is never registered
			// twice.
			if (gameObject.GetComponent<EnemyAnimator>() != null)
			{
				throw new Exception("GameObject already has a EnemyAnimator Component.");
			}

			if (gameObject.GetComponent<AnimatedTexAtlasView>() != null)
			{
				throw new Exception("GameObject already uses AnimatedTexAtlasView.");
			}

			// RequireComponent makes Unity add EnemyAnimator along with this view, and
			// AnimatedTexAtlasView along with that.
			EnemyZoneView enemyZoneView = gameObject.AddComponent<EnemyZoneView>();
			enemyZoneView.EnemyID = EnemyID;
			EnemyAnimator enemyAnimator = enemyZoneView.EnemyAnimator;
			animatedTexAtlasController.RegisterAnimatedTexAtlasView(enemyAnimator.AnimatedTexAtlasView);
			enemyAnimator.SetAnimations(spawnAtlasAnim, idleAtlasAnim, attackAtlasAnim, deathAtlasAnim);
			// The view starts hidden until something shows it.
			enemyAnimator.AnimatedTexAtlasView.Hidden = true;
		}

		public void RepurposeComponents(EnemyZoneView enmeyZoneView)
		{
			// Old clips are cleared first so the previous type's animations do not remain next to
			// the new ones.
			enmeyZoneView.EnemyAnimator.AnimatedTexAtlasView.ClearAnimations();
			animatedTexAtlasController.RegisterAnimatedTexAtlasView(enmeyZoneView.EnemyAnimator.AnimatedTexAtlasView);
			enmeyZoneView.EnemyAnimator.SetAnimations(spawnAtlasAnim, idleAtlasAnim, attackAtlasAnim, deathAtlasAnim);
		}

		public void Unregister(EnemyZoneView enemyZoneView)
		{
			// A view can only be unregistered from the initializer that matches its EnemyID.
			if (enemyZoneView.EnemyID != EnemyID)
			{
				throw new Exception("Can't unregister EnemyZoneView of type " + enemyZoneView.EnemyID + ". Expected " + EnemyID);
			}

			animatedTexAtlasController.UnregisterTexAtlasAnim(enemyZoneView.EnemyAnimator.AnimatedTexAtlasView);
		}
	}
}
