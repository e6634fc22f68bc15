/*
 * Spawns guildians from a guildhall on a turn-driven cycle and tracks them in three parallel slot
 * arrays of models, controllers and views, all taken from shared pools. Equipping a guildian on
 * the GuildhallModel restarts spawning and registers for turns. Clearing it despawns every
 * controller and unregisters. Each turn advances a counter, and once the counter reaches
 * TotalSpawnTurns and capacity allows, the first empty slot is filled. Views exist only while a
 * GuildhallZoneView is attached, and a despawning controller frees its slot through its Despawned
 * event.
 */
using System;
using DIFramework;
using Inventory.Guildians;
using TurnBased;
using UnityEngine;
using World.Zones.Guildians;

namespace World.Zones.Guildhalls {

	public class GuildhallController : ITurnListener, IGuildianDestinationProvider {

		//Events

		public event Action<GuildianZoneController> GuildianSpawned;

		//Receptions from Commands

		private GuildhallZoneView guildhallZoneView;

		/// <summary>
		/// Only changes between null and non-null are allowed; setting null over null, or a view
		/// over another view, throws. Detaching returns every guildian view to its pool while the
		/// models and controllers keep running. Attaching gives each occupied slot a fresh pooled
		/// view.
		/// </summary>
		public GuildhallZoneView GuildhallZoneView {
			get
			{
				return guildhallZoneView;
			}
			set 
			{ 
				if(value == null && guildhallZoneView != null)
				{
					for (int i = 0; i < spawnedGuildianZoneViews.Length; i++)
					{
						if (spawnedGuildianZoneViews[i] != null)
						{
							spawnedGuildianZoneViews[i].MovementTween.ForceCompletion();
							viewPoolCollection.GetPoolByType(spawnedGuildianZoneViews[i].GuildianType).Free(spawnedGuildianZoneViews[i]);
							spawnedGuildianZoneViews[i] = null;
							spawnedGuildianZoneControllers[i].GuildianZoneView = null;
						}
					}
				}
				else if(value != null && guildhallZoneView == null)
				{
					for (int i = 0; i < spawnedGuildianZoneModels.Length; i++)
					{
						if (spawnedGuildianZoneModels[i] != null)
						{
							GuildianZoneView newViewForPool = viewPoolCollection.GetPoolByType(currentGuildianItemModel.GuildianType).Get();
							spawnedGuildianZoneViews[i] = newViewForPool;
							spawnedGuildianZoneControllers[i].GuildianZoneView = newViewForPool;
						}
					}
				}
				else
				{
					throw new Exception("View must be set to null before setting to different value.");
				}

				guildhallZoneView = value;
				UpdateAndShowAllViews();
			}
		}

		public const int MAX_GUILD_HALLS_PER_ZONE = 10;

		/// <summary>
		/// Runs on GuildianEquipped. StopSpawning runs first, so guildians of the previous type are
		/// despawned and the listener is removed before it is added again. The cycle counter
		/// restarts at zero.
		/// </summary>
		public void SetGuildianToSpawn(GuildianItemModel guildianItemModel)
		{
			StopSpawning();
			currentGuildianItemModel = guildianItemModel;
			spawnTurnsElapsed = 0;
			zoneTurnDispatcher.AddListener(this);

			UpdateAndShowAllViews();
		}

		public void StopSpawning()
		{
			for (int i = 0; i < spawnedGuildianZoneControllers.Length; i++)
			{
				if (spawnedGuildianZoneControllers[i] != null)
				{
					spawnedGuildianZoneControllers[i].ForceDespawn();
				}
			}
			zoneTurnDispatcher.RemoveListener(this);
			currentGuildianItemModel = null;

			UpdateAndShowAllViews();
		}

		/// <summary>
		/// With no item model, the mesh is set for GuildianType.None and the data panel is hidden.
		/// </summary>
		private void UpdateAndShowAllViews()
		{
			updateAndShowGuildhallMesh(currentGuildianItemModel == null ? GuildianType.None : currentGuildianItemModel.GuildianType);
			ShowAndUpdateGuildhallDataView();
		}

		private void updateAndShowGuildhallMesh(GuildianType guildianType)
		{
			if(this.GuildhallZoneView != null)
			{
				new World.Commands.SetGuildhallMeshCMD(this.GuildhallZoneView, guildianType).Execute();
			}
		}

		private void ShowAndUpdateGuildhallDataView()
		{
			if (guildhallZoneView != null)
			{
				guildhallZoneView.GuildhallZoneDataView.gameObject.SetActive(currentGuildianItemModel != null);
				guildhallZoneView.GuildhallZoneDataView.SetCurrentGuildianCount(numActiveGuildians, guildhallModel.CurrentCapacity);
				// The divisor is TotalSpawnTurns - 1, never below 1. With 4 total turns, the bar
				// reads 1/3, 2/3 and 1 after the first three turns; with 1 total turn, the divisor
				// stays 1.
				guildhallZoneView.GuildhallZoneDataView.SetNormalizedProgressToSpawn((float)spawnTurnsElapsed / Math.Max(guildhallModel.TotalSpawnTurns - 1, 1));
			}
		}

		//Reception from model
		private void freeGuildianAtIndex(int index)
		{
			// The Despawned handler and the ReturnToGuildhall callback are unhooked before the
			// controller is pooled, so a reused controller does not call back into this guildhall.
			// The view is freed last, and only if one is attached.
			modelPool.Free(spawnedGuildianZoneModels[index]);
			spawnedGuildianZoneModels[index] = null;

			GuildianZoneController controller = spawnedGuildianZoneControllers[index];
			controller.Despawned -= onGuildianDespawned;
			controller.ReturnToGuildhall = null;

			controllerPool.Free(spawnedGuildianZoneControllers[index]);
			spawnedGuildianZoneControllers[index] = null;

			numActiveGuildians--;
			ShowAndUpdateGuildhallDataView();

			if(spawnedGuildianZoneViews[index] != null)
			{
				GuildianZoneView viewForPool = spawnedGuildianZoneViews[index];
				viewPoolCollection.GetPoolByType(viewForPool.GuildianType).Free(viewForPool);
				spawnedGuildianZoneViews[index] = null;
			}
		}

		public void onNextTurnStarted()
		{
			// The counter keeps rising while the hall is full or has no free slot, so a guildian
			// spawns on the first turn after room opens.
			spawnTurnsElapsed++;
			ShowAndUpdateGuildhallDataView();
			if(spawnTurnsElapsed < guildhallModel.TotalSpawnTurns)
			{
				return;
			}

			if (numActiveGuildians == guildhallModel.CurrentCapacity)
			{
				return;
			}

			// There are 102 slots, while capacity is capped by the model's MaxCapacity. The first
			// null model marks a free slot; if none is found, this turn spawns nothing.
			int openIndex = -1;
			for (int i = 0; i < spawnedGuildianZoneModels.Length; i++)
			{
				if(spawnedGuildianZoneModels[i] == null)
				{
					openIndex = i;
					break;
				}
			}

			if(openIndex == -1)
			{
				return;
			}
			GuildianZoneModel newModelForPool = modelPool.Get();
			newModelForPool.GuildianItemModel = currentGuildianItemModel;
			newModelForPool.PreviousDestination.SetToGuildhall(this);
			spawnedGuildianZoneModels[openIndex] = newModelForPool;

			GuildianZoneController newControllerForPool = controllerPool.Get();
			newControllerForPool.ZoneTurnDispatcher = zoneTurnDispatcher;
			
			// Removing the handler before adding it keeps a single subscription even if a pooled
			// controller still carries this handler.
			newControllerForPool.Despawned -= onGuildianDespawned;
			newControllerForPool.Despawned += onGuildianDespawned;
			
			newControllerForPool.ReturnToGuildhall = onReturnToGuildhallStarted;
				
			newControllerForPool.GuildianZoneModel = newModelForPool;
			spawnedGuildianZoneControllers[openIndex] = newControllerForPool;

			// Spawning restarts the cycle, so the next guildian needs another full
			// TotalSpawnTurns.
			spawnTurnsElapsed = 0;
			numActiveGuildians++;
			ShowAndUpdateGuildhallDataView();

			if(this.GuildhallZoneView != null)
			{
				// New views start at the guildhall's position.
				GuildianZoneView newViewForPool = viewPoolCollection.GetPoolByType(currentGuildianItemModel.GuildianType).Get();
				newViewForPool.transform.position = this.GuildhallZoneView.transform.position;
				spawnedGuildianZoneViews[openIndex] = newViewForPool;
				newControllerForPool.GuildianZoneView = newViewForPool;
			}

			if(GuildianSpawned != null)
			{
				GuildianSpawned(newControllerForPool);
			}
		}

		private void onReturnToGuildhallStarted(GuildianZoneController guildianZoneController)
		{
			// The current target moves into PreviousDestination, and NextDestination points at
			// this guildhall, which supplies its position through GetGuildianDestination.
			guildianZoneController.GuildianZoneModel.PreviousDestination.CopyFrom(guildianZoneController.GuildianZoneModel.NextDestination);
			guildianZoneController.GuildianZoneModel.NextDestination.SetToGuildhall(this);
			guildianZoneController.Walk(true);
		}

		private void onGuildianDespawned(GuildianZoneController guildianZoneController)
		{
			for (int i = 0; i < spawnedGuildianZoneControllers.Length; i++)
			{
				if (spawnedGuildianZoneControllers[i] == guildianZoneController)
				{
					freeGuildianAtIndex(i);
					return;
				}
			}
		}

		//Reception from other controllers
		public Vector3 GetGuildianDestination()
		{
			// Without an attached view there is no position, so Vector3.zero is returned.
			return this.GuildhallZoneView == null ? Vector3.zero : this.GuildhallZoneView.GetWorldPosition();
		}

		private GuildianZoneViewPoolCollection viewPoolCollection;
		private GuildianZoneModelPool modelPool;
		private GuildianZoneControllerPool controllerPool;

		private GuildianZoneView[] spawnedGuildianZoneViews;
		private GuildianZoneModel[] spawnedGuildianZoneModels;
		private GuildianZoneController[] spawnedGuildianZoneControllers;

		private TurnDispatcher zoneTurnDispatcher;
		private GuildhallModel guildhallModel;

		private GuildianItemModel currentGuildianItemModel;
		private int spawnTurnsElapsed;
		private int numActiveGuildians;

		public GuildhallController(GuildhallModel guildhallModel, TurnDispatcher zoneTurnDispatcher)
		{
			this.guildhallModel = guildhallModel;
			// Model events drive spawning, so SetGuildianToSpawn or StopSpawning runs whenever the
			// equipped guildian changes.
			this.guildhallModel.GuildianEquipped += SetGuildianToSpawn;
			this.guildhallModel.GuildianCleared += StopSpawning;

			this.zoneTurnDispatcher = zoneTurnDispatcher;

			// Models, controllers and views share slot indices, so all three arrays have the same
			// length.
			spawnedGuildianZoneViews = new GuildianZoneView[102];
			spawnedGuildianZoneModels = new GuildianZoneModel[spawnedGuildianZoneViews.Length];
			spawnedGuildianZoneControllers = new GuildianZoneController[spawnedGuildianZoneViews.Length];

			viewPoolCollection = AppContext.Container.GetRegisteredInstance<GuildianZoneViewPoolCollection>();
			modelPool = AppContext.Container.GetRegisteredInstance<GuildianZoneModelPool>();
			controllerPool = AppContext.Container.GetRegisteredInstance<GuildianZoneControllerPool>();
		}
	}
}
